/// <summary>
/// Routes requests under the no-code studio path and otherwise draws its landing page. Draw
/// resolves the program id and sends "object" actions to StudioNoCodeObject. When a numeric
/// ObjectId is present, it sends "item" actions to StudioLowCodeObject. Any other request gets a
/// toggle page with StudioClassicObject's object tree on the left, an empty right pane and a Back
/// link to "/admin/studio/".
/// </summary>
internal static class StudioNoCode
{
    private static string BaseUrl = "/admin/studio/nocode/";
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int ObjectId = 0;
        int ProgramId = User.Program(RunOption).ProgramId;
        // ProgramId defaults to the user's current program and is replaced only when the ProgramId
        // parameter is present and parses as an int: "7" gives 7, while "abc" keeps the default.
        if (BaseDetail["ProgramId"] != null && int.TryParse((BaseDetail["ProgramId"]).ToString(), out int ProId)) ProgramId = ProId;
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "object":
                return StudioNoCodeObject.Draw(User, RunOption, ProgramId, BaseDetail.GetList());
            default:
                // The item route needs a non-empty ObjectId that parses as an int; without one,
                // even an item action falls through to the landing page below.
                if (BaseDetail.IsNullOrEmpty("ObjectId") == false && int.TryParse((BaseDetail["ObjectId"]).ToString(), out ObjectId) == true)
                {
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "item":
                            return StudioLowCodeObject.Draw(User, RunOption, ProgramId, ObjectId, BaseDetail.GetList());
                    }
                }
                using (AdvObjectItem Output = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.Default))
                {
                    Output.Items = new AdvObjectItems();
                    Output.Class.Append("sp-page");

                    AdvObjectItem PageToggle = Output.Items.Add("Toggle", SystemElementType.ToggleHorizontal, HtmlToggleType.Left);
                    PageToggle.Items = new AdvObjectItems();
                    AdvObjectItem ToggleLeft = PageToggle.Items.Add("ToggleLeft", ComponentType.Page);
                    // The left pane's Value is the already rendered object tree for the resolved
                    // ProgramId, so ToggleLeft gets no child items of its own.
                    ToggleLeft.Value = StudioClassicObject.ShowTreeObjects(User, RunOption, BaseDetail, ProgramId);
                    AdvObjectItem ToggleRight = PageToggle.Items.Add("ToggleRight", ComponentType.Page);
                    ToggleRight.Items = new AdvObjectItems();
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Link);
                        Back.Action = User.CreateUrl(RunOption, "/admin/studio/");
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                        // The landing page is compiled with BaseDetail's list, and BaseDetail is
                        // also passed to ShowPage, so request values reach both the body and the
                        // outer page.
                        return UltraPage.ShowPage(User, RunOption, "ManageObject", "", ElementCompiler.Compile(User, RunOption, Output, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);
                    }
                }
        }
    }
}
