/*
 * Registers an admin page that lists the application's registered actions as cards and routes its
 * own sub-requests. Initial adds the page to the application's action table, and Draw is the
 * handler that table calls. With no sub-action, Draw wraps Objects in the admin page shell.
 * Objects builds two tabs: Program is filled at once by ObjectList, and Database is loaded through
 * the "base" route. ObjectList filters Application.Actions into rows, binds them to a card
 * template and compiles it.
 */
using System.Data;

namespace Smart.WebPlus;

internal static class ManageActions {
    /// <summary>
    /// Registers ManageActions under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial() {
        ActionItem itm = Application.Add("platform.ManageActions", "ManageActions", Draw, new ActionType[] { ActionType.View }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/action.png");
        itm.ActTitle = new AdvObjectPart("language.ManageActions");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Platform;
    }
    /// <summary>
    /// Only the "" branch assigns Result and breaks out of the switch; every other case returns
    /// directly. The default case sits above "" in the source, but C# matches by value, so the
    /// order has no effect.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        ActionResult Result;

        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl)) {
            case "show":
                // Returns an empty Ok result, so this route draws nothing.
                return new ActionResult(ResultType.Ok);
            case "program": {
                    return ObjectList(User, RunOption, BaseDetail, false);
                }
            case "base": {
                    return ObjectList(User, RunOption, BaseDetail, true);
                }
            default:
                return new ActionResult(User.Message(Messages.InvalidOption));
            case "":
                ActionResult Apresent = Objects(User, RunOption, BaseDetail);

                // PageLinks is the button strip passed to ShowPage, and it is disposed once the
                // page has been produced.
                using (AdvObjectItem PageLinks = new("PageLinks", ComponentType.ClickPanel)) {
                    PageLinks.Items = [];

                    AdvObjectItem Qlinks = PageLinks.Items.Add("Analyze", ComponentType.Button, HtmlButtonType.Action);
                    Qlinks.Action = User.CreateUrl(RunOption, "/admin/Action/Analyze/");
                    Qlinks.Title = User.Title(Titles.Scanning);
                    Qlinks.Image = User.CreateIcon(RunOption, "/object/Analyze.png");

                    Result = UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Actions), Apresent, "Action", "", "", PageLinks, BaseDetail);
                }
                break;
        }
        return Result;
    }

    public static ActionResult Objects(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        using AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page);
        Page.Items = new AdvObjectItems();
        AdvObjectItem PageTabControl = Page.Items.Add("Tablist", ComponentType.HtmlListTabs);
        PageTabControl.Items = new AdvObjectItems();
        AdvObjectItem Tab = PageTabControl.Items.Add("Program", ComponentType.HtmlTab);
        Tab.Title = User.Title(Titles.Program);
        Tab.Action = User.CreateUrl(RunOption, BaseUrl, "/Program/");
        // The Program tab is rendered now, using the non-base filter, so it shows without a second
        // request.
        Tab.Value = ObjectList(User, RunOption, BaseDetail, false);
        Tab.AddAttribute(ItemAttribute.Model, Ultra_Model.Ajax.ToString());
        // The Database tab gets no Value here. Its Action points at the "/base/" route, which Draw
        // answers with ObjectList(..., true).
        Tab = PageTabControl.Items.Add("Base", ComponentType.HtmlTab);
        Tab.Title = User.Title(Titles.Database);
        Tab.Action = User.CreateUrl(RunOption, BaseUrl, "/base/");
        Tab.AddAttribute(ItemAttribute.Model, Ultra_Model.Ajax.ToString());
        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
    }

    /// <summary>
    /// Base widens the filter. Actions that include Save are always left out, and actions that
    /// include SaveQuick are shown only when Base is true. For example, an action typed {View,
    /// SaveQuick} appears only on the base list, while {View} appears on both lists.
    /// </summary>
    public static ActionResult ObjectList(AdvUser User, RunOption RunOption, Parameters BaseDetail, bool Base) {
        using (AdvData List = new AdvData()) {
            foreach (ActionItem Item in Application.Actions) {
                // Actions with a null ActType are skipped, so Array.IndexOf is never called on
                // null.
                if ((Item.ActType is not null) &&
                    (Array.IndexOf(Item.ActType, ActionType.Save) == -1) &&
                    ((Array.IndexOf(Item.ActType, ActionType.SaveQuick) == -1) | Base)) {
                    AdvDataRow Row = new AdvDataRow();
                    Row.Add("ObjectName", Item.ActAction);
                    string ActTitle = "";
                    if (Item.ActTitle is not null) {
                        ActTitle = Item.ActTitle.ToString();
                        // A title that names a language key is replaced with the user's translated
                        // string, and any other title is shown as stored.
                        if (Code.IsLanguageTitle(ActTitle)) {
                            ActTitle = User.Language.GetString(ActTitle);
                        }
                    }
                    Row.Add("ObjectTitle", ActTitle);
                    string ObjectImage = "";
                    if (Item.ActIcon is not null) {
                        ObjectImage = Item.ActIcon;
                    }
                    Row.Add("ObjectImage", ObjectImage);
                    Row.Add("ObjectUrl", Item.ActUrl);
                    Row.Add("ObjectSecurity", Item.SecurityType.ToString());
                    List.Table.Add(Row);
                }
            }

            using AdvObjectItem Baord = new AdvObjectItem("Board", ComponentType.BootstrapSection);
            Baord.Items = new AdvObjectItems();
            // Each row of List drives one repetition of the card template below.
            Baord.Data = List;
            Baord.Class.Append("sp-r");
            AdvObjectItem Division = Baord.Items.Add("Div", ComponentType.Page);
            Division.Items = new AdvObjectItems();
            Division.Class.Append("sp-c-2");

            AdvObjectItem Card = Division.Items.Add("Card", ComponentType.BootstrapCard);
            // The bracketed tokens match the column names added to each row above, so each card
            // shows its own action's URL, name, title and security type.
            Card.Title = "<a href=\"[ObjectUrl]\" title=\"[ObjectName]\">[ObjectTitle]([ObjectSecurity])</a>";
            Card.Image = new AdvObjectImage("[ObjectImage]");
            Card.Footer = "<a href=\"[ObjectUrl]\" title=\"[ObjectName]\">[ObjectUrl]</a>";

            Card.Items = [];

            AdvObjectItem ItemMenu = Card.Items.Add("Hover", ComponentType.MenuContainer);
            ItemMenu.Items = [];
            AdvObjectItem Word = ItemMenu.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Action);
            Word.Action = User.CreateUrl(RunOption, "/admin/object/QuickSave/?ObjectName=[ObjectName]&ObjectPlatform=WebService");
            Word.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
            Word.Title = User.Title(Titles.Insert);
            Word = ItemMenu.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Action);
            Word.Action = User.CreateUrl(RunOption, "/admin/object/search/?ObjectText=[ObjectName]&ObjectPlatform=WebService");
            Word.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
            Word.Title = User.Title(Titles.Edit);
            // Of the four menu buttons, only Edit gets an access check, which requires the
            // Modification role.
            Word.SetAccess(User, RunOption, AccessRole.Modification);
            Word = ItemMenu.Items.Add("Help", ComponentType.Button, HtmlButtonType.Action);
            Word.Action = User.CreateUrl(RunOption, "/admin/object/help/?objectname=[ObjectName]&ObjectPlatform=WebService");
            Word.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Help.png"));
            Word.Title = User.Title(Titles.Help);
            Word.AddAttribute(ItemAttribute.PostType, Ultra_Type.Large.ToString());
            Word = ItemMenu.Items.Add("Access", ComponentType.Button, HtmlButtonType.Action);
            Word.Action = User.CreateUrl(RunOption, "/admin/access/quick/?ObjectName=[ObjectName]");
            Word.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
            Word.Title = User.Title(Titles.Permissions);
            Word.AddAttribute(ItemAttribute.PostType, Ultra_Type.Large.ToString());
            return ElementCompiler.Compile(User, RunOption, Baord, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Serves as the registration URL, the prefix for the tab URLs, and the base that GetActionType
    /// resolves sub-actions against.
    /// </summary>
    private static string BaseUrl = "/admin/action/";
}
