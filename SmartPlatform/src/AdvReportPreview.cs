/*
 * Builds the report preview screen. It resolves four page settings (scale, size, orientation and
 * color) by layering overrides: object attributes or fixed fallbacks first, then the user's saved
 * "preview" setting, then the pipe-joined "_ReportSetting" request value, then individual request
 * fields, with each later source replacing the earlier one. The resolved values are written back
 * into the report query as "_ReportSetting", so every print URL carries them. Rendering then goes
 * to a configured preview object if the run option names one, else to the platform ReportPreview
 * object if it exists, else to a sidebar-and-frame page composed and compiled here.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO.Compression;
using System.IO;
using System.Management;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Web;
using TwoFactorAuthNet;

public static class AdvReportPreview
{
    /// <summary>
    /// ReportUrl is the base for the print, export, refresh and form URLs. ReportQuery is the
    /// incoming query string that is parsed and extended with the resolved settings. ShowSetting
    /// adds a settings dialog button to the sidebar. The return value is whatever the chosen
    /// renderer returns.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, string ReportUrl, string ReportQuery, bool ShowSetting)
    {
        //Default Page Scale
        string ReportScale = string.Empty;
        // Each of the four settings starts from its object attribute when present, else a fixed
        // fallback; these are the lowest-priority values.
        if (RunOption.CheckAttribute(ObjectAttribute._ReportPageScale))
        {
            ReportScale = RunOption.GetAttribute(ObjectAttribute._ReportPageScale);
        }
        else
        {
            // The fallback scale is the string "0.6". Every later source also carries scale as a
            // string, so no numeric parsing happens in this method.
            ReportScale = "0.6";
        }
        //Default Report Size
        string ReportSize = string.Empty;
        if (RunOption.CheckAttribute(ObjectAttribute._ReportPageSize))
        {
            ReportSize = RunOption.GetAttribute(ObjectAttribute._ReportPageSize);
        }
        else
        {
            ReportSize = "A4";
        }
        //Default Orientation
        string ReportOrientation = string.Empty;
        if (RunOption.CheckAttribute(ObjectAttribute._ReportPageOrientation))
        {
            ReportOrientation = RunOption.GetAttribute(ObjectAttribute._ReportPageOrientation);
        }
        else
        {
            ReportOrientation = "Portrait";
        }
        //Default Color
        string ReportColor = string.Empty;
        if (RunOption.CheckAttribute(ObjectAttribute._ReportPageColor))
        {
            ReportColor = RunOption.GetAttribute(ObjectAttribute._ReportPageColor);
        }
        else
        {
            ReportColor = "Color";
        }
        //UserSetting
        SqlResult Res = UserSettingHandler.GetUserSetting(User, RunOption, RunOption.Object.ObjectId, "preview");
        //If Exist
        if (Res.ResultType == ResultType.Success && !string.IsNullOrEmpty(Res.Result.ToString()))
        {
            ActionMessage Message;
            // The saved setting is parsed as JSON using the user's number format, and the out
            // Message is not inspected. If parsing yields null, all four saved overrides are
            // skipped.
            JsonList SavedSetting = JsonParser.Parser(Res.Result.ToString(), User.NumberFormat(RunOption), out Message);
            // Each saved key overrides only when present and non-null, so a partial saved setting
            // keeps the earlier defaults for the missing keys.
            if (SavedSetting != null && !SavedSetting.IsNull("_ReportPageScale"))
            {
                ReportScale = SavedSetting.Get("_ReportPageScale");
            }
            if (SavedSetting != null && !SavedSetting.IsNull("_ReportPageSize"))
            {
                ReportSize = SavedSetting.Get("_ReportPageSize");
            }
            if (SavedSetting != null && !SavedSetting.IsNull("_ReportPageOrientation"))
            {
                ReportOrientation = SavedSetting.Get("_ReportPageOrientation");
            }
            if (SavedSetting != null && !SavedSetting.IsNull("_ReportPageColor"))
            {
                ReportColor = SavedSetting.Get("_ReportPageColor");
            }
        }
        //Report Setting From Request: Size|Orientation|Color|Scale
        if (BaseDetail["_ReportSetting"] != null)
        {
            // The parts are positional: "A5|Landscape|Black|0.8" sets size, orientation, color and
            // scale, while "A5|Landscape" changes only the first two. An empty segment, as in
            // "|Landscape", sets size to an empty string rather than keeping the earlier value.
            string[] SettingParts = BaseDetail["_ReportSetting"].ToString().Split('|');
            if (SettingParts.Length > 0)
            {
                ReportSize = SettingParts[0];
            }

            if (SettingParts.Length > 1)
            {
                ReportOrientation = SettingParts[1];
            }

            if (SettingParts.Length > 2)
            {
                ReportColor = SettingParts[2];
            }

            if (SettingParts.Length > 3)
            {
                ReportScale = SettingParts[3];
            }
        }
        //Send From Link
        if (!BaseDetail.IsNullOrEmpty("_ReportPageSize"))
        {
            // Individual request fields have the highest priority, and because of the
            // IsNullOrEmpty checks an empty field never overrides, unlike an empty pipe segment
            // above.
            ReportSize = BaseDetail["_ReportPageSize"].ToString();
        }

        if (!BaseDetail.IsNullOrEmpty("_ReportPageOrientation"))
        {
            ReportOrientation = BaseDetail["_ReportPageOrientation"].ToString();
        }

        if (!BaseDetail.IsNullOrEmpty("_ReportPageColor"))
        {
            ReportColor = BaseDetail["_ReportPageColor"].ToString();
        }

        if (!BaseDetail.IsNullOrEmpty("_ReportPageScale"))
        {
            ReportScale = BaseDetail["_ReportPageScale"].ToString();
        }
        //Edit Report Setting
        string ReportSetting = ReportSize + "|" + ReportOrientation + "|" + ReportColor + "|" + ReportScale;
        //Report Base
        string ReportBase = RunOption.Object.GetObjectUrl(RunOption, false);
        //Create Report Setting
        HttpUrl Setting = UltraUrl.ParserUrl(ReportQuery);
        // AddReplace overwrites any incoming "_ReportSetting" with the final values. With no
        // overrides at all this writes "A4|Portrait|Color|0.6".
        Setting.AddReplace("_ReportSetting", ReportSetting);

        // Renderer choice, in order: the configured preview object, then the platform
        // ReportPreview object, then the built-in page below.
        if (RunOption.CheckAttribute(ObjectAttribute._PreviewObject))
        {
            // Detail is a copy of the request details plus the resolved values, and it is disposed
            // when Run returns.
            using (Parameters Detail = new Parameters(BaseDetail))
            {
                // The print URL is ReportUrl, then "/print/", then the query that now carries the
                // resolved "_ReportSetting".
                Detail.Append("ReportUrl", UltraUrl.Combine(ReportUrl, "/print/", Setting.ToString()));
                Detail.Append("ReportBase", ReportBase);
                Detail.Append("ReportName", RunOption.Object.ObjectName);
                Detail.Append("_ReportPageScale", ReportScale);
                Detail.Append("_ReportPageSize", ReportSize);
                Detail.Append("_ReportPageOrientation", ReportOrientation);
                Detail.Append("_ReportPageColor", ReportColor);
                return Application.Run(User, RunOption, RunOption.GetAttribute(ObjectAttribute._PreviewObject), Detail);
            }
        }
        else if (Application.CheckObject(User, RunOption, PlatformObject.ReportPreview))
        {
            // Unlike the preview-object branch, this branch also passes the rebuilt query as
            // ReportQuery.
            using (JsonList Detail = new JsonObject(BaseDetail.GetList()))
            {
                Detail.Append("ReportBase", ReportBase);
                Detail.Append("ReportQuery", Setting.ToString());
                Detail.Append("ReportUrl", UltraUrl.Combine(ReportUrl, "/print/", Setting.ToString()));
                Detail.Append("ReportName", RunOption.Object.ObjectName);
                Detail.Append("_ReportPageScale", ReportScale);
                Detail.Append("_ReportPageSize", ReportSize);
                Detail.Append("_ReportPageOrientation", ReportOrientation);
                Detail.Append("_ReportPageColor", ReportColor);
                return Application.OpenObject(User, RunOption, PlatformObject.ReportPreview, true, Detail);
            }
        }
        else
        {
            // The built-in page is a Toggle holding a left sidebar (settings, filter, buttons and
            // form) and the ReportMain frame that shows the printed report.
            using (AdvObjectItem Body_Tag = new AdvObjectItem("Page", ComponentType.Division, HtmlPageType.NoContainer))
            {
                Body_Tag.Items = new AdvObjectItems();
                Body_Tag.Class.Append("sp-page");
                //Add report Main Style
                Body_Tag.Items.Add("Resource", SystemElementType.Resource).Value = new ActionResult(Application.DefaultThemesBaseUrl + "/css/report.css?ver=" + Application.ApplicationVersion);
                //Toggle
                AdvObjectItem Toggle = Body_Tag.Items.Add("Toggle", SystemElementType.Toggle, HtmlToggleType.NoContainer);
                Toggle.Items = new AdvObjectItems();

                AdvObjectItem ToggleLeft = Toggle.Items.Add("ToggleLeft", ComponentType.Division, HtmlDivisionType.NoContainer);
                ToggleLeft.Items = new AdvObjectItems();

                AdvObjectItem Sidebar = ToggleLeft.Items.Add("Panel", ComponentType.Division, HtmlDivisionType.NoContainer);
                Sidebar.Items = new AdvObjectItems();

                // The panel is only created when at least one of the settings or filter buttons
                // will go into it.
                if (ShowSetting || RunOption.CheckAttribute(ObjectAttribute._Filter))
                {
                    AdvObjectItem Panel = Sidebar.Items.Add("Panel", ComponentType.Division, HtmlDivisionType.NoContainer);
                    Panel.Class.Append("sp-preview-panel");
                    Panel.AddAttribute(ItemAttribute.ClassContainer, "sp-p-6");
                    Panel.Items = new AdvObjectItems();
                    if (ShowSetting)
                    {
                        //Setting
                        AdvObjectItem Setting_Tag = Panel.Items.Add("setting", ComponentType.Button, HtmlButtonType.Ultra);
                        Setting_Tag.Title = new AdvObjectPart(User.Title(Titles.Setting));
                        // The settings dialog opens ReportBase plus "/setting/" and is sized by
                        // the fractions that follow.
                        Setting_Tag.Action = new ActionResult(UltraUrl.Combine(ReportBase, "/setting/"));
                        Setting_Tag.Class.Append(PlatformClass.sp_btn);
                        Setting_Tag.Class.Append("sp-btn-setting");
                        Setting_Tag.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        //Width 60 Percent
                        Setting_Tag.AddAttribute(ItemAttribute.Ultra_Width, 0.6f);
                        //Height 70 Percent
                        Setting_Tag.AddAttribute(ItemAttribute.Ultra_Height, 0.7f);
                    }
                    if (RunOption.CheckAttribute(ObjectAttribute._Filter))
                    {
                        string Method = string.Empty;
                        // A filter attribute that starts with '/' is treated as a bare path, so
                        // its first parameter needs '?'; any other value gets '&' instead. For
                        // example, "/filter" becomes "/filter?ReportName=Sales" followed by the
                        // request details joined with '&'.
                        if (RunOption.GetAttribute(ObjectAttribute._Filter).StartsWith('/'))
                        {
                            Method = "?ReportName=" + RunOption.Object.ObjectName;
                        }
                        else
                        {
                            Method = "&ReportName=" + RunOption.Object.ObjectName;
                        }
                        Method += RunOption.Page.Query(BaseDetail.GetList(), "&");
                        AdvObjectItem Filter_Tag = Panel.Items.Add("Filter", ComponentType.Button, HtmlButtonType.Ultra);
                        Filter_Tag.Action = new ActionResult(RunOption.GetAttribute(ObjectAttribute._Filter) + Method);
                        Filter_Tag.Title = new AdvObjectPart(User.Title(Titles.Filter));
                        Filter_Tag.Class.Append(PlatformClass.sp_btn);
                        Filter_Tag.Class.Append("sp-btn-filter");
                        Filter_Tag.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        //Width 60 Percent
                        Filter_Tag.AddAttribute(ItemAttribute.Ultra_Width, 0.6f);
                        //Height 70 Percent
                        Filter_Tag.AddAttribute(ItemAttribute.Ultra_Height, 0.7f);
                    }
                }
                //Buttons
                AdvObjectItem Option = Sidebar.Items.Add("Option", ComponentType.Division, HtmlDivisionType.NoContainer);
                Option.Class.Append("sp-f-flat");
                Option.Items = new AdvObjectItems();

                AdvObjectItem Buttons = Option.Items.Add("Buttons", ComponentType.Division, HtmlDivisionType.NoContainer);
                Buttons.AddAttribute(ItemAttribute.ColCount, "12");
                Buttons.Items = new AdvObjectItems();
                //Print
                AdvObjectItem Print = Buttons.Items.Add("Print", ComponentType.Button, HtmlButtonType.Ultra);
                Print.Title = new AdvObjectPart(User.Title(Titles.Print));
                Print.Class.Append(PlatformClass.sp_btn);
                Print.Class.Append("sp-btn-print");
                // Print, both zoom buttons and Refresh all target the frame named "ReportMain", so
                // that frame name must stay in step with the one created at the end.
                Print.Action = new ActionResult("print");
                Print.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.None.ToString());
                Print.AddAttribute(ItemAttribute.Ultra_Target, "ReportMain");
                //Zoom In
                AdvObjectItem ZoomIn = Buttons.Items.Add("ZoomIn", ComponentType.Button, HtmlButtonType.Ultra);
                ZoomIn.Title = new AdvObjectPart(User.Title(Titles.ZoomIn));
                ZoomIn.Class.Append(PlatformClass.sp_btn);
                ZoomIn.Class.Append("sp-btn-zoomin");
                // The zoom buttons run client-side script against the frame instead of reloading
                // it.
                ZoomIn.Ultra = ElementUltra.Click("ZoomIn('ReportMain')");
                ZoomIn.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                //Zoom Out
                AdvObjectItem ZoomOut = Buttons.Items.Add("ZoomOut", ComponentType.Button, HtmlButtonType.Ultra);
                ZoomOut.Title = new AdvObjectPart(User.Title(Titles.ZoomOut));
                ZoomOut.Class.Append(PlatformClass.sp_btn);
                ZoomOut.Class.Append("sp-btn-zoomout");
                ZoomOut.Ultra = ElementUltra.Click("ZoomOut('ReportMain')");
                ZoomOut.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                //Form
                AdvObjectItem SubForm = Sidebar.Items.Add("FormPanel", ComponentType.Division, HtmlDivisionType.NoContainer);
                SubForm.Items = new AdvObjectItems();

                // The form posts to ReportUrl, and its select fields use the same keys as the
                // request fields above (_ReportPageScale and the rest). Submitted choices
                // therefore return through the highest-priority overrides.
                AdvObjectItem Form = SubForm.Items.Add("Form", ComponentType.Form);
                Form.Action = new ActionResult(ReportUrl);
                Form.Items = new AdvObjectItems();
                Form.Class.Append("sp-f-flat");
                //Page Scale
                AdvObjectItem Scale = Form.Items.Add("_ReportPageScale", ComponentType.Select);
                Scale.Title = new AdvObjectPart(User.Title(Titles.Scale));
                // These scale options are plain strings. The resolved ReportScale string is
                // assigned as the selected value below.
                Scale.Data = UltraData.Create(User, RunOption, new string[] { "0.60", "0.65", "0.70", "0.75", "0.80", "0.85", "0.90", "0.95", "1" });
                Scale.Value = new ActionResult(ReportScale);
                //Report Size
                AdvObjectItem Size = Form.Items.Add("_ReportPageSize", ComponentType.Select);
                Size.Title = new AdvObjectPart(User.Title(Titles.Pages));
                Size.Data = PageLayouts.ToData(User, RunOption);
                Size.Value = new ActionResult(ReportSize);
                //Report Orientation
                AdvObjectItem Orientation = Form.Items.Add("_ReportPageOrientation", ComponentType.Select);
                Orientation.Title = new AdvObjectPart(User.Title(Titles.Layout));
                using (JsonObject Data = new JsonObject())
                {
                    Data.Add("Portrait", User.Title(Titles.Portrait));
                    Data.Add("Landscape", User.Title(Titles.Landscape));
                    Orientation.Data = UltraData.Create(User, RunOption, Data);
                }
                Orientation.Value = new ActionResult(ReportOrientation);
                //Report Color
                AdvObjectItem Color = Form.Items.Add("_ReportPageColor", ComponentType.Select);
                Color.Title = new AdvObjectPart(User.Title(Titles.Color));
                Color.Data = UltraData.Create(User, RunOption, new string[] { "Color", "Black" });
                Color.Value = new ActionResult(ReportColor);
                //Refresh
                AdvObjectItem Refresh = Form.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Form);
                Refresh.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                // Refresh loads the print URL built from the query carrying the resolved settings
                // into the ReportMain frame.
                Refresh.Action = User.CreateUrl(RunOption, ReportUrl, UltraUrl.Combine("/print/", Setting.ToString()));
                Refresh.Class.Append(PlatformClass.sp_btn);
                Refresh.Class.Append("sp-btn-refresh");
                Refresh.AddAttribute(ItemAttribute.Ultra_Target, "ReportMain");
                Refresh.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Frame.ToString());
                //Export
                foreach (ReportExport Item in ReportExports.GetList())
                {
                    // One Export button is added per registered export, all under the same item
                    // name. The export URL uses the original ReportQuery, not the rebuilt one, and
                    // opens in a new window.
                    AdvObjectItem Export = Form.Items.Add("Export", ComponentType.Button, HtmlButtonType.Ultra);
                    Export.Title = new AdvObjectPart(User.Title(Item.Title));
                    Export.Action = User.CreateUrl(RunOption, ReportUrl, UltraUrl.Combine("/export/", Item.Url, ReportQuery));
                    Export.Class.Append(PlatformClass.sp_btn);
                    Export.Class.Append("sp-btn-export");
                    Export.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank.ToString());
                }
                //Report
                AdvObjectItem Frame = Toggle.Items.Add("ReportMain", ComponentType.Frame, HtmlFrameType.IFrameNoContainer);
                Frame.Class.Append("sp-preview-page");
                Frame.Action = User.CreateUrl(RunOption, ReportUrl, UltraUrl.Combine("/print/", Setting.ToString()));
                // The tree is compiled with the request details, and Body_Tag is disposed after
                // the result is produced.
                return ElementCompiler.Compile(User, RunOption, Body_Tag, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
}
