/// <summary>
/// Registers the AppList design type with the shared DesignObjects registry when constructed,
/// giving it eight structure names and turning on five base actions, and passes its own Draw as the
/// callback the registry calls for that type. Draw puts the object's items under one Design element
/// inside a Page element, then compiles that tree in design mode with the FormDetail design type
/// and BaseDetail as a list.
/// </summary>
internal class DesignAppList : DesignObject
{
    public DesignAppList()
    {
        DesignItem i = DesignObjects.Add(UltraObjectType.AppList, Draw, "F0245E40-8D3D-4738-8EB6-FAB0004DEC6D", 2);
        i.Add("Data", "");
        i.Add("Section", "");
        i.Add("Chart", "");
        i.Add("Object", "");
        i.Add("Report", "");
        i.Add("ReportSection", "");
        i.Add("ReportChart", "");
        i.Add("ReportObject", "");

        BaseActions.Add("search", true);
        BaseActions.Add("export", true);
        BaseActions.Add("preview", true);
        BaseActions.Add("print", true);
        BaseActions.Add("filter", true);
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        //Run
        using (AdvObjectItem iPage = new AdvObjectItem("Page", ComponentType.Page))
        {
            iPage.Items = new AdvObjectItems();
            AdvObjectItem viewItem = iPage.Items.Add("Design", SystemElementType.Design, HtmlDesignType.Object);
            viewItem.Items = Object.Items;

            using (DrawOption dOption = new DrawOption(RunOption.DrawOption))
            {
                dOption.IsDesign = true;
                dOption.DesignType = DesignType.FormDetail;
                return ElementCompiler.Compile(User, RunOption, iPage, dOption, BaseDetail.GetList());
            }
        }
    }
}
