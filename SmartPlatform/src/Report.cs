/*
 * Holds a report's pages, parts and page defaults. The constructor sets layout, orientation, color
 * and scale in three layers, each overriding the one before. First come the object attributes read
 * through RunOption. Next comes the pipe-separated "_ReportSetting" entry of BaseDetail. Last come
 * the single "_ReportPage*" entries of BaseDetail. Dispose releases the pages.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

public class Report:Disposable
{
    public ReportPages Pages=new ReportPages();
    public int LastCount=0;
    public PageLayout DefaultLayout;


    public string ReportTitle{get;set;}
    public string FilterTitle{get;set;}

    

    public ReportWaterMarks WaterMarks{get;set;}

    public PageOrientation DefaultOrientation{get;set;}

    public PageColor DefaultColor{get;set;}

    public float DefaultScale{get;set;}

    public ReportPart Header{get;set;}
    public ReportPart Footer{get;set;}
    public ReportPart ReportHeader{get;set;}
    public ReportPart ReportFooter{get;set;}

    public Report(AdvUser User,RunOption RunOption,string ReportTitle,string FilterTitle,JsonList BaseDetail)
    {
        this.ReportTitle=ReportTitle;
        this.FilterTitle=FilterTitle;
        // Without a page-size attribute the A4 layout is used.
        string reportPageSize = RunOption.GetAttribute(User, RunOption, ObjectAttribute._ReportPageSize);
        if (!string.IsNullOrEmpty(reportPageSize))
        {
            DefaultLayout = PageLayouts.GetLayout(reportPageSize);
        }
        else
        {
            DefaultLayout = PageLayouts.GetLayout("A4");
        }



        string reportPageOrientation = RunOption.GetAttribute(User, RunOption, ObjectAttribute._ReportPageOrientation);
        if (!string.IsNullOrEmpty(reportPageOrientation))
        {
            // A missing attribute gives PORTRAIT; otherwise the text goes to Code.ToEnum with
            // PORTRAIT as its default argument.
            DefaultOrientation = Code.ToEnum(reportPageOrientation, PageOrientation.PORTRAIT);
        }
        else
        {
            DefaultOrientation = PageOrientation.PORTRAIT;
        }



        string reportPageColor = RunOption.GetAttribute(User, RunOption, ObjectAttribute._ReportPageColor);
        if (!string.IsNullOrEmpty(reportPageColor))
        {
            DefaultColor = Code.ToEnum(reportPageColor, PageColor.Color);
        }
        else
        {
            DefaultColor = PageColor.Color;
        }

        string reportPageScale = RunOption.GetAttribute(User, RunOption, ObjectAttribute._ReportPageScale);
        float scale;
        // The scale stays 1 when the attribute is missing or does not parse. float.TryParse here
        // uses the current culture's number format.
        if (!string.IsNullOrEmpty(reportPageScale) && float.TryParse(reportPageScale, out scale))
        {
            DefaultScale = scale;
        }
        else
        {
            DefaultScale = 1;
        }



        //--------------------------------------------
        if(BaseDetail["_ReportSetting"]!=null)
        {
            // The parts are read in order: size, orientation, color, scale. "A5|LANDSCAPE" sets
            // only layout and orientation, and the color and scale from the attributes stay.
            // Splitting always yields at least one part, so the layout is always replaced here.
            string[] Extra=BaseDetail["_ReportSetting"].ToString().Split('|');
            if(Extra.Length>0)
            {
                DefaultLayout=PageLayouts.GetLayout(Extra[0]);
            }
            if(Extra.Length>1)
            {
                DefaultOrientation=Code.ToEnum(Extra[1],PageOrientation.PORTRAIT);
            }
            if(Extra.Length>2)
            {
                DefaultColor=Code.ToEnum(Extra[2],PageColor.Color);
            }
            // An unparsable fourth part leaves the scale as it was.
            if(Extra.Length>3 && float.TryParse(Extra[3],out float settingScale))
            {
                DefaultScale=settingScale;
            }
        }

        // The single keys are applied last, so they override both the attributes and
        // "_ReportSetting".
        if(BaseDetail["_ReportPageSize"]!=null)
        {
            DefaultLayout=PageLayouts.GetLayout(BaseDetail["_ReportPageSize"].ToString());
        }
        if(BaseDetail["_ReportPageOrientation"]!=null)
        {
            DefaultOrientation=Code.ToEnum(BaseDetail["_ReportPageOrientation"].ToString(),PageOrientation.PORTRAIT);
        }
        if(BaseDetail["_ReportPageColor"]!=null)
        {
            DefaultColor=Code.ToEnum(BaseDetail["_ReportPageColor"].ToString(),PageColor.Color);
        }
        if(BaseDetail["_ReportPageScale"]!=null && float.TryParse(BaseDetail["_ReportPageScale"].ToString(),out float pageScale))
        {
            DefaultScale=pageScale;
        }
    }


    

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if(Pages!=null)
                {
                    Pages.Dispose();
                    Pages=null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
