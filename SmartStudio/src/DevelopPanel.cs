/*
 * Builds a developer tool panel and serves it in two requests. Draw asks Code.GetActionType to
 * classify the request under BaseUrl. On "show" it renders the panel through Show. On any other
 * value it emits only an iframe whose source is BaseUrl plus "/show/", so the browser's second
 * request reaches the "show" case. Show builds a tree of AdvObjectItem nodes: a toggle icon, and a
 * control body holding rows of icon links, a search form, a row of per-object edit links and an
 * inline script. It compiles that tree and wraps the result in a full HTML page. Both paths set
 * RunOption.ThemesType to None before returning.
 */
using SmartPlatform;

public static class DevelopPanel
{
    /// <summary>
    /// The same prefix is given to GetActionType for routing and to CreateUrl for the iframe
    /// source, so the frame's request comes back under the prefix Draw inspects.
    /// </summary>
    private static string BaseUrl = "/admin/studio/develop/panel/";
    /// <summary>
    /// Only the exact result "show" reaches Show; an empty or unrecognised action type falls to
    /// default and produces the iframe wrapper.
    /// </summary>
    public static ActionResult Draw(AdvUser User,RunOption RunOption,Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "show": { return Show(User, RunOption, BaseDetail); }
            default:
                // The return sits inside the using block, so Compile runs and its result is taken
                // before FrameIndex is disposed.
                using (var FrameIndex = new AdvObjectItem("iframe", ComponentType.ObjectRuntime, HtmlFrameType.Main))
                {
                    FrameIndex.Class.Append("sp-robot");
                    // Every frame gets sp-robot; right-to-left user languages get sp-robot-right
                    // as well, while left-to-right languages keep only the first class.
                    if (User.Language.IsRightToLeft) FrameIndex.Class.Append("sp-robot-right");
                    // The frame loads this class's own route with "/show/" appended, and that
                    // route is what Draw later classifies as "show".
                    FrameIndex.Action = User.CreateUrl(RunOption, BaseUrl, "/show/");
                    // Here the theme is cleared before Compile runs; in Show it is cleared after
                    // Compile and before ShowHtml.
                    RunOption.ThemesType = ThemesType.None;
                    return ElementCompiler.Compile(User,RunOption,FrameIndex,RunOption.DrawOption, BaseDetail.GetList());
                }
        }
    }
    /// <summary>
    /// Nesting is Page &gt; develop &gt; (Circle toggle, DevelopBody), and DevelopBody holds every
    /// row. The toggle and the close button both point at the ".sp-develop-control" selector, which
    /// matches only DevelopBody's class, so both act on the same body.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (var Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Page))
        {
            // Each container gets a fresh AdvObjectItems before Add is called on it; every
            // container in this method follows that order.
            Page.Items = new AdvObjectItems();
            var Develop = Page.Items.Add("develop", ComponentType.Division, HtmlDivisionType.Division);
            Develop.Items = new AdvObjectItems();
            Develop.Class.Append("sp-develop");
            var DevelopToggle = Develop.Items.Add("Circle", ComponentType.Division, HtmlDivisionType.Division);
            DevelopToggle.Items = new AdvObjectItems();
            DevelopToggle.Class.Append("sp-develop-circle");
            DevelopToggle.Title = new AdvObjectPart("Develop Panel");
            DevelopToggle.AddAttribute(ItemAttribute.UltraRole, Ultra_Role.Toggle);
            // The selector must match the class appended to DevelopBody below; if either one is
            // renamed alone, the toggle targets nothing.
            DevelopToggle.AddAttribute(ItemAttribute.Target, ".sp-develop-control");
            DevelopToggle.AddAttribute(ItemAttribute.SlideType, "iframe");
            var CircleImage = DevelopToggle.Items.Add("Image", ComponentType.Image, HtmlIconType.Default);
            CircleImage.Class.Append("sp-icon-large");
            CircleImage.Image = User.CreateIcon(RunOption, "/object/settings.png");
            var DevelopBody = Develop.Items.Add("DevelopBody", ComponentType.Division, HtmlDivisionType.Division);
            DevelopBody.Items = new AdvObjectItems();
            DevelopBody.Class.Append("sp-develop-control");
            // The body carries sp-none from the start, next to sp-develop-control, so it begins in
            // that state until the toggle acts on it.
            DevelopBody.Class.Append("sp-none");
            var R0 = DevelopBody.Items.Add("Row0", ComponentType.Row);
            R0.Items = new AdvObjectItems();

            var ButtonClose = R0.Items.Add("Close", ComponentType.Image, HtmlIconType.Default);
            ButtonClose.Image = User.CreateIcon(RunOption, "/object/close.png");
            ButtonClose.Class.Append("sp-develop-button");
            ButtonClose.Title = new AdvObjectPart("Close");
            // Close uses the same Target and SlideType values as the toggle, so it works on the
            // same body with the same slide type.
            ButtonClose.AddAttribute(ItemAttribute.UltraRole, Ultra_Role.Close);
            ButtonClose.AddAttribute(ItemAttribute.Target, ".sp-develop-control");
            ButtonClose.AddAttribute(ItemAttribute.SlideType, "iframe");

            // Row R1 holds the studio links: query, database, objects, short codes and Prolog.
            // Each link URL comes from User.CreateUrl, and each link carries Ultra_Type.Page.
            var R1 = DevelopBody.Items.Add("Row1", ComponentType.Row);
            R1.Items = new AdvObjectItems();

            // Studio
            var ButtonQuery = R1.Items.Add("Query", ComponentType.Image, HtmlIconType.Default);
            ButtonQuery.Action = User.CreateUrl(RunOption, "/admin/studio/database/main/query/");
            ButtonQuery.Image = User.CreateIcon(RunOption, "/object/Query.png");
            ButtonQuery.Class.Append("sp-develop-button");
            ButtonQuery.Title = new AdvObjectPart("Query");
            ButtonQuery.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);
            
            // ButtonQuery is reassigned to each newly added item; the items added earlier stay in
            // R1.Items with the settings already given to them.
            ButtonQuery = R1.Items.Add("DataBase", ComponentType.Image);
            ButtonQuery.Action = User.CreateUrl(RunOption, "/admin/studio/database/");
            ButtonQuery.Image = User.CreateIcon(RunOption, "/object/DataBase.png");
            ButtonQuery.Class.Append("sp-develop-button");
            ButtonQuery.Title = new AdvObjectPart("DataBase");
            ButtonQuery.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);
            
            ButtonQuery = R1.Items.Add("object", ComponentType.Image);
            ButtonQuery.Action = User.CreateUrl(RunOption, "/admin/object/");
            ButtonQuery.Image = User.CreateIcon(RunOption, "/object/object.png");
            ButtonQuery.Class.Append("sp-develop-button");
            ButtonQuery.Title = new AdvObjectPart("object");
            ButtonQuery.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            ButtonQuery = R1.Items.Add("ShortCode", ComponentType.Image);
            ButtonQuery.Action = User.CreateUrl(RunOption, "/admin/studio/develop/ShortCode/");
            ButtonQuery.Image = User.CreateIcon(RunOption, "/object/Code.png");
            ButtonQuery.Class.Append("sp-develop-button");
            ButtonQuery.Title = new AdvObjectPart("ShortCode");
            ButtonQuery.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            ButtonQuery = R1.Items.Add("prolog", ComponentType.Image);
            ButtonQuery.Action = User.CreateUrl(RunOption, "/admin/Prolog/");
            ButtonQuery.Image = User.CreateIcon(RunOption, "/object/prolog.png");
            ButtonQuery.Class.Append("sp-develop-button");
            ButtonQuery.Title = new AdvObjectPart("Prolog");
            ButtonQuery.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            // Row R2 holds the administration links: language, themes, users, access and
            // repository. Its buttons are built in the same way as R1's.
            var R2 = 
            DevelopBody.Items.Add("Row1", ComponentType.Row);
            R2.Items = new AdvObjectItems();


            var ButtonLanguage = R2.Items.Add("language", ComponentType.Image);
            ButtonLanguage.Action = User.CreateUrl(RunOption, "/admin/language/");
            ButtonLanguage.Title = new AdvObjectPart("Language");
            ButtonLanguage.Image = User.CreateIcon(RunOption, "/object/language.png");
            ButtonLanguage.Class.Append("sp-develop-button");
            ButtonLanguage.Title = new AdvObjectPart("language");
            ButtonLanguage.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);
            
            ButtonLanguage = R2.Items.Add("themes", ComponentType.Image);
            ButtonLanguage.Action = User.CreateUrl(RunOption, "/admin/Themes/");
            ButtonLanguage.Title = new AdvObjectPart("themes");
            ButtonLanguage.Image = User.CreateIcon(RunOption, "/object/themes.png");
            ButtonLanguage.Class.Append("sp-develop-button");
            ButtonLanguage.Title = new AdvObjectPart("Themes");
            ButtonLanguage.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);
            
            ButtonLanguage = R2.Items.Add("User", ComponentType.Image);
            ButtonLanguage.Action = User.CreateUrl(RunOption, "/admin/User/");
            ButtonLanguage.Title = new AdvObjectPart("Users");
            ButtonLanguage.Image = User.CreateIcon(RunOption, "/object/User.png");
            ButtonLanguage.Class.Append("sp-develop-button");
            ButtonLanguage.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);
            
            ButtonLanguage = R2.Items.Add("access", ComponentType.Image);
            ButtonLanguage.Action = User.CreateUrl(RunOption, "/admin/access/");
            ButtonLanguage.Title = new AdvObjectPart("User Access");
            ButtonLanguage.Image = User.CreateIcon(RunOption, "/object/access.png");
            ButtonLanguage.Class.Append("sp-develop-button");
            ButtonLanguage.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);
            
            ButtonLanguage = R2.Items.Add("Repository", ComponentType.Image);
            ButtonLanguage.Action = User.CreateUrl(RunOption, "/admin/studio/repository/");
            ButtonLanguage.Title = new AdvObjectPart("Repository");
            ButtonLanguage.Image = User.CreateIcon(RunOption, "/object/Repository.png");
            ButtonLanguage.Class.Append("sp-develop-button");
            ButtonLanguage.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            // Row R3 holds the component link, the quick-refresh icon and the quick link.
            var R3 = DevelopBody.Items.Add("Row3", ComponentType.Row);
            R3.Items = new AdvObjectItems();

            ButtonClose = R3.Items.Add("Component", ComponentType.Image);
            ButtonClose.Action = User.CreateUrl(RunOption, "/admin/studio/Component/");
            ButtonClose.Title = new AdvObjectPart("Component");
            ButtonClose.Image = User.CreateIcon(RunOption, "/object/Component.png");
            ButtonClose.Class.Append("sp-develop-button");
            ButtonClose.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            ButtonClose = R3.Items.Add("refresh", ComponentType.Image);
            // Unlike its neighbours, this Action is not built by CreateUrl. It is a literal
            // javascript:void(0) link, so following it loads no page.
            ButtonClose.Action = new ActionResult("javascript:void(0);");
            ButtonClose.Title = new AdvObjectPart("Quick Refresh");
            ButtonClose.Image = User.CreateIcon(RunOption, "/object/refresh.png");
            ButtonClose.Class.Append("sp-develop-button");
            ButtonClose.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            ButtonClose = R3.Items.Add("quick", ComponentType.Image);
            ButtonClose.Action = User.CreateUrl(RunOption, "/admin/studio/develop/quick/");
            ButtonClose.Image = User.CreateIcon(RunOption, "/object/quick.png");
            ButtonClose.Class.Append("sp-develop-button");
            ButtonClose.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            // Search
            var R4 = DevelopBody.Items.Add("Row4", ComponentType.Row);
            R4.Items = new AdvObjectItems();
            var DevelopFrom = R4.Items.Add("DevelopFrom", ComponentType.Form);
            DevelopFrom.Action = User.CreateUrl(RunOption, "/admin/");
            DevelopFrom.Items = new AdvObjectItems();
            DevelopFrom.Class.Append("sp-ltr sp-f-flat");
            var DevelopFromText = DevelopFrom.Items.Add("Text", ComponentType.TextBox);
            // This name is the field the inline script reads with dogValue2('_DevelopPanelText'),
            // so both strings have to change together.
            DevelopFromText.ItemName = "_DevelopPanelText";
            DevelopFromText.ItemDataName = "Text";
            // Key code 13 is Enter. Pressing it calls SearchObject, which is defined in the script
            // built below, instead of using one of the form's buttons.
            DevelopFromText.Ultra = new HtmlUltra("keydown(13,javascript:SearchObject());");
            DevelopFromText.ItemIsCompiled = false;


            var R5 = DevelopFrom.Items.Add("Row5", ComponentType.Row);
            R5.Items = new AdvObjectItems();

            // Each R5 button carries FormMethod Post and a literal path given to new ActionResult,
            // not a URL from CreateUrl. The buttons therefore post the form to their own routes.
            var DevelopButton = R5.Items.Add("Search", ComponentType.Image);
            DevelopButton.Action = new ActionResult("/studio/search/");
            DevelopButton.Title = new AdvObjectPart("Search Object");
            DevelopButton.Image = User.CreateIcon(RunOption, "/object/Search.png");
            DevelopButton.Class.Append("sp-develop-button");
            DevelopButton.AddAttribute(ItemAttribute.FormMethod, Ultra_Model.Post);
            DevelopButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);


            // This button is given the name "Search" again. It posts to the ultra-id route with
            // its own title.
            DevelopButton = R5.Items.Add("Search", ComponentType.Image);
            DevelopButton.Action = new ActionResult("/studio/develop/ultra/");
            DevelopButton.Title = new AdvObjectPart("Open Object Item By UltraId");
            DevelopButton.Image = User.CreateIcon(RunOption, "/object/Search.png");
            DevelopButton.Class.Append("sp-develop-button");
            DevelopButton.AddAttribute(ItemAttribute.FormMethod, Ultra_Model.Post);
            DevelopButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            DevelopButton = R5.Items.Add("Structure", ComponentType.Image);
            DevelopButton.Action = new ActionResult("/Studio/database/search/");
            DevelopButton.Title = new AdvObjectPart("Database Structure");
            DevelopButton.Image = User.CreateIcon(RunOption, "/object/Structure.png");
            DevelopButton.Class.Append("sp-develop-button");
            DevelopButton.AddAttribute(ItemAttribute.FormMethod, Ultra_Model.Post);
            DevelopButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            DevelopButton = R5.Items.Add("Media", ComponentType.Image);
            DevelopButton.Action = new ActionResult("/media/open/search/");
            DevelopButton.Title = new AdvObjectPart("Open File");
            DevelopButton.Image = User.CreateIcon(RunOption, "/object/Media.png");
            DevelopButton.Class.Append("sp-develop-button");
            DevelopButton.AddAttribute(ItemAttribute.FormMethod, Ultra_Model.Post);
            DevelopButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            DevelopButton = R5.Items.Add("Analyze", ComponentType.Image);
            DevelopButton.Action = new ActionResult("/seo/analyze/");
            DevelopButton.Title = new AdvObjectPart("Analyze page");
            DevelopButton.Image = User.CreateIcon(RunOption, "/object/Analyze.png");
            DevelopButton.Class.Append("sp-develop-button");
            DevelopButton.AddAttribute(ItemAttribute.FormMethod, Ultra_Model.Post);
            DevelopButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            DevelopButton = R5.Items.Add("Advance", ComponentType.Image);
            DevelopButton.Action = new ActionResult("/object/research/");
            DevelopButton.Title = new AdvObjectPart("Advance Search");
            DevelopButton.Image = User.CreateIcon(RunOption, "/object/Advance.png");
            DevelopButton.Class.Append("sp-develop-button");
            DevelopButton.AddAttribute(ItemAttribute.FormMethod, Ultra_Model.Post);
            DevelopButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);
            
            var R6 = DevelopBody.Items.Add("Row1", ComponentType.Row);
            R6.Items = new AdvObjectItems();

            // R7 starts hidden with sp-none. Its edit links keep the bracketed [ObjectId] and
            // [ProgramId] text in the strings handed to CreateUrl.
            var R7 = DevelopBody.Items.Add("Row1", ComponentType.Row);
            R7.Items = new AdvObjectItems();
            R7.Class.Append("sp-none");

            DevelopButton = R7.Items.Add("Help", ComponentType.Image);
            DevelopButton.Action = User.CreateUrl(RunOption, "/admin/object/help/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
            DevelopButton.Title = new AdvObjectPart("Edit Help");
            DevelopButton.Image = User.CreateIcon(RunOption, "/object/Help.png");
            DevelopButton.Class.Append("sp-develop-button");
            DevelopButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            DevelopButton = R7.Items.Add("Media", ComponentType.Image);
            DevelopButton.Action = User.CreateUrl(RunOption, "/admin/object/Boarding/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
            DevelopButton.Title = new AdvObjectPart("Edit Boarding");
            DevelopButton.Image = User.CreateIcon(RunOption, "/object/Boarding.png");
            DevelopButton.Class.Append("sp-develop-button");
            DevelopButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            DevelopButton = R7.Items.Add("Structure", ComponentType.Image);
            DevelopButton.Action = User.CreateUrl(RunOption, "/admin/studio/document/edit/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
            DevelopButton.Title = new AdvObjectPart("Edit Document");
            DevelopButton.Image = User.CreateIcon(RunOption, "/object/Document.png");
            DevelopButton.Class.Append("sp-develop-button");
            DevelopButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            DevelopButton = R7.Items.Add("Advance", ComponentType.Image);
            DevelopButton.Action = User.CreateUrl(RunOption, "/admin/object/Edit/?ObjectId=[ObjectId]&ProgramId=[ProgramId]");
            DevelopButton.Title = new AdvObjectPart("Edit Object");
            DevelopButton.Image = User.CreateIcon(RunOption, "/object/Advance.png");
            DevelopButton.Class.Append("sp-develop-button");
            DevelopButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Page);

            // Script
            string DevelopScript = "var DefaultType = 'Newtab'; ";
            DevelopScript += "function SearchObject()";
            DevelopScript += "{";
            DevelopScript += "OpenDevelop('/admin/studio/search/?Text=' + dogValue2('_DevelopPanelText'));";
            DevelopScript += "}";
            DevelopScript += "function OpenDevelop(Action) " + "{  switch (DefaultType.toLowerCase()) {";
            DevelopScript += "case 'newtab':window.open(Action,'_blank'); break;";
            DevelopScript += "case 'inline':ShowPage(Action,'divMain'); return false; break;";
            DevelopScript += "case 'dialog':ShowDialog(Action,'divScript', 850, 600); return false; break; }}";
            // The script element is added as the last item of R7, reusing the DevelopButton
            // variable, and its text becomes the element's Value.
            DevelopButton = R7.Items.Add("JavaScript", ComponentType.Script);
            DevelopButton.Value = new ActionResult(DevelopScript);

            // Render
            var Result = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            RunOption.ThemesType = ThemesType.None;
            return UltraPage.ShowHtml(User, RunOption, "Develop Panel", Result);
        }
    }
}
