/*
 * Builds the management page for one low-code component. The element is opened only to check that
 * it exists. If it is missing, a 404 note becomes the page body. Otherwise the body is a
 * horizontal toggle with two tab lists: detail and events on the left, design and items on the
 * right. Each tab loads a URL under BaseUrl that carries ObjectElementId. Either body is then
 * wrapped by ShowPage with a back link to the parent URL.
 */
using System;

internal static class LowCodeComponent
{
    private const string BaseUrl = "/admin/studio/lowcode/component/";

    internal static ActionResult Show(
        AdvUser User, RunOption RunOption, Parameters baseDetail, int programId, int ObjectElementId)
    {
        // The element is used only in the null check below, and the using block disposes it after
        // the page has been built; LowCodeComponentDesign passes true where this call passes
        // false.
        using (AdvObjectElement ObjectElement = ObjectElementHandler.Open(User, RunOption, ObjectElementId, false))
        {
            ActionResult ComponentBody;

            if (ObjectElement == null)
            {
                // A missing element still goes through ShowPage below, so the 404 note is shown
                // together with the back link.
                ComponentBody = UltraPage.ShowNote(User, RunOption, ResultType.Stop404,
                    Titles.ManageElement, Messages.ThisComponentNotExist,
                    new Enum[] { Suggestions.ConfirmExistElementId },
                    "", ""
                );
            }
            else
            {
                using (AdvObjectItem ToggleContainer = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Container))
                {
                    ToggleContainer.Items = new AdvObjectItems();
                    ToggleContainer.Class.Append("sp-page");

                    // Each side of the toggle holds a tab list with the "sp-tab-simple" class, and
                    // its pages are fetched from their Action URLs rather than built here.
                    AdvObjectItem Toggle = ToggleContainer.Items.Add(
                        "Toggle", SystemElementType.Toggle, HtmlToggleType.Horizontal);

                    Toggle.Items = new AdvObjectItems();

                    AdvObjectItem ToggleLeft = Toggle.Items.Add("ToggleLeft", ComponentType.Division);
                    ToggleLeft.Items = new AdvObjectItems();

                    AdvObjectItem LeftTabList = ToggleLeft.Items.Add("LeftTabList", ComponentType.Tab);
                    LeftTabList.Items = new AdvObjectItems();
                    LeftTabList.Class.Append("sp-tab-simple");

                    AdvObjectItem LeftTabDetail = LeftTabList.Items.Add("LeftTabDetail", ComponentType.TabPage);
                    LeftTabDetail.Title = new AdvObjectPart(User.Title(Titles.Detail));
                    // The query carries ObjectElementId so that StudioLowCodeComponent.Draw can
                    // parse it again; the path segments must stay in step with the action names
                    // that Draw dispatches on.
                    LeftTabDetail.Action = User.CreateUrl(
                        RunOption, BaseUrl, "/detail/?ObjectElementId=" + ObjectElementId);

                    AdvObjectItem LeftTabActions = LeftTabList.Items.Add("LeftTabActions", ComponentType.TabPage);
                    LeftTabActions.Title = new AdvObjectPart(User.Title(Titles.Events));
                    LeftTabActions.Action = User.CreateUrl(
                        RunOption, BaseUrl, "/event/?ObjectElementId=" + ObjectElementId);

                    AdvObjectItem ToggleRight = Toggle.Items.Add("ToggleRight", ComponentType.Division);
                    ToggleRight.Items = new AdvObjectItems();

                    AdvObjectItem RightTabList = ToggleRight.Items.Add("RightTabList", ComponentType.Tab);
                    RightTabList.Items = new AdvObjectItems();
                    RightTabList.Class.Append("sp-tab-simple");

                    AdvObjectItem RightTabDesign = RightTabList.Items.Add("RightTabDesign", ComponentType.TabPage);
                    RightTabDesign.Title = new AdvObjectPart(User.Title(Titles.Design));
                    RightTabDesign.Action = User.CreateUrl(
                        RunOption, BaseUrl, "/Design/?ObjectElementId=" + ObjectElementId);

                    AdvObjectItem RightTabItem = RightTabList.Items.Add("RightTabItem", ComponentType.TabPage);
                    RightTabItem.Title = new AdvObjectPart(User.Title(Titles.DesignLanguage));
                    RightTabItem.Action = User.CreateUrl(
                        RunOption, BaseUrl, "/Items/?ObjectElementId=" + ObjectElementId);

                    // Compiled with an empty JsonArray instead of the request's parameter list.
                    ComponentBody = ElementCompiler.Compile(
                        User, RunOption, ToggleContainer, RunOption.DrawOption, new JsonArray());
                }
            }

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem BackButton = PageLinks.Items.Add(
                    "Back", ComponentType.HtmlButton, HtmlButtonType.Client);

                // Back leads to the parent of BaseUrl, as computed by UltraUrl.ParentUrl.
                BackButton.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                BackButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, "ManageObject", "",
                    ComponentBody, "", "", "", PageLinks, new Parameters());
            }
        }
    }
}
