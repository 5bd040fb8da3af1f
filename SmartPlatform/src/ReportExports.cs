/*
 * Keeps a process-wide static list of report export targets. Initial clears the list and registers
 * one Excel export bound to ExportExcel, which also becomes the fallback. Add appends more
 * targets, and Get finds one by name without regard to case. Until Initial runs, the list is empty
 * and Get returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ReportExport
{
    public string Name{get;set;}
    public Titles Title{get;set;}
    public string Url{get;set;}
    public BaseOnShowPage Run{get;set;}
    public ReportExport(string Name,string Url,Titles Title)
    {
        this.Name=Name;
        this.Url=Url;
        this.Title=Title;
    }
}


public static class ReportExports
{
    static private List<ReportExport> Items = new List<ReportExport>();
    static private ReportExport Export=null;

    public static void Initial()
    {
        Items.Clear();
        Export=new ReportExport("Excel","/excel/",Titles.Excel);
        Export.Run=ExportExcel;
        Items.Add(Export);
    }

    /// <summary>
    /// The text becomes a sheet named after the object, and the file name is the action plus
    /// ".xls": action "Sales" gives "Sales.xls". The Excel object is disposed once Create returns.
    /// </summary>
    public static ActionResult ExportExcel(AdvUser User,RunOption RunOption,string Text)
    {
        using (AdvExcel Excel = new AdvExcel())
        {
            Excel.Add(RunOption.Object.ObjectName, Text);
            return Excel.Create(User,RunOption, RunOption.ActionItem.ActAction + ".xls");
        }
    }

    
    /// <summary>
    /// Duplicates are not checked and Get returns the first match, so an earlier entry with the
    /// same name wins. A later call to Initial removes entries added here.
    /// </summary>
    public static ReportExport Add(string Name, string Url, Titles Title)
    {
        ReportExport Result = new ReportExport(Name, Url, Title);
        Items.Add(Result);
        return Result;
    }

    public static List<ReportExport> GetList()
    {
        if (Items != null)
        {
            return Items;
        }
        return new List<ReportExport>();
    }

    internal static ReportExport Get(string Name)
    {
        // A null, empty or unknown name returns the Excel export set by Initial.
        if (!string.IsNullOrEmpty(Name))
        {
            ReportExport Result = Items.FirstOrDefault(x => x != null && x.Name!=null && string.Equals(x.Name, Name, StringComparison.OrdinalIgnoreCase));
            if (Result != null)
            {
                return Result;
            }
            return Export;
        }
        return Export;
    }

}
