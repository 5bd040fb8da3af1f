/*
 * Registers a hidden admin action at "/admin/action/" and renders the registered application
 * actions as a card board. ManageAction dispatches on the sub-path that Code.GetActionType
 * returns. "program" and "base" return a card list directly, the empty path builds a two-tab page
 * wrapped in UltraPage with an Analyze toolbar, and "show" returns a bare success. Objects builds
 * the tab page and fills only the Program tab eagerly. ObjectList filters Application.Actions into
 * data rows and binds them to one card template carrying a hover menu of object-management
 * buttons.
 */
using System;

internal static class ActionsManage
{
    public static void Initial()
    {
        // The handler is ManageAction and the base URL is "/admin/action/". The flag set includes
        // Base, so ObjectList lists this action under the Base tab only.
        ActionItem App = Application.Add("platform.ManageAction", "ManageAction", ManageAction, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, "/admin/action/", "Action.png");
        // Stored as a "language." key; ObjectList translates such titles through User.Language
        // when Code.IsLanguageTitle accepts them.
        App.ActTitle = new AdvObjectPart("language.ManageAction");
        App.SetHelp(HelpType.File, "", BoardingType.None, "");
    }
    public static ActionResult ManageAction(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The tab URLs built in Objects ("/admin/action/Program/", "/admin/action/base/") lead
        // back here and select the "program" and "base" cases.
        string type = Code.GetActionType(User, RunOption, BaseDetail, "/admin/action/");
        switch (type)
        {
            case "show":
                return new ActionResult(ResultType.Success);
            case "program":
                return ObjectList(User, RunOption, BaseDetail, false);
            case "base":
                return ObjectList(User, RunOption, BaseDetail, true);
            // The root path renders the full page: the tabbed board from Objects plus a toolbar
            // whose single button links to "/admin/Action/Analyze/".
            case "":
                ActionResult r = Objects(User, RunOption, BaseDetail);
                using (AdvObjectItem toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    toolbar.Items = new AdvObjectItems();
                    AdvObjectItem Item = toolbar.Items.Add("Analyze", ComponentType.Button, HtmlButtonType.Ultra);
                    Item.Action = User.CreateUrl(RunOption, "/admin/Action/Analyze/");
                    Item.Title = new AdvObjectPart(User.Title(Titles.Analyze));
                    Item.Image = new AdvObjectImage("Analyze.png");
                    return UltraPage.ShowPage(User, RunOption, "/admin/Action/", User.Title(Titles.ManageAction), r, "Action", "", "", toolbar, BaseDetail);
                }
            // Any sub-path not listed above returns the ErrorNotFindAction message instead of a
            // page.
            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }
    }
    public static ActionResult Objects(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem page = new AdvObjectItem("Page", ComponentType.Division))
        {
            page.Items = new AdvObjectItems();
            AdvObjectItem Tabl = page.Items.Add("Tablist", ComponentType.TabList);
            Tabl.Items = new AdvObjectItems();
            AdvObjectItem tab = Tabl.Items.Add("Program", ComponentType.Tab);
            tab.Title = new AdvObjectPart(User.Title(Titles.Program));
            tab.Action = User.CreateUrl(RunOption, "/admin/action/Program/");
            // Only the Program tab gets its content now. The Base tab below gets no Value, only
            // its Action URL.
            tab.Value = ObjectList(User, RunOption, BaseDetail, false);
            tab.AddAttribute(ItemAttribute.Type, Ultra_Model.Ultra.ToString());
            tab = Tabl.Items.Add("Base", ComponentType.Tab);
            tab.Title = new AdvObjectPart(User.Title(Titles.Base));
            tab.Action = User.CreateUrl(RunOption, "/admin/action/base/");
            tab.AddAttribute(ItemAttribute.Type, Ultra_Model.Ultra.ToString());
            return ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, BaseDetail);
        }
    }
    public static ActionResult ObjectList(AdvUser User, RunOption RunOption, DetailList BaseDetail, bool Base)
    {
        using (AdvData Data = new AdvData())
        {
            foreach (ActionItem Action in Application.Actions)
            {
                // An action is listed when it has flags, lacks Object, and either lacks Base or
                // Base is requested. For example, ManageAction (flags include Base) is skipped
                // when Base is false and shown when it is true. Actions with a null ActType are
                // never listed.
                if ((Action.ActType != null) && (Array.IndexOf(Action.ActType, ActionType.Object) == -1) && ((Array.IndexOf(Action.ActType, ActionType.Base) == -1) || Base))
                {
                    AdvDataRow Row = new AdvDataRow();
                    Row.Add("ObjectName", Action.ActAction);
                    // Missing titles and icons become empty strings, so every row has the same
                    // five columns for the card template.
                    string Title = "";
                    if (Action.ActTitle != null)
                    {
                        Title = Action.ActTitle.ToString();
                        if (Code.IsLanguageTitle(Title))
                        {
                            Title = User.Language.GetString(Title);
                        }
                    }
                    Row.Add("ObjectTitle", Title);
                    string Icon = "";
                    if (Action.ActIcon != null)
                    {
                        Icon = Action.ActIcon;
                    }
                    Row.Add("ObjectImage", Icon);
                    Row.Add("ObjectUrl", Action.ActUrl);
                    Row.Add("ObjectSecurity", Action.SecurityType.ToString());
                    Data.Table.Add(Row);
                }
            }
            using (AdvObjectItem board = new AdvObjectItem("Board", ComponentType.Section))
            {
                board.Items = new AdvObjectItems();
                board.Data = Data;
                board.Class.Append("sp-r");
                AdvObjectItem div = board.Items.Add("Div", ComponentType.Division);
                div.Items = new AdvObjectItems();
                div.Class.Append("sp-c-2");
                AdvObjectItem card = div.Items.Add("Card", ComponentType.Card);
                // The bracketed names match the columns added to each row above. The single card
                // definition is repeated once per row of board.Data.
                card.Title = new AdvObjectPart("<a href=\"[ObjectUrl]\" title=\"[ObjectName]\">[ObjectTitle]([ObjectSecurity])</a>");
                card.Image = new AdvObjectImage("[ObjectImage]");
                card.Footer = new AdvObjectPart("<a href=\"[ObjectUrl]\" title=\"[ObjectName]\">[ObjectUrl]</a>");
                card.Items = new AdvObjectItems();
                AdvObjectItem item = card.Items.Add("Hover", ComponentType.Menu);
                item.Items = new AdvObjectItems();
                AdvObjectItem bt = item.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Ultra);
                // Each button URL embeds [ObjectName], so the actions work on the object shown on
                // that card.
                bt.Action = User.CreateUrl(RunOption, "/admin/object/QuickSave/?ObjectName=[ObjectName]&ObjectPlatform=WebService");
                bt.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
                bt.Title = new AdvObjectPart(User.Title(Titles.Insert));
                bt = item.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
                bt.Action = User.CreateUrl(RunOption, "/admin/object/search/?ObjectText=[ObjectName]&ObjectPlatform=WebService");
                bt.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
                bt.Title = new AdvObjectPart(User.Title(Titles.Edit));
                // Only the Edit button is gated by an access check (CanEdit); Insert, Help and
                // Access get no such call here.
                bt.SetAccess(User, RunOption, AccessRole.CanEdit);
                bt = item.Items.Add("Help", ComponentType.Button, HtmlButtonType.Ultra);
                bt.Action = User.CreateUrl(RunOption, "/admin/object/help/?objectname=[ObjectName]&ObjectPlatform=WebService");
                bt.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Help.png"));
                bt.Title = new AdvObjectPart(User.Title(Titles.Help));
                // Help and Access are marked to open as dialogs, while Insert and Edit are not.
                bt.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                bt = item.Items.Add("Access", ComponentType.Button, HtmlButtonType.Ultra);
                bt.Action = User.CreateUrl(RunOption, "/admin/access/quick/?ObjectName=[ObjectName]");
                bt.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
                bt.Title = new AdvObjectPart(User.Title(Titles.Access));
                bt.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());

                // Compilation happens inside both using blocks, so board and Data are still alive
                // while the result is built.
                return ElementCompiler.Compile(User, RunOption, board, RunOption.DrawOption, BaseDetail);
            }
        }
    }
}
