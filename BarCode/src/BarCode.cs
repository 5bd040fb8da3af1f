/*
 * Registers an admin page with links to the barcode and barcode2d pages and a help page, and
 * builds those pages from platform elements. The constructor registers ManageBarcode under
 * "/admin/barcode/", so each request to that path reaches ManageBarcode. It sends the "help"
 * action to ShowHelp and builds the button list itself for any other action. Both page builders
 * work in the same order: build an AdvObjectItem tree, build a PageMenu with a back link, compile
 * the tree with ElementCompiler.Compile, then pass the result and the menu to UltraPage.ShowPage.
 */
using System;
using BarcodeLib;

public class BarCode : Plugin
{
    public BarCode(AdvUser User, RunOption RunOption)
    {
        // Any exception while registering is logged with its message and swallowed, so the plugin
        // is still constructed when registration fails.
        try
        {
            //*** for barcode demo
            Application.Add("ManageBarCode", new BaseOnPage(ManageBarcode), new ActionType[] { ActionType.Default, ActionType.Menu }, SecurityType.PageOpen, ThemesType.Themes2, "/admin/barcode/");
            BarCodeService barCode = new BarCodeService();
            BarCodeService2 barCode2D = new BarCodeService2();
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "BarCode", "InitialBarCode", ex.Message);
        }
    }

    public ActionResult ManageBarcode(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The action string that GetActionType returns for this base path picks the page: only
        // "help" has its own page, and every other value, including an empty one, gets the main
        // button list.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/barcode/"))
        {
            case "help":
                return ShowHelp(User, RunOption, BaseDetail);

            default:

                using (AdvObjectItem PageElement = new AdvObjectItem("Page", ComponentType.List))
                {

                    PageElement.Items = new AdvObjectItems();

                    AdvObjectItem BarCodeButton = PageElement.Items.Add("BarCode", ComponentType.Button);
                    BarCodeButton.Title = new AdvObjectPart("BarCode");
                    // Each button's Action holds its target URL; both barcode links pass the same
                    // fixed d query value.
                    BarCodeButton.Action = new ActionResult("/platform/barcode/?d=123456789");
                    BarCodeButton.AddAttribute(ItemAttribute.Cat, HtmlButtonType.Success);


                    AdvObjectItem BarCode2DButton = PageElement.Items.Add("BarCode2D", ComponentType.Button);
                    BarCode2DButton.Title = new AdvObjectPart("BarCode2D");
                    BarCode2DButton.Action = new ActionResult("/platform/barcode2d/?d=123456789");
                    BarCode2DButton.AddAttribute(ItemAttribute.Cat, HtmlButtonType.Success);

                    AdvObjectItem HelpButton = PageElement.Items.Add("Help", ComponentType.Button);
                    HelpButton.Title = new AdvObjectPart("Help");
                    HelpButton.Action = new ActionResult("/admin/barcode/help/");
                    // The help button gets the "ultra" Cat value instead of an HtmlButtonType,
                    // unlike the two barcode buttons.
                    HelpButton.AddAttribute(ItemAttribute.Cat, "ultra");

                    // A new default DrawOption is used here, while ShowHelp compiles with
                    // RunOption.DrawOption.
                    using (DrawOption NewDraw = new DrawOption(DrawType.Default))
                    {
                        using (AdvObjectItem DrawInfo = new AdvObjectItem("PageLinks", ComponentType.PageMenu))
                        {

                            DrawInfo.Items = new AdvObjectItems();
                            AdvObjectItem BackBtn = DrawInfo.Items.Add("object", "/admin/platform/", User.Title(Titles.Home));
                            BackBtn.Image = new AdvObjectImage("Back.png");

                            // ShowPage runs inside the using blocks, so PageElement, NewDraw and
                            // DrawInfo are disposed only after it returns; Compile and ShowPage
                            // must be finished with them by then.
                            ActionResult ResultAction = ElementCompiler.Compile(User, RunOption, PageElement, NewDraw , BaseDetail.GetList());

                            return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl + "barcode/", User.Language.GetString("BarCode"), ResultAction, "BarCode", "/admin/barcode/", "", DrawInfo, new Parameters(BaseDetail));
                        }
                    }

                }
        }
    }

    /*
     * Show Help 
     *  
     * */
    public ActionResult ShowHelp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem PageElement = new AdvObjectItem("Page", ComponentType.List))
        {

            PageElement.Items = new AdvObjectItems();

            // The two help buttons sit inside a Popup item rather than directly in the page list.
            AdvObjectItem buttons = PageElement.Items.Add("Buttons", ComponentType.Popup);
            buttons.Items = new AdvObjectItems();

            AdvObjectItem BarCodeButton = buttons.Items.Add("Barcode", ComponentType.Button);
            BarCodeButton.Title = new AdvObjectPart("BarCode");
            BarCodeButton.Action = new ActionResult("/platform/barcode/help/");
            BarCodeButton.AddAttribute(ItemAttribute.Cat, HtmlButtonType.Success);


            AdvObjectItem BarCode2DButton = buttons.Items.Add("Barcode2D", ComponentType.Button);
            BarCode2DButton.Title = new AdvObjectPart("BarCode2D");
            BarCode2DButton.Action = new ActionResult("/platform/barcode2d/help/");
            BarCode2DButton.AddAttribute(ItemAttribute.Cat, HtmlButtonType.Success);


            using (AdvObjectItem DrawInfo = new AdvObjectItem("PageLinks", ComponentType.PageMenu))
            {

                DrawInfo.Items = new AdvObjectItems();
                // The back link goes to the main barcode page rather than to the platform admin
                // page.
                AdvObjectItem BackBtn = DrawInfo.Items.Add("object", "/admin/barcode/", User.Title(Titles.Home));
                BackBtn.Image = new AdvObjectImage("Back.png");

                ActionResult ResultAction = ElementCompiler.Compile(User, RunOption, PageElement, RunOption.DrawOption, BaseDetail.GetList());

                // Same title and base URL as the main page, but the current path is the help URL.
                return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl + "barcode/", User.Language.GetString("BarCode"), ResultAction, "BarCode", "/admin/barcode/help/", "", DrawInfo, new Parameters(BaseDetail));
            }


        }
    }

}
