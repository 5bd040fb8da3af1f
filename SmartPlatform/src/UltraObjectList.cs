using System;

/// <summary>
/// The list object of the application (UltraObjectType.List in Application.Objects), the same list
/// as the web-app list TheSite.AppList: Draw is AppList's (the renderer is chosen from the object's
/// structure: Data, Section, Chart, Object, Report, ReportSection, ReportChart, ReportObject), and
/// Setting (AppList's, through the static Setting here) opens the setting page of that renderer.
/// </summary>
public class UltraObjectList : TheSite.AppList
{
    public UltraObjectList()
    {
        UltraObjectItem Item = Application.Objects.Add(UltraObjectType.List, Draw, "21167588-9255-40E2-BF30-B1014346F7AA", 1);
        Item.Add("Data", "");
        Item.Add("Section", "");
        Item.Add("Chart", "");
        Item.Add("Object", "");
        Item.Add("Report", "");
        Item.Add("ReportSection", "");
        Item.Add("ReportChart", "");
        Item.Add("ReportObject", "");
    }

    /// <summary>
    /// The setting page of the renderer of RunOption.Object's structure; an empty or unknown
    /// structure is a data grid.
    /// </summary>
    internal static ActionResult Setting(AdvUser User, RunOption RunOption, UltraObjectList List, Parameters BaseDetail)
    {
        switch ((RunOption.Object.ObjectStructure ?? "").ToLower())
        {
            case "section": return new ObjectListSection().Setting(User, RunOption, List, BaseDetail.GetList());
            case "chart": return new ObjectListChart().Setting(User, RunOption, List, BaseDetail);
            case "object": return new ObjectListObject().Setting(User, RunOption, List, BaseDetail);
            case "report": return new ObjectReportGrid().Setting(User, RunOption, List, BaseDetail.GetList());
            case "reportsection": return new ObjectReportSection().Setting(User, RunOption, List, BaseDetail.GetList());
            case "reportchart": return new ObjectReportChart().Setting(User, RunOption, List, BaseDetail.GetList());
            case "reportobject": return new ObjectReportObject().Setting(User, RunOption, List, BaseDetail.GetList());
            default: return new ObjectListGrid().Setting(User, RunOption, List, BaseDetail);
        }
    }
}
