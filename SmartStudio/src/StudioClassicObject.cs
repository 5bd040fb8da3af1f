/*
 * Registers and serves the admin pages that manage studio objects. Initial binds the
 * "ManageObject" action to Draw, and Draw reads the request's action segment and routes it to a
 * private page builder or to another manager class. Actions that work on one existing object go
 * through a second switch, and only after the object is resolved by ObjectId or ObjectName and
 * ObjectHandler.CheckAbility succeeds. Page builders assemble trees of AdvObjectItem controls,
 * compile them with ElementCompiler.Compile and usually wrap them with UltraPage.ShowPage and a
 * links bar. Save-like actions return JavaScript notices and redirects instead, and every URL is
 * built from the shared BaseUrl field.
 */
using System;

public static class StudioClassicObject
{
    /// <summary>
    /// Must run before requests reach Draw. It registers Draw under the name "ManageObject" with
    /// admin themes, normal security, the BaseUrl path and the Object.png icon, and flags it
    /// systemic, base, protected, platform and hidden.
    /// </summary>
    public static void Initial()
    {
        Application.Add("studio.ManageObject", "ManageObject", Draw, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Object.png");
    }
    /// <summary>
    /// Resolves the program, the studio type and the action, then dispatches. Actions that need no
    /// object are matched in the first switch. Every other action falls to its default branch,
    /// which requires an object and then reads the same action again for a second switch. An action
    /// that neither switch knows returns the access-denied message.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The program defaults to the user's current program for this run.
        int ProgramId = User.Program(RunOption).ProgramId;
        if (BaseDetail["ProgramId"]!=null)
        {int pid;
            // The ProgramId parameter replaces the default only when it parses as an integer, so
            // "abc" keeps the user's program and "12" selects program 12.
            if (int.TryParse(BaseDetail["ProgramId"].ToString(), out pid))
            ProgramId=pid;
        }

        StudioType StudioType = StudioType.Classic;
        // A missing StudioType, or one that Code.ToEnum cannot convert, stays Classic.
        if (BaseDetail["StudioType"]!=null) StudioType = Code.ToEnum<StudioType>(BaseDetail["StudioType"].ToString(), StudioType.Classic);
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "":
                return DefaultPage(User,RunOption, BaseDetail,ProgramId);
            case "search":
            case "show":
            // In Mix mode, search and show return the whole default page, which embeds ShowSearch.
            // In any other mode only the ShowSearch tab control is returned.
            if (RunOption.ActType!=ActType.Mix)
                return ShowSearch(User,RunOption, BaseDetail,ProgramId);
                return DefaultPage(User,RunOption, BaseDetail,ProgramId);
            case "tree":
                return ShowTreeObjects(User,RunOption, BaseDetail,ProgramId);
            case "quicksave":
                return QuickSave(User,RunOption, BaseDetail,ProgramId);
            case "save":
                // Save is dispatched before any object check. SaveObject runs its own
                // CheckAbility, and only when an ObjectId is posted, so new objects can be saved
                // here.
                return SaveObject(User, RunOption, BaseDetail,StudioType,ProgramId);
            case "showobjects":
                return ShowObjects(User, RunOption, BaseDetail);
            case "enter":
                return EnterObject(User,RunOption, BaseDetail,ProgramId);
            case "baseobject":
                return BaseObject(User, RunOption, BaseDetail,ProgramId);
            case "structure":
                return ObjectStructure(User, RunOption, BaseDetail);
            case "sorting":
                return Sorting(User,RunOption,BaseDetail);
            case "select":
                return SelectObject(User, RunOption ,BaseDetail);
            case "research":
                return ManageObjectSearch.AdvanceSearch(User, RunOption, BaseDetail,ProgramId);
            case "template":
                return ManageObjectTemplate.Template(User, RunOption, BaseDetail);
            case "list":
                return ObjectSearch.SearchObjects(User, RunOption, BaseDetail,ProgramId);
            case "history":
                return ObjectControlHistory.Draw(User, RunOption, StudioType, BaseDetail);
            case "transfer":
                return ManageObjectTransfer.Show(User, RunOption, StudioType, BaseDetail);
            case "type":
                return ObjectBase.ObjectType(User, RunOption, BaseDetail);
            default:
            int ObjectId;
            // With no ObjectId but an ObjectName, the object is looked up by name within the
            // resolved program. Its id and stored name are written back into BaseDetail, so
            // CheckAbility below sees an ObjectId. With neither parameter, CheckAbility alone
            // decides.
            if (BaseDetail["ObjectId"]==null)
            {
                if  (BaseDetail["ObjectName"]!=null)
                {
// The AdvData reader is disposed as soon as the id and name have been copied into BaseDetail.
using (AdvData Data=ObjectHandler.GetByName(User,RunOption,ProgramId,BaseDetail["ObjectName"].ToString()))
{
              if (Data.Read())
              {
                            
              BaseDetail.Add("ObjectId", Data["ObjectId"].ToString());
              BaseDetail.AddReplace("ObjectName", Data["ObjectName"].ToString(),FieldType.Url);
              }
              else
              {
                // An unknown name stops here with the object-not-found note, which carries the
                // requested name.
                return UltraPage.ShowNote(User, RunOption, ResultType.Note, Titles.Note,Messages.ObjectCanNotFound,new System.Enum[]{Suggestions.ManageObject},BaseDetail["ObjectName"].ToString());
              }
}                  
                    }
            }
            ActionResult Result;
            // CheckAbility yields the numeric ObjectId for the object-level actions. When it
            // fails, the Result it produced is returned unchanged.
            if (!ObjectHandler.CheckAbility(User,RunOption, BaseDetail, out ObjectId, out Result)) return Result;

            // The action is computed again from the same inputs. Only object-level actions match
            // here; "edit", for example, reached this branch because the first switch does not
            // list it.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "edit":
                    return EditObject(User,RunOption, BaseDetail,ProgramId,ObjectId);
                case "delete":
                    return DeleteObject(User, RunOption, BaseDetail,ProgramId,ObjectId);
                case "advance":
                    return AdvanceObject(User, RunOption, BaseDetail,ProgramId,ObjectId);
                case "copy":
                    return CopyObject(User, RunOption, BaseDetail,ProgramId,ObjectId);
                case "reloadvalue":
                    return  ReloadValue(User, RunOption, BaseDetail,ProgramId,ObjectId);
                case "quick":
                    return Quick(User, RunOption, BaseDetail,ProgramId,ObjectId);
               case "access":
                    return AccessObject(User, RunOption, BaseDetail,ProgramId,ObjectId);
               case "code":
                    return CodeObject(User, RunOption, BaseDetail,ProgramId,ObjectId);
                case "renew":
                    return RenewObject(User, RunOption, BaseDetail,ProgramId,ObjectId);
                case "lock":
                    return LockObject(User, RunOption, BaseDetail,ProgramId,ObjectId);
                case "redetail":
                    return AdvanceDetail(User, RunOption, BaseDetail,ProgramId,ObjectId);
                case "append":
                    return ObjectAppend(User, RunOption, BaseDetail,ProgramId,ObjectId);
                case "item":
                case "detail":
                    return ManageObjectItem.Draw(User, RunOption,StudioType, BaseDetail,ProgramId,ObjectId);
                case "option":
                    return StudioObjectOption.Draw(User, RunOption,StudioType, BaseDetail,ProgramId,ObjectId);
                case "menu":
                    return ManageObjectMenu.Draw(User, RunOption,StudioType, BaseDetail,ProgramId,ObjectId);
                case "filter":
                    return ManageObjectFilter.Draw(User, RunOption,StudioType, BaseDetail,ProgramId,ObjectId);
                case "rule":
                    return ManageObjectRule.Draw(User, RunOption,StudioType, BaseDetail,ProgramId,ObjectId);
                case "setting":
                    return ManageObjectSetting.Draw(User, RunOption,StudioType, BaseDetail,ProgramId,ObjectId);
                case "help":
                    return ManageObjectHelp.Draw(User, RunOption,StudioType, BaseDetail,ProgramId,ObjectId);
                case "boarding":
                    return ManageObjectBoarding.Draw(User, RunOption,StudioType, BaseDetail,ProgramId,ObjectId);
                case "parameter":
                    return ManageObjectParameter.Draw(User, RunOption,StudioType, BaseDetail,ProgramId,ObjectId);                    
                case "test":
                    return ManageObjectTest.Draw(User, RunOption,StudioType, BaseDetail,ProgramId,ObjectId);
                case "permission":
                    return ManageObjectPermission.Draw(User, RunOption, BaseDetail,ProgramId,ObjectId);
            }
            return new ActionResult(User.Message(Messages.AccessDeny));
        }
    }
    /// <summary>
    /// Builds the main management page. It has a links bar with back, insert and research buttons,
    /// and a filter form with text, category, tag and type fields and a search button. Below the
    /// form is a results division preloaded with ShowSearch. The search button submits through the
    /// filter mechanism to "/search/" and targets "divSearchObject", the id of the tab control that
    /// ShowSearch builds.
    /// </summary>
    private static ActionResult DefaultPage(AdvUser User, RunOption RunOption,  Parameters BaseDetail,int ProgramId)
    {
        // The links bar is built separately from the body and is handed to ShowPage on its own at
        // the end.
        using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.HtmlControlLinks))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Item;
            Item = Page.Items.Add("Back", ComponentType.ButtonSubmit, HtmlButtonType.Button);
            // The back target depends on ObjectParent. A non-empty ObjectParent stays on BaseUrl;
            // a missing or empty one goes to the studio root.
            if (!BaseDetail.IsNullOrEmpty("ObjectParent"))
                Item.Action = User.CreateUrl(RunOption, BaseUrl);
            else
                Item.Action = User.CreateUrl(RunOption, "/admin/studio/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));
            // This second item is also named "Back" but carries the insert title and icon. Here
            // ObjectParent is tested only for null, so an empty ObjectParent still produces
            // "/enter/?ObjectParent=".
            Item = Page.Items.Add("Back", ComponentType.ButtonSubmit, HtmlButtonType.Button);
            // The insert link passes ObjectParent on to the enter action, which EnterObject reads
            // as the new object's parent. Without it, the fixed /admin/object/enter/ path is used.
            if (BaseDetail["ObjectParent"]!=null)
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/enter/?ObjectParent=" +  BaseDetail["ObjectParent"].ToString());
            else
                Item.Action = User.CreateUrl(RunOption, "/admin/object/enter/");
            Item.Title = new AdvObjectPart(User.Language.GetString("insert"));
            Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/insert.png"));
            Item = Page.Items.Add("Search",  ComponentType.ButtonSubmit, HtmlButtonType.Button);
            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Research/");
            Item.Title = new AdvObjectPart(User.Language.GetString("Research"));
            Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/search.png"));

            using (AdvObjectItem Body = new AdvObjectItem("Page", ComponentType.HtmlDivision))
            {
                Body.Items = new AdvObjectItems();
                AdvObjectItem Form=Body.Items.Add("Form", ComponentType.HtmlForm);
                Form.Items = new AdvObjectItems();
                Form.Action = User.CreateUrl(RunOption,BaseUrl);
                Form.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Filter);
                Form.Class.Append(PlatformClass.Form);
                
                AdvObjectItem Code=Form.Items.Add("Header", ComponentType.HtmlFieldGroup);
                Code.Items = new AdvObjectItems();
                Item=Code.Items.Add("ObjectText", ComponentType.HtmlInputText);
                Item.Title=new AdvObjectPart(User.Language.GetString("Text"));
                // The text box is filled from the Text parameter, not from ObjectText, and only
                // when Text is non-empty.
                if (!BaseDetail.IsNullOrEmpty("Text"))
                    Item.Value = new ActionResult(BaseDetail["Text"].ToString());                    
                Item.AddAttribute(ItemAttribute.TitleWidth,3);
                Item.ItemDataIndex = 0;
                Item.ItemTabIndex = 0;

                Item=Code.Items.Add("ObjectCategory", ComponentType.MenuPortrait);
                Item.Title=new AdvObjectPart(User.Language.GetString("Group"));                
                // The category and tag menus are limited to the current program, while the type
                // menu passes an empty filter to GetObjectTypes. Each of the three menus shows an
                // empty entry with an empty value and text, so a filter can be left unset.
                Item.Data = ObjectHandler.GetObjectCategories(User, RunOption,ProgramId.ToString());
                Item.AddAttribute(ItemAttribute.ValueField, "ObjectCategoryId");
                Item.AddAttribute(ItemAttribute.DisplayField, "CategoryTitle");
                Item.AddAttribute(ItemAttribute.ShowEmpty, true);
                Item.AddAttribute(ItemAttribute.EmptyValue, "");
                Item.AddAttribute(ItemAttribute.EmptyText, "");
                Item.AddAttribute(ItemAttribute.TitleWidth,2);
                Item.ItemTabIndex = 1;                
                Item=Code.Items.Add("ObjectTag", ComponentType.MenuPortrait);
                Item.Title=new AdvObjectPart(User.Language.GetString("Tag"));                
                Item.Data = ObjectHandler.GetObjectTags(User, RunOption,ProgramId.ToString());
                Item.AddAttribute(ItemAttribute.ValueField, "ObjectTagId");
                Item.AddAttribute(ItemAttribute.DisplayField, "TagTitle");
                Item.AddAttribute(ItemAttribute.ShowEmpty, true);
                Item.AddAttribute(ItemAttribute.EmptyValue, "");
                Item.AddAttribute(ItemAttribute.EmptyText, "");
                Item.AddAttribute(ItemAttribute.TitleWidth,2);
                Item.ItemTabIndex = 2;

                Item=Code.Items.Add("ObjectType", ComponentType.MenuPortrait);
                Item.Title=new AdvObjectPart(User.Language.GetString("Type"));                
                Item.Data = ObjectTypeHandler.GetObjectTypes(User,RunOption,string.Empty);                
                Item.AddAttribute(ItemAttribute.DisplayField, "ObjectTypeName");
                Item.AddAttribute(ItemAttribute.ValueField, "ObjectTypeId");
                Item.AddAttribute(ItemAttribute.ShowEmpty, true);
                Item.AddAttribute(ItemAttribute.EmptyValue, "");
                Item.AddAttribute(ItemAttribute.EmptyText, "");
                Item.AddAttribute(ItemAttribute.TitleWidth,2);
                Item.ItemTabIndex = 3;

                Item=Code.Items.Add("Search", ComponentType.ButtonSubmit,HtmlButtonType.Submit);
                Item.Title=new AdvObjectPart(User.Title(Titles.Search));
                Item.Action = new ActionResult("/search/");
                Item.Class.Append(PlatformClass.NoEdge);                
                Item.Class.Append("sp-btn-search");
                Item.AddAttribute(ItemAttribute.TitleWidth,2);
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Filter);
                Item.AddAttribute(ItemAttribute.UltraTargetId, "divSearchObject");
                Item.ItemDataIndex = 4;
                Item.ItemTabIndex = 4;
                AdvObjectItem Result = Body.Items.Add("Body", ComponentType.HtmlDivision);                
                Result.Value=ShowSearch(User,RunOption, BaseDetail,ProgramId);
                // The page is registered under DefaultAdminUrl plus "object/" with the localized
                // ManageObject title. Only Body is compiled here; the links bar goes to ShowPage
                // as a separate argument, together with the studio setting path.
                return UltraPage.ShowPage(User,RunOption, Application.DefaultAdminUrl + "object/", User.Language.GetString("ManageObject"), ElementCompiler.Compile(User,RunOption, Body, RunOption.DrawOption, BaseDetail.GetList()), "Object", "/admin/studio/setting/", "",Page,BaseDetail);
            }
        }
    }
    /// <summary>
    /// Returns a tab control with the id "divSearchObject" that holds a list tab and a tree tab.
    /// Only the list tab is rendered now, from ObjectSearch.SearchObjects. Both tabs load by Ajax
    /// from "/list/" and "/tree/" with the ProgramId attached, and Draw routes those actions to
    /// SearchObjects and ShowTreeObjects.
    /// </summary>
    private static ActionResult ShowSearch(AdvUser User, RunOption RunOption,Parameters BaseDetail,int ProgramId)
    {
        // This id must match the UltraTargetId of DefaultPage's search button, because the filter
        // results are directed into it.
        using (AdvObjectItem Body = new AdvObjectItem("divSearchObject",ComponentType.HtmlTabControl))
        {
            Body.Items = new AdvObjectItems();
            AdvObjectItem Body_Item = Body.Items.Add("ListTab", ComponentType.HtmlTab);
            Body_Item.Title = new AdvObjectPart(User.Title(Titles.ListSearch));
            Body_Item.Action = new ActionResult("/list/?ProgramId=" + ProgramId.ToString());
            Body_Item.Value = ObjectSearch.SearchObjects(User,RunOption, BaseDetail,ProgramId);
            Body_Item.AddAttribute(ItemAttribute.HtmlTabType, HtmlTabType.Ajax.ToString());
            Body_Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
            Body_Item = Body.Items.Add("TreeTab", ComponentType.HtmlTab);
            Body_Item.Title = new AdvObjectPart(User.Title(Titles.TreeSearch));
            Body_Item.Action = new ActionResult("/tree/?ProgramId=" + ProgramId.ToString());
            Body_Item.AddAttribute(ItemAttribute.HtmlTabType, HtmlTabType.Ajax.ToString());
            Body_Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
            return ElementCompiler.Compile(User, RunOption, Body, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Turns ObjectText into a SQL condition prefix that ends in "and", or returns an empty string
    /// when ObjectText is missing or empty. Spaces count like plus signs. Each term has its single
    /// quotes doubled and is wrapped as N'%term%', and each term must match at least one of
    /// ObjectName, ObjectTitle, ObjectUrl or ObjectCode. "and" goes between the term groups once
    /// Result holds text. Two spaces in a row yield an empty term, whose pattern is N'%%'.
    /// </summary>
    private static String TotalObject(JsonList BaseDetail)
    {
        if (!BaseDetail.IsNullOrEmpty("ObjectText"))
        {
            ActionResult Result = new ActionResult(ResultType.Success); ;
            string[] searchs = BaseDetail["ObjectText"].ToString().Replace(" ", "+").Split('+');
            for (int i = 0; i < searchs.Length; i++)
            {
                String Text = "N'%" + searchs[i].Replace("'", "''") + "%'";
                if (Result.Length != 0)
                    Result.Append("and");
                Result.Append("((ObjectName like " + Text + ")or(ObjectTitle like " + Text + ")or(ObjectUrl like " + Text + ")or(ObjectCode like " + Text + "))");
            }
            // The trailing "and" requires the caller to append one more condition; SelectObject
            // appends "(Deleted=0)".
            return "(" + Result.ToString() + ")and";
        }
        else
            return string.Empty;
    }
    /// <summary>
    /// Builds a folder tree of the program's categories, attaching each category's objects as a
    /// detail table. A row whose ObjectCategoryId is missing or not an integer gets no detail and
    /// appears without children. Nodes use ObjectId as their value, "[ObjectName]-[ObjectTitle]" as
    /// their label and ParentId for nesting. Each node links to the edit action with its ObjectId
    /// in the URL.
    /// </summary>
    public static  ActionResult ShowTreeObjects(AdvUser User, RunOption RunOption , Parameters BaseDetail,int ProgramId)
    {
        // The categories come from ObjectCategoryHandler.Loads for this program, converted to
        // AdvData so that each row can take a Detail.
        using (AdvData categories=ObjectCategoryHandler.Loads(User,RunOption,ProgramId).ToData(User,RunOption))
        {
            foreach (AdvDataRow rc in categories)
            {
            	int ObjectCategoryId;
              if(rc["ObjectCategoryId"]!=null &&  int.TryParse(rc["ObjectCategoryId"].ToString(),out ObjectCategoryId))
              {
                            using (AdvData objects = ObjectHandler.Loads(User, RunOption, ProgramId, ObjectCategoryId))
                            {
                                rc.Detail = new AdvDataTable(0, objects.Table);
                            }
                        }
            }
            using (AdvObjectItem Tree = new AdvObjectItem("Tree", ComponentType.HtmlTree, HtmlTreeType.Folder))
            {
                Tree.Data = categories;
                Tree.AddAttribute(ItemAttribute.ValueField, "ObjectId");
                Tree.AddAttribute(ItemAttribute.DisplayField, "[ObjectName]-[ObjectTitle]");
                Tree.AddAttribute(ItemAttribute.ParentField, "ParentId");
                Tree.AddAttribute(ItemAttribute.Action, User.GetUrl(RunOption, BaseUrl, "/edit/?ObjectId=[ObjectId]"));
                Tree.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Optional);
                return ElementCompiler.Compile(User, RunOption, Tree, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// Lists every non-deleted object whose ObjectType is above zero, ordered by ObjectOrder, in a
    /// grid on the "ShowObjects" page. The links bar passed to ShowPage has no items.
    /// </summary>
    private static ActionResult ShowObjects(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
        {
            // The query is fixed and does not depend on the program or on any request parameter.
            using (AdvData Data=Application.Query.ExecSQL(User,RunOption,SqlOption, "Select ObjectId,ObjectName,ObjectTitle from Objects where (ObjectType>0)and(Deleted=0) order by ObjectOrder"))
            {
                string[] Links = new string[Data.Count];
                for (int i = 0; i < Data.Count; i++)
                    if (Data.Read())
                    {
                        Links[i] = "<a onclick=\"javascript:ShowPage(ShowObject&ObjectId=[ObjectId]','divMain');return false;\" href=\"/platform/[ObjectName]\"><img src=\"/themes/base/object/ShowObject.png\" width='64' height='64' /><br />[ObjectTitle]</a>";
                        Links[i] = Links[i].Replace("[ObjectId]", Data["ObjectId"].ToString());
                        Links[i] = Links[i].Replace("[ObjectTitle]", Data["ObjectTitle"].ToString());
                        Links[i] = Links[i].Replace("[ObjectName]", Data["ObjectName"].ToString());
                    }
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.HtmlControlGrid))
                {
                    Grid.Data = Data;
                    Grid.AddAttribute(ItemAttribute.TitleWidth, 5);
                    using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.HtmlControlLinks))
                    {
                        return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl, "/showobject/"), "ShowObjects", ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "ShowObjects", "", "", Page, BaseDetail);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shows the object form for a new object. Only administrators may use it; anyone else gets a
    /// logged warning with the need-administrator message. A JSON record of defaults is turned into
    /// an AdvObject by ObjectHandler.Load and rendered by FormClassicObject.Show for the program.
    /// BaseObject also calls this method, with its own Parameters that prefill the name, value and
    /// base flag.
    /// </summary>
    private static ActionResult EnterObject(AdvUser User, RunOption RunOption,Parameters BaseDetail,int ProgramId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Administrator))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, "EnterObject", User.Title(Titles.Object), User.Message(Messages.NeedAdministrator));
        using (JsonList Data = new JsonObject())
        {
            if (BaseDetail["ObjectName"]!=null) Data.Add("ObjectName", BaseDetail["ObjectName"].ToString());
            if (BaseDetail["ObjectUrl"]!=null)Data.Add("ObjectUrl", BaseDetail["ObjectUrl"].ToString());
            if (BaseDetail["ObjectValue"]!=null)Data.Add("ObjectValue", BaseDetail["ObjectValue"].ToString());
            if (BaseDetail["ObjectBase"]!=null)Data.Add("ObjectBase", BaseDetail["ObjectBase"].ToString());
            // The parent defaults to "0" when no ObjectParent is given. Insert links from
            // DefaultPage pass ObjectParent through.
            string ObjectParent = BaseDetail["ObjectParent"]==null ? "0" : BaseDetail["ObjectParent"].ToString();
            Data.Add("ObjectParent", ObjectParent);
            Data.Add("ObjectType", "");
            Data.Add("ObjectCategory", "");
            // Of the flags, only ObjectNormal starts true. The theme starts as "2", and the cache,
            // help and boarding types start as "0".
            Data.Add("ObjectNormal", true);
            Data.Add("ObjectSystem", false);
            Data.Add("ObjectBase", false);
            Data.Add("ObjectDevelop", false);
            Data.Add("ObjectAdmin", false);
            Data.Add("ObjectHidden",  "false");
            Data.Add("ObjectTools", false);
            Data.Add("ObjectObject", false);
            Data.Add("ObjectNotification", false);
            Data.Add("ObjectSearch", false);
            Data.Add("ObjectSiteMap", false);
            Data.Add("ObjectSpecial", "");
            Data.Add("ObjectThemes", "2");
            Data.Add("ShowPage", false);
            Data.Add("ObjectContent", "");
            Data.Add("ObjectCache", "0");



            Data.Add("ObjectHelpType", "0");
            Data.Add("ObjectHelp", "");
            Data.Add("ObjectBoardingType", "0");
            Data.Add("ObjectBoarding", "");            


            Data.Add("[ProgramId]", ProgramId, FieldType.Integer);
            RunOption.Page.Header.SetTitle("Enter Object");
            using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.HtmlControlLinks))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem Item;
                Item = Page.Items.Add("Back", ComponentType.ButtonSubmit, HtmlButtonType.Button);
                Item.Action = User.CreateUrl(RunOption,BaseUrl);            
                Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));
                ActionMessage ActionMessage;
                // Load also reports an ActionMessage, which is not checked before the form is
                // shown.
                using (AdvObject Object = ObjectHandler.Load(User, RunOption, Data, out ActionMessage))
                {
                    using (ActionResult Result = FormClassicObject.Show(User, RunOption, Object,ProgramId))
                    {
                        return UltraPage.ShowPage(User, RunOption, "EnterObject", "", Result, "EnterObject", "", "", Page,BaseDetail);
                    }
                }
            }
        }

    }
    /// <summary>
    /// Loads the first non-deleted ObjectsInfo row for ObjectId and shows it in the same form
    /// EnterObject uses. The links bar comes from ObjectBase.ShowPageLinks, and the page carries a
    /// history link for this object. An id with no row returns the object-not-found note.
    /// </summary>
    private static ActionResult EditObject(AdvUser User, RunOption RunOption,Parameters BaseDetail,int ProgramId,int ObjectId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
        {
        using (JsonList Values = Application.Query.ExecSQL(User,RunOption,SqlOption, "Select top 1 * from ObjectsInfo Where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)").ToDetailByRead())
        {
            if (Values!=null && Values.Count > 0)
            {
                // The lock check runs only after the row is found. A missing object therefore gets
                // the not-found note, and a locked one gets a plain "Lock Object" text instead of
                // the form.
                if (ObjectHandler.CheckLock(User,RunOption,ObjectId))
                            return new ActionResult("Can not change : Lock Object");
                
          string Value = Values["ObjectValue"].ToString();
                if (!BaseDetail.IsNullOrEmpty("ObjectValue"))
                    Value = BaseDetail["ObjectValue"].ToString();
                Value = Value.Replace("&", "&amp;").Replace("</textarea>", "&lt;/textarea&gt;");
                if(Values["ObjectName"]!=null)
                RunOption.Page.Header.SetTitle("Edit " + Values["ObjectName"].ToString());
                else
                RunOption.Page.Header.SetTitle("Enter Object");
                // ShowPageLinks is told the current tab is "edit", so that tab is marked in the
                // object's link bar.
                using (AdvObjectItem Page = ObjectBase.ShowPageLinks(User, RunOption, "edit", ProgramId, ObjectId, 0))
                {
                    ActionMessage ActionMessage;
                    using (AdvObject Object = ObjectHandler.Load(User,RunOption, Values, out ActionMessage))
                        return UltraPage.ShowPage(User, RunOption, "/admin/Object/Enter/", "", FormClassicObject.Show(User, RunOption, Object,ProgramId), "EnterObject", "/admin/object/history/?ObjectId=" + ObjectId.ToString(), "", Page,BaseDetail);
                }
            }
            return UltraPage.ShowNote(User, RunOption, ResultType.Note, Titles.Note,Messages.ObjectCanNotFound,new System.Enum[]{Suggestions.ManageObject});
        }
        }
    }
    /// <summary>
    /// Renders the CodeObject.htm template in two short-code passes: first against the request
    /// parameters, then against the object's ObjectsInfo row. ObjectValue and ObjectQuery are
    /// removed from the row before the second pass and inserted afterwards through the
    /// [ObjectValue] and [TableName] markers. Their text is therefore never run through ShortCodes.
    /// Themes are turned off, so only the template markup is returned.
    /// </summary>
    private static ActionResult CodeObject(AdvUser User, RunOption RunOption,Parameters BaseDetail,int ProgramId,int ObjectId)
    {
        ActionResult Result;
        ActionMessage ActionMessage;
        Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Object/CodeObject.htm",ActionCache.File, out ActionMessage);
        Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail.GetList(),0,false);
        using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
        {
        using (JsonList Objects = Application.Query.ExecSQL(User,RunOption,SqlOption, "Select top 1 * from ObjectsInfo where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)").ToDetailByRead())
        {
            // Escaping & and closing textarea tags lets the stored value sit inside a textarea
            // without ending it early.
            String ObjectValue = Objects["ObjectValue"].ToString().Replace("&", "&amp;").Replace("</textarea>", "&lt;/textarea&gt;");
            Objects.Remove("ObjectValue");
            string TableName = Objects["ObjectQuery"].ToString();
            Objects.Remove("ObjectQuery");
            Result = ShortCodes.Compile(User, RunOption, Result, null, Objects,0,false);
            Result.Replace("[ObjectValue]", ObjectValue);
            Result.Replace("[TableName]", TableName);
        }
        }
        RunOption.Page.ShowThemes = false;
        return Result;

    }
    /// <summary>
    /// Returns only the raw ObjectValue of the non-deleted object as text. The query is built with
    /// AdvSql from two conditions: ObjectId equals the id, and Deleted is false.
    /// </summary>
    private static ActionResult ReloadValue(AdvUser User,RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.ReadOnly, "ObjectsInfo"))
        {
            Sql.Output = "ObjectValue";
            Sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            return new  ActionResult(Application.Query.ExecSQLScaler(User,RunOption, Sql.SqlOption, Sql.Create(), "ObjectValue").Result.ToString());
        }
    }
    /// <summary>
    /// Builds option tags for every .htm file under BaseDir. Subdirectories are handled first by
    /// recursion, so for "/a" with a subfolder "b" the options of "/a/b" come before those of "/a".
    /// Each option's value and its text are both the path BaseDir/FileName.
    /// </summary>
    private static ActionResult ShowFileList(AdvUser User, RunOption RunOption, string BaseDir)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        using (AdvDirectories Directories = Application.Files.Directories(User, RunOption,BaseDir, "", 1))
        {
            if (Directories != null && Directories.Count > 0)
            {
                foreach (AdvDirectory Directory in Directories)
                    Result.Append(ShowFileList(User, RunOption, BaseDir + "/" + Directory.Name));
            }
        }
        using (AdvFiles Files = Application.Files.Files(User, RunOption,BaseDir, "*.htm", System.IO.SearchOption.TopDirectoryOnly))
        {
            if (Files != null && Files.Count > 0)
            {
                foreach (AdvFile File in Files)
                    Result.Append("<option value=\"" + BaseDir + "/" + File.FileName + "\">" + BaseDir + "/" + File.FileName + "</option>");
            }
        }
        return Result;
    }
    /// <summary>
    /// Deletes an object in two steps; only developers may use it. Without Confirm, it returns a
    /// small form whose Delete button sends "/Delete/?Confirm=True&amp;ObjectId=…" by Ajax and
    /// shows the answer in the "Message" division. With a Confirm value that Code.CheckBoolean
    /// accepts, the object is deleted. Any other Confirm value returns the not-confirmed message.
    /// </summary>
    private static ActionResult DeleteObject(AdvUser User, RunOption RunOption,Parameters BaseDetail,int ProgramId,int ObjectId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Developer))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, "DeleteObject",  User.Title(Titles.Object), User.Message(Messages.NeedDeveloper));
        if (BaseDetail["Confirm"] != null)
        {
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                // The object is opened in full so that both DeleteObject and Remove get the same
                // AdvObject.
                using (AdvObject Object = ObjectHandler.Open(User,RunOption, ObjectId, false, false))
                {
                    SqlResult SqlResult = ObjectHandler.DeleteObject(User, RunOption, Object);
                    if (SqlResult.ResultType == ResultType.Success)
                    {
                        // Remove is called only after DeleteObject reports success. The reply then
                        // combines an alert notice with a redirect to BaseUrl.
                        ObjectHandler.Remove(User, RunOption, Object);
                        return JavaScript.ShowNotice(LogType.Alert, User.Title(Titles.Object), User.Message(Messages.DeleteCompleted), "").Append(JavaScript.ShowPage(BaseUrl, ""));
                    }
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Save), User.Message(Messages.CanNotDeleteObject), "");
                }
            }
            else
                return new ActionResult(User.Message(Messages.NotConfirm));
        }
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.HtmlDivision))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Form = Page.Items.Add("From", ComponentType.HtmlForm);
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(BaseUrl);
            AdvObjectItem Control_Item;
            Control_Item = Form.Items.Add("Confirm", ComponentType.HtmlInputHidden);
            Control_Item.Value = new ActionResult("True");
            Control_Item = Form.Items.Add("Delete", ComponentType.ButtonSubmit, HtmlButtonType.Submit);
            Control_Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Control_Item.Action = new ActionResult("/Delete/?Confirm=True&ObjectId=" + ObjectId.ToString());
            Control_Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
            Control_Item.AddAttribute(ItemAttribute.UltraTargetId, "Message");
            Control_Item = Form.Items.Add("Message", ComponentType.HtmlDivision);
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
        }
    }
    /// <summary>
    /// Saves an object posted from the object form; only owners may use it. For an existing object
    /// (non-empty ObjectId), CheckAbility must pass and ProgramId must be posted as an integer,
    /// which then replaces the routed program. A SpecialSave post on an existing object either
    /// activates it or moves its order by one and never reaches the full save. Otherwise the whole
    /// posted list is loaded into an AdvObject and saved. The reply combines a message, a script
    /// call (ErrorSave or FinishSave) and notices or redirects chosen by ObjectBase, ReturnURL and
    /// Back.
    /// </summary>
    private static ActionResult SaveObject(AdvUser User,RunOption RunOption, Parameters BaseDetail ,StudioType StudioType,int ProgramId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Owner))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, "EditObject", User.Title(Titles.Object), User.Message(Messages.NeedOwner));
        int ObjectId=0;
        if (!BaseDetail.IsNullOrEmpty("ObjectId"))
        {
            ActionResult ActionResult;
            if (!ObjectHandler.CheckAbility(User,RunOption,BaseDetail, out ObjectId, out ActionResult))
                return ActionResult;
            // An existing object is saved only with an explicit ProgramId. A missing or
            // non-numeric one returns the not-access message before anything is written.
            if (BaseDetail.IsNullOrEmpty("ProgramId") || !int.TryParse( BaseDetail["ProgramId"].ToString(), out ProgramId))
                return new ActionResult(User.Message(Messages.NotAccess));
        }
        
        // With ObjectId 0, SpecialSave is ignored and the full save runs. On an existing object, a
        // SpecialSave post with neither Active nor Order returns a fatal no-access notice.
        if (ObjectId!=0 && BaseDetail["SpecialSave"] != null)
        {
            if (BaseDetail["Active"] != null)
            {
                using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
                {
                    Application.Query.ExecSQL(User,RunOption,SqlOption, "update Objects Set ObjectActive=1 where (ObjectId=" + ObjectId.ToString() + ")and(ProgramId=" + ProgramId.ToString() + ")and(deleted=0)");
                }
                return JavaScript.ShowPage(BaseUrl, "");
            }
            else if (BaseDetail["Order"] != null)
            {
                int CurrentOrder = 0;
                using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
                {
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption , SqlOption, "Select ObjectOrder from Objects where (ObjectId=" + ObjectId.ToString() + ")and(ProgramId=" + ProgramId.ToString() + ")and(deleted=0)"))
                {
                    if (Data.Read())
                        if (!int.TryParse(Data["ObjectOrder"].ToString(), out CurrentOrder))
                            CurrentOrder = 0;
                }
                }
                // "down" adds one to the stored ObjectOrder and "up" subtracts one, compared
                // case-insensitively. Any other value keeps the same order. A stored 5 becomes 6
                // or 4; a missing or non-numeric stored order counts as 0.
                if (BaseDetail["Order"].ToString().ToLower() == "down")
                    CurrentOrder += 1;
                else if (BaseDetail["Order"].ToString().ToLower() == "up")
                    CurrentOrder -= 1;
                using (SqlOption SqlOption_2 = new SqlOption(SqlSource.ReadOnly))
                {
                    // The update record holds only the key and the new order, so ProUpdate changes
                    // no other column.
                    using (JsonList Data = new JsonArray())
                    {
                        Data.Add("ObjectId", ObjectId, FieldType.Key);
                        Data.Add("ObjectOrder", CurrentOrder, FieldType.Integer);
                        SqlResult SqlResult = Application.Query.ProUpdate(User, RunOption, SqlOption_2, "Objects", Data, "ObjectId");
                        
                        if (SqlResult.ResultType  == ResultType.Success)
                        {
                            // A Back value that CheckBoolean rejects returns only the saved
                            // message. Without Back, or with a true-like Back, BaseUrl is
                            // reloaded.
                            if (BaseDetail["Back"] != null && !Code.CheckBoolean(BaseDetail["Back"].ToString()))
                                return new ActionResult(User.Message(Messages.SaveCompleted));
                            return JavaScript.ShowPage(BaseUrl, "");
                        }
                        else
                            return JavaScript.ShowNotice(User, LogType.Error, Titles.Save, Messages.CanNotSaveObject);
                    }
                }
            }
            else
                return JavaScript.ShowNotice(LogType.Fatal, User.Title(Titles.Object), User.Message(Messages.NoAccess));
        }
        using (AdvObject Entered = ObjectHandler.Load(User,RunOption, (JsonList)BaseDetail.GetList(), out ActionMessage ActionMessage))
        {
            // An object whose ProgramId came out as Code.UserProgram is moved to the resolved
            // program before saving.
            if (Entered.ProgramId == Code.UserProgram)
                Entered.ProgramId = ProgramId;
            // The whole posted form, with ProgramId possibly adjusted, is what SaveObject writes.
            SqlResult SqlResult = ObjectHandler.SaveObject( User, RunOption, Entered, true);
            if (SqlResult.ResultType  != ResultType.Success)
                return new ActionResult(SqlResult.Note + (JavaScript.ShowScript("ErrorSave();"))+(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Save), SqlResult.Note)));
            // A positive ResultId means an object was saved. Zero or a negative value ends in the
            // can-not-save reply, with ErrorSave called.
            if (SqlResult.ResultId>0)
            {
                ActionResult Result;
                
                // Non-base objects inside a program get RenewNotice, keyed on the saved object's
                // id. Base objects, and programs 0 or below, get a plain completion alert.
                if (ProgramId>0 && (BaseDetail["ObjectBase"]==null || BaseDetail["ObjectBase"].ToString().ToLower()=="false"))
                    Result = BaseStudio.RenewNotice(User,RunOption,Entered.ObjectId, User.Message(Messages.SaveCompleted));
                else
                    Result = JavaScript.ShowNotice(LogType.Alert, User.Title(Titles.Object), User.Message(Messages.SaveCompleted));
                
                // A new object (its form's hidden ObjectId is -1) opens its edit page where its save does not go back.
                if(ObjectId<=0)
                {
                    // ReturnURL wins over Back. With neither, a new object gets no redirect here,
                    // and the /admin/object/ redirect below applies.
                    if(!BaseDetail.IsNullOrEmpty("ReturnURL"))
                    Result.Append(JavaScript.ShowPage(BaseDetail["ReturnURL"].ToString(), ""));
                else if (BaseDetail["Back"] != null && BaseDetail["Back"].ToString().ToLower() == "false")
                    Result.Append(JavaScript.ShowPage($"/admin/object/edit/?ObjectId={Entered.ObjectId.ToString()}&ProgramId={Entered.ProgramId.ToString()}", ""));
                }
                    
                // A Back of "false" in any case keeps the user on the form and calls FinishSave.
                // Any other value, or no Back, sends the browser to /admin/object/ ahead of the
                // notices in Result.
                if (BaseDetail["Back"] != null && BaseDetail["Back"].ToString().ToLower() == "false")
                    return new ActionResult(User.Message(Messages.SaveCompleted) + (JavaScript.ShowScript("FinishSave();"))+Result);
                else
                    return new ActionResult(User.Message(Messages.SaveCompleted) + (JavaScript.ShowPage("/admin/object/", ""))+Result);
            }
            else
            return new ActionResult(User.Message(Messages.CanNotSaveObject) + (JavaScript.ShowScript("ErrorSave();"))+(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Save), User.Message(Messages.CanNotSaveObject))));
        }
    }
    /// <summary>
    /// Shows two portlets for the object. The first has lowcode and NoCode links that carry the
    /// program and object ids. The second is a content list bound to ObjectBase.ObjectParts for the
    /// Classic studio. Its one template link uses the bracketed markers [Name], [Action], [Title]
    /// and [Image], with the Ultra attributes wrapped in clean(...). In Mix mode the body is framed
    /// by a page with a back link; otherwise only the compiled body is returned.
    /// </summary>
    private static ActionResult AdvanceObject(AdvUser User, RunOption RunOption,Parameters BaseDetail,int ProgramId,int ObjectId)
    {
        // The name is read once and used in both portlet titles.
        string ObjectName = ObjectHandler.GetName(User,RunOption,ObjectId);
        using (AdvObjectItem Body = new AdvObjectItem("Page", ComponentType.HtmlDivision))
        {
            Body.Items = new AdvObjectItems();            
            AdvObjectItem Part_Item = Body.Items.Add("Portlet", ComponentType.HtmlPortlet);
            Part_Item.Items = new AdvObjectItems();
            Part_Item.Title = new AdvObjectPart(User.Language.GetString("Modern") + " " + ObjectName);
            AdvObjectItem Part_1 = Part_Item.Items.Add("Division", ComponentType.HtmlDivision);
            Part_1.Items = new AdvObjectItems();
            AdvObjectItem Item;
            Item = Part_1.Items.Add("lowcode", SystemElementType.HtmlLink);
            Item.Action = new ActionResult("/admin/studio/lowcode/object/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString());
            Item.Title = new AdvObjectPart("lowcode");
            // Both links open as optional dialogs flagged to close.
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Optional);
            Item.AddAttribute(ItemAttribute.Ultra_Close, "true");
            Item = Part_1.Items.Add("NoCode", SystemElementType.HtmlLink);
            Item.Action = new ActionResult("/admin/studio/NoCode/object/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString());
            Item.Title = new AdvObjectPart("NoCode");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Optional);
            Item.AddAttribute(ItemAttribute.Ultra_Close, "true");


            AdvObjectItem Part_Item_2 = Body.Items.Add("Portlet", ComponentType.HtmlPortlet);
            Part_Item_2.Items = new AdvObjectItems();
            Part_Item_2.Title = new AdvObjectPart(User.Language.GetString("Advance") + " " + ObjectName);

            AdvObjectItem Part_2 = Part_Item_2.Items.Add("Division", ComponentType.HtmlContentList);
                        if(User.Language.IsRightToLeft)
            Part_2.Class.Append("sp-rtl");
                        
            Part_2.Data = ObjectBase.ObjectParts(User, RunOption, ProgramId, ObjectId, StudioType.Classic);
            Part_2.Items = new AdvObjectItems();
            AdvObjectItem Part_Item_1 = Part_2.Items.Add("[Name]", SystemElementType.HtmlLink);
            Part_Item_1.Action = new ActionResult("[Action]");
            Part_Item_1.Title = new AdvObjectPart("[Title]");
            Part_Item_1.Image = User.CreateIcon(RunOption, "/object/[Image]");
            Part_Item_1.AddAttribute(ItemAttribute.Ultra_Type, "[clean([Ultra_Type])]");
            Part_Item_1.AddAttribute(ItemAttribute.Ultra_Width, "[clean([Ultra_Width])]");
            Part_Item_1.AddAttribute(ItemAttribute.Ultra_Height, "[clean([Ultra_Height])]");
            Part_Item_1.AddAttribute(ItemAttribute.Ultra_Close, "[clean([Ultra_Close])]");
            if (RunOption.ActType ==ActType.Mix)
            {
                using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.HtmlControlLinks))
                {
                    Page.Items = new AdvObjectItems();
                    Item = Page.Items.Add("Back", ComponentType.ButtonSubmit, HtmlButtonType.Button);
                    Item.Action = User.CreateUrl(RunOption,BaseUrl);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));
                    return UltraPage.ShowPage(User,RunOption, "AdvanceObject", "", ElementCompiler.Compile(User,RunOption, Body, RunOption.DrawOption, BaseDetail.GetList()), "AdvanceObject", "", "", Page,BaseDetail);
                }
            }
                        else
            return ElementCompiler.Compile(User,RunOption, Body, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Copies an object in two steps. Without CopyName, it shows a modal form with the current name
    /// and title as labels and a CopyName box prefilled with the current name; the form posts by
    /// Ajax to the copy action and answers into divMessage. With CopyName, the object is copied and
    /// imported, and on success the browser is sent to the new object's edit page and the dialog
    /// closes. An id that LoadObject cannot read ends in the can-not-save message.
    /// </summary>
    private static ActionResult CopyObject(AdvUser User, RunOption RunOption,Parameters BaseDetail,int ProgramId,int ObjectId)
    {
        using (AdvData Name = ObjectHandler.LoadObject(User,RunOption,ObjectId))
        {
            if (Name.Read())
            {
                if (BaseDetail["CopyName"]==null)
                {
                    using (AdvObjectItem Body = new AdvObjectItem("Page", ComponentType.HtmlDivision, HtmlDivisionType.Modal))
                    {
                        Body.Items = new AdvObjectItems();
                        AdvObjectItem Form=Body.Items.Add("Form", ComponentType.HtmlForm);
                        Form.Items = new AdvObjectItems();
                        Form.Action = new ActionResult(User.GetUrl(RunOption,BaseUrl,"/copy/"));
                        Form.Class.Append(PlatformClass.Form);
                        
                        AdvObjectItem Item;
                        Item = Form.Items.Add("ObjectId", ComponentType.HtmlInputHidden);
                        Item.Value = new ActionResult(ObjectId.ToString());

                        Item = Form.Items.Add("ObjectName", ComponentType.HtmlLabel);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                        Item.Value = new ActionResult(Name["ObjectName"].ToString());
						Item = Form.Items.Add("ObjectTitle", ComponentType.HtmlLabel);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Title));
                        Item.Value = new ActionResult(Name["ObjectTitle"].ToString());
                        Item = Form.Items.Add("CopyName", ComponentType.HtmlInputText);
                        Item.Title = new AdvObjectPart(User.Title(Titles.New));
                        Item.Value = new ActionResult(Name["ObjectName"].ToString());
                        Item.Class.Append("sp-html");
                        Item = Form.Items.Add("Copy", ComponentType.ButtonSubmit, HtmlButtonType.Submit);
                        Item.Action = new ActionResult("/");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Copy));
                        Item.Class.Append(PlatformClass.NoEdge);
                        Item.Class.Append("sp-btn-save");
                        Item.AddAttribute(ItemAttribute.UltraTargetId, "divMessage");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
                        Item = Form.Items.Add("divMessage", ComponentType.HtmlDivision, HtmlDivisionType.Modal);
                        using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.HtmlControlLinks))
                        {
                            Page.Items = new AdvObjectItems();
                            AdvObjectItem Item_2;
                            Item_2 = Page.Items.Add("Back", ComponentType.ButtonSubmit, HtmlButtonType.Button);
                            Item_2.Action = User.CreateUrl(RunOption,"/admin/object/?ObjectId=" + ObjectId.ToString());
                            Item_2.Title = new AdvObjectPart(User.Language.GetString("Back"));
                            Item_2.Image = User.CreateIcon(RunOption, "/object/back.png");
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, Titles.CopyObject, ElementCompiler.Compile(User, RunOption, Body, RunOption.DrawOption, BaseDetail.GetList()), "ManageObject", "", "", Page,BaseDetail);
                        }
                    }
                }
                else
                {
                    // The opened object is turned into the copy: its id is set to 0, it gets the
                    // new name, an empty URL, a fresh code from Code.GetGuid and the routed
                    // program, and ResetCode is applied before import.
                    using (AdvObject Object = ObjectHandler.Open( User,RunOption, ObjectId, false, false))
                    {
                        Object.ObjectId = 0;
                        Object.ObjectName = BaseDetail["CopyName"].ToString();
                        Object.ObjectUrl = "";
                        Object.ObjectCode = Code.GetGuid(0, "");
                        Object.ProgramId = ProgramId;
                        ObjectHandler.ResetCode(Object);
                        using (ImportOption ImportOption = new ImportOption())
                        {
                            ImportOption.Replace = ReplaceType.Non;
                            // The import runs against the program object for ProgramId and uses
                            // ReplaceType.Non. A failing result returns its note together with a
                            // conflict-info warning.
                            SqlResult SqlResult = ObjectHandler.ImportObject(User, RunOption,User.Program(RunOption,ProgramId), Object, ImportOption);
                            if (SqlResult.ResultType != ResultType.Success)
                                return new ActionResult(SqlResult.Note + (JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.ConflictInfo), SqlResult.Note)));
                            // The redirect uses the new id from ResultId, not the source ObjectId.
                            if (SqlResult.ResultId > 0)
                                return JavaScript.ShowNotice(LogType.Alert, User.Title(Titles.Object), User.Message(Messages.SaveCompleted)).Append(JavaScript.ShowPage("/admin/object/edit/?objectid=" + SqlResult.ResultId.ToString() + "&ProgramId=" + Object.ProgramId.ToString(), "")).Append(JavaScript.CloseDialog("-1"));
                            else
                                return new ActionResult(User.Message(Messages.CanNotSaveObject) + (JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Save), User.Message(Messages.CanNotSaveObject))));
                        }
                    }
                }
            }
        }
        return new ActionResult(User.Message(Messages.CanNotSaveObject));
    }
    /// <summary>
    /// Fills the Quick.htm template used to edit or create an object quickly. The [ReturnURL]
    /// marker gets the HTML-encoded ReturnURL when one is given. The [ObjectCategories] and
    /// [ObjectTags] markers get rendered menus with the posted ids preselected. Themes are turned
    /// off, so only the filled template is returned.
    /// </summary>
    private static ActionResult Quick(AdvUser User,RunOption RunOption, Parameters BaseDetail,int ProgramId,int ObjectId)
    {
        ActionResult Result;
        ActionMessage ActionMessage;
        Result = Application.Files.OpenFile(User,RunOption,Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Object/Quick.htm", ActionCache.File, out ActionMessage);

        if (!BaseDetail.IsNullOrEmpty("ReturnURL"))
            Result.Replace("[ReturnURL]", System.Net.WebUtility.HtmlEncode(BaseDetail["ReturnURL"].ToString()));
        int ObjectCategory = -1;
        if (BaseDetail["ObjectCategory"]!=null)
            int.TryParse(BaseDetail["ObjectCategory"].ToString() ,out ObjectCategory);
        Result.Replace("[ObjectCategories]", _ObjectCategory(User,RunOption, BaseDetail, ObjectCategory,ProgramId).ToString());
        int ObjectTag = -1;
        if (BaseDetail["ObjectTag"]!=null)
            int.TryParse(BaseDetail["ObjectTag"].ToString() ,out ObjectTag);
        Result.Replace("[ObjectTags]", ObjectBase.ObjectTag(User,RunOption, BaseDetail, ObjectTag).ToString());        
        // With an ObjectId parameter, the rest of the template is compiled against the stored
        // Objects row.
        if (BaseDetail["ObjectId"]!=null)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
            {
            using (JsonList Values = Application.Query.ExecSQL(User,RunOption,SqlOption, "select top 1 * from objects where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)").ToDetailByRead())
            {
                Result = ShortCodes.Compile(User,RunOption,Result, null, Values, 0, false);
            }
            }
        }
        else
        {
            // For a new object, ObjectType is first replaced by the value
            // ObjectHandler.GetObjectType derives from the ObjectType and ObjectPlatform
            // parameters. The template is then compiled against the request, and any short codes
            // still left are cleared.
            BaseDetail["ObjectType"].Value=ObjectHandler.GetObjectType(User,RunOption,BaseDetail["ObjectType"].ToString(),BaseDetail["ObjectPlatform"].ToString()).ToString();  
          Result = ShortCodes.ClearCode(ShortCodes.Compile(User,RunOption,Result, null, BaseDetail.GetList(), 0, false),false);
        }
        RunOption.Page.ShowThemes = false;
        return Result;
    }
    /// <summary>
    /// Creates an object record for an existing page action or web service that has none yet.
    /// ObjectName is required. An ObjectPlatform of "webservice" or "webapp", in any case, selects
    /// the service registry; anything else selects the page registry. If no object with that name
    /// exists, a new one is saved and the reply is a renew notice plus a redirect. An existing name
    /// returns an "Object Exist" conflict warning.
    /// </summary>
    private static ActionResult QuickSave(AdvUser User,RunOption RunOption, Parameters BaseDetail,int ProgramId)
    {
        if (BaseDetail["ObjectName"]==null)
            return Application.ShowProlog(User,RunOption, LogType.Error, ResultType.None, "QuickSave", User.Message(Messages.ParameterError), "ObjectName");

        ObjectPlatform ObjectPlatform = ObjectPlatform.HtmlPage;
        if (BaseDetail["ObjectPlatform"] != null)
        {
            if (BaseDetail["ObjectPlatform"].ToString().ToLower() == "webservice")
                ObjectPlatform = ObjectPlatform.WebService;
            else if (BaseDetail["ObjectPlatform"].ToString().ToLower() == "webapp")
                ObjectPlatform = ObjectPlatform.WebApplication;
        }
        
        
        String ModuleName = BaseDetail["ObjectName"].ToString();

        ActionItem ActionItem;
        if (ObjectPlatform == ObjectPlatform.HtmlPage)
        {
            // A name that starts with "/" is treated as a URL and first resolved to its action
            // name; "/shop/cart" becomes the ActName registered for that URL. The action must then
            // also exist by name in the program.
            if (ModuleName.StartsWith("/"))
            {
                ActionItem = Application.Actions.CheckUrl(ProgramId, ModuleName.ToString());
                if (ActionItem != null)
                    ModuleName = ActionItem.ActName;
                else
                    return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.None, "QuickSave", User.Message(Messages.ObjectCanNotFound), ModuleName);
            }
            ActionItem = Application.Actions[ProgramId, ModuleName];
        if (ActionItem == null)
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.None, "QuickSave", "Can not find Base Object", ModuleName);
        }
        else
        {
            if (ModuleName.StartsWith("/"))
            {
                ActionItem = Application.WebServices.CheckUrl(ProgramId, ModuleName.ToString());
                if (ActionItem != null)
                    ModuleName = ActionItem.ActName;
                else
                    return Application.ShowProlog(User ,RunOption, LogType.Error, ResultType.None, "QuickSave", User.Message(Messages.ClassNotFound), ModuleName);
            }
            ActionItem = Application.WebServices[ProgramId, ModuleName];
        if (ActionItem == null)
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.None, "QuickSave", "Can not find Base Service", ModuleName);
        
        }
        // For actions flagged ActionType.Application, the existing-object lookup uses program 0.
        // The new object is saved with Platform.PlatformId as its program in every case.
        if (Array.IndexOf(ActionItem.ActType, ActionType.Application) > -1)
            ProgramId = 0;
        using (AdvData Data = ObjectHandler.GetByName(User,RunOption,ProgramId, ModuleName))
        {
            if (!Data.Read())
            {
                ActionResult Result = new ActionResult(ResultType.Success);
                using (AdvObject Object = new AdvObject())
                {
                    Object.ProgramId = Platform.PlatformId;
                    Object.ObjectParent = 0;
                    Object.ObjectName = ModuleName;
                    Object.ObjectCode = Code.GetGuid(0, "");
                    Object.ObjectTitle = new AdvObjectPart(ModuleName);
                    Object.ObjectPlatform = ObjectPlatform;
                    Object.ObjectType = -1;
                    Object.ObjectCategory = 0;
                    Object.ObjectModel = 0;
                    Object.ObjectThemes = 0;
                    // Page objects are created hidden, and service objects are not.
                    if (ObjectPlatform == ObjectPlatform.HtmlPage)
                        Object.ObjectHidden = true;
                    SqlResult SqlResult = ObjectHandler.SaveObject(User,RunOption, Object, true);
                    if (SqlResult.ResultType != ResultType.Success)
                        return new ActionResult(SqlResult.Note);
                    // Only a negative ResultId counts as failure here and is logged as a fatal
                    // error; zero passes.
                    if (SqlResult.ResultId < 0)
                        return Application.ShowProlog(User,RunOption ,LogType.Error, ResultType.None, User.Title(Titles.FatalError), User.Message(Messages.CanNotSaveObject), SqlResult.Note);
                    Result.Append(BaseStudio.RenewNotice(User,RunOption, Object.ObjectId, User.Message(Messages.SaveCompleted)));
                }
                // The page redirect uses the original ObjectName parameter, so a "/…" URL is
                // opened as given rather than by its resolved action name.
                if (ObjectPlatform == ObjectPlatform.HtmlPage)
                    return Result.Append(JavaScript.ShowPage(BaseDetail["ObjectName"].ToString(), ""));
                else
                    return Result.Append(JavaScript.ShowPage("/admin/webapi/objects/", ""));
            }
            else
                return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.ConflictInfo), "Object Exist", "");
        }
    }
    /// <summary>
    /// Shows a grid of the access rows that ProgramAccessHandler.Loads returns for ObjectId. It has
    /// label columns for UserId and the CanView, CanInsert, CanEdit and CanDelete flags.
    /// </summary>
    private static ActionResult AccessObject(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId,int ObjectId)
    {
        using (AdvObjectItem Value = new AdvObjectItem("Grid", ComponentType.HtmlControlGrid))
        {
            Value.Items = new AdvObjectItems();
            
            Value.Data=ProgramAccessHandler.Loads(User,RunOption,ObjectId);
			AdvObjectItem Item;
			Item = Value.Items.Add("UserId", ComponentType.HtmlLabel);		
			Item.Title = new AdvObjectPart("UserId");
			Item = Value.Items.Add("CanView", ComponentType.HtmlLabel);		
			Item.Title = new AdvObjectPart("CanView");
			Item = Value.Items.Add("CanInsert", ComponentType.HtmlLabel);		
			Item.Title = new AdvObjectPart("CanInsert");			
			Item = Value.Items.Add("CanEdit", ComponentType.HtmlLabel);		
			Item.Title = new AdvObjectPart("CanEdit");			
			Item = Value.Items.Add("CanDelete", ComponentType.HtmlLabel);		
			Item.Title = new AdvObjectPart("CanDelete");						

            return ElementCompiler.Compile(User, RunOption, Value, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Returns only the renew notice for the object, with an empty message.
    /// </summary>
    private static ActionResult RenewObject(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        return BaseStudio.RenewNotice(User,RunOption, ObjectId, "");
    }

    /// <summary>
    /// Opens the enter form, flagged as a base object, for the object named by ObjectName in the
    /// program; EnterObject's administrator check applies. When that object exists, its id is
    /// passed, and its value is filled from Value only if its stored ObjectValue is empty. When it
    /// does not exist, the form is built with the placeholder "(%ObjectValue%)" as its value, and
    /// the rendered result then has that placeholder replaced by Value.
    /// </summary>
    private static ActionResult BaseObject(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        String ModuleName = BaseDetail["ObjectName"].ToString();
        String Base = "";
        ActionResult Value = new ActionResult(ResultType.Success);
        if (string.IsNullOrEmpty(Base))
        {
            ActionMessage ActionMessage;
            Value = Application.Files.OpenFile(User, RunOption, Base, ActionCache.File, out ActionMessage);
            Value.Replace("&", "&amp;").Replace("</textarea>", "&lt;/textarea&gt;");
        }
        // The lookup by name is limited to the routed program.
        using (AdvData ModuleObject = ObjectHandler.GetByName(User,RunOption,ProgramId, ModuleName))
        {
            if (ModuleObject.Read())
            {
                using (Parameters Details = new Parameters())
                {
                    Details.Add("ObjectId", ModuleObject["ObjectId"].ToString());
                    if (ModuleObject["ObjectValue"].ToString() == "")
                        Details.Add("ObjectValue", Value.ToString());
                    Details.Add("ObjectBase", "true");
                    return EnterObject( User, RunOption, Details, ProgramId);
                }
            }
            else
            {
                using (Parameters Details = new Parameters())
                {
                    Details.Add("ObjectName", ModuleName);
                    Details.Add("ObjectValue", "(%ObjectValue%)");
                    Details.Add("ObjectBase", "true");
                    ActionResult Result = EnterObject(User, RunOption, Details, ProgramId);
                    // Because the replacement is made after rendering, the text of Value goes into
                    // the markup without passing through the form builder.
                    Result.Replace("(%ObjectValue%)", Value.ToString());
                    return Result;
                }
            }
        }
    }
    /// <summary>
    /// Without Confirm, shows a form with the object id, a hidden confirm field, a lock button and,
    /// for administrators only, an unlock button. Both buttons post by Ajax to "/lock/" or
    /// "/unlock/" and show the answer in divSaveLock. With Confirm, the action segment read with an
    /// empty base path selects lock or unlock.
    /// </summary>
    private static ActionResult LockObject(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        if (BaseDetail["Confirm"] == null)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.HtmlDivision))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem Form = Page.Items.Add("Form", ComponentType.HtmlForm);
                Form.Class.Append(PlatformClass.Form);
                Form.Items = new AdvObjectItems();
                Form.Action = new ActionResult(BaseUrl);
                AdvObjectItem Item;
                Item = Form.Items.Add("ObjectId", ComponentType.HtmlInputHidden);
                Item.Value = new ActionResult(ObjectId.ToString());
                AdvObjectItem confirm = Form.Items.Add("confirm", ComponentType.HtmlInputHidden);
                AdvObjectItem Lock_Title = Form.Items.Add("Title", ComponentType.HtmlLabel);
                Lock_Title.Value = new ActionResult("<h1>Lock Object</h1>Can Not Change This Object");
                AdvObjectItem Lock = Form.Items.Add("Lock", ComponentType.ButtonSubmit, HtmlButtonType.Submit);
                Lock.Title = new AdvObjectPart(User.Title(Titles.Lock));
                Lock.Action = new ActionResult("/lock/");
                Lock.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
                Lock.AddAttribute(ItemAttribute.UltraTargetId, "divSaveLock");
                if (User.IsAdministrator)
                {
                    AdvObjectItem Unlock = Form.Items.Add("UnLock", ComponentType.ButtonSubmit, HtmlButtonType.Submit);
                    Unlock.Title = new AdvObjectPart(User.Title(Titles.UnLock));
                    Unlock.Action = new ActionResult("/unlock/");
                    Unlock.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Ajax);
                    Unlock.AddAttribute(ItemAttribute.UltraTargetId, "divSaveLock");
                }
                AdvObjectItem Message = Form.Items.Add("divSaveLock", ComponentType.HtmlDivision);
                using (AdvObjectItem Page_Links = new AdvObjectItem("PageLinks", ComponentType.HtmlControlLinks))
                {
                    Page_Links.Items = new AdvObjectItems();
                    AdvObjectItem Item_2;
                    Item_2 = Page_Links.Items.Add("Back", ComponentType.ButtonSubmit, HtmlButtonType.Button);
                    Item_2.Action = User.CreateUrl(RunOption, "/admin/object/");
                    Item_2.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Item_2.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));
                    return UltraPage.ShowPage(User, RunOption, "", "LockObject", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "LockObject", "", Page_Links, BaseDetail);
                }
            }
        }
        using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
        {
        // Unlock is refused for non-administrators even when it is posted directly. Any action
        // other than lock or unlock falls through to the parameter-error message.
        switch (Code.GetActionType(User,RunOption ,BaseDetail.GetList(), ""))
        {
            case "lock":
                SqlResult LockResult = ObjectHandler.Lock(User, RunOption, ObjectId);
                if (LockResult.ResultType  == ResultType.Success)
                    return new ActionResult("Lock Object Complete");
                else
                    return new ActionResult(LockResult.Note);
            case "unlock":
                if (User.IsAdministrator)
                {
                    SqlResult UnLockResult = ObjectHandler.UnLock(User, RunOption, ObjectId);
                    if (UnLockResult.ResultType  == ResultType.Success)
                        return new ActionResult("UnLock Object Complete");
                    else
                        return new ActionResult(UnLockResult.Note);

                }
                else
                    return new ActionResult("Can Not Access Unlock");
        }
        }
        return new ActionResult(User.Message(Messages.ParameterError));
    }
    /// <summary>
    /// Requires a non-empty AdvancedText and otherwise shows a not-entered note. It then shows the
    /// ObjectSearch.SearchDetail results for that text and ObjectId on a research page, with a back
    /// link to the object list.
    /// </summary>
    private static ActionResult AdvanceDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        if (BaseDetail.IsNullOrEmpty("AdvancedText"))
        return UltraPage.ShowNote(User, RunOption, ResultType.Unknown, Titles.Note,Messages.NotEntered,new System.Enum[]{Suggestions.ManageObject});
        using (AdvObjectItem Page = new AdvObjectItem("PageLinks", ComponentType.HtmlControlLinks))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem Item;
            Item = Page.Items.Add("Back", ComponentType.ButtonSubmit, HtmlButtonType.Button);
            Item.Action = User.CreateUrl(RunOption, "/admin/object/");
            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
            Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));
            return UltraPage.ShowPage(User, RunOption, "/admin/object/research/", "Research", ObjectSearch.SearchDetail(User, RunOption, BaseDetail, ObjectId, BaseDetail["AdvancedText"].ToString()), "Research", "", "", Page, BaseDetail);
        }
    }

    /// <summary>
    /// Renders a category menu for the program with the given category preselected; Quick uses it
    /// for the [ObjectCategories] marker. Unlike the filter menus in DefaultPage, it has no empty
    /// entry.
    /// </summary>
    private static ActionResult _ObjectCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectCategory, int ProgramId)
    {
        using (AdvObjectItem Value_Item = new AdvObjectItem("ObjectCategory", ComponentType.MenuPortrait))
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
            {
                Value_Item.Data = ObjectHandler.GetObjectCategories(User, RunOption,ProgramId.ToString());
                Value_Item.Value = new ActionResult(ObjectCategory.ToString());
                Value_Item.Class.Append("sp-html");
                Value_Item.ItemTabIndex = 3;
                Value_Item.AddAttribute(ItemAttribute.ValueField, "ObjectCategoryId");
                Value_Item.AddAttribute(ItemAttribute.DisplayField, "CategoryTitle");
                return ElementCompiler.Compile(User, RunOption, Value_Item, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// Renders the structure editor item for an object type. ObjectType wins over ObjectTypeId,
    /// each is used only when it is non-empty and numeric, and otherwise -1 remains. With
    /// ObjectType "x" and ObjectTypeId "7" the type is 7; with both missing it is -1. The
    /// ObjectStructure text is passed through, and is empty when absent.
    /// </summary>
    private static ActionResult ObjectStructure(AdvUser User,RunOption RunOption,Parameters BaseDetail)
    {
        int ObjectType=-1;
        int iobjecttype;
        if (!BaseDetail.IsNullOrEmpty("ObjectType") && int.TryParse(BaseDetail["ObjectType"].ToString(), out iobjecttype))
            ObjectType = iobjecttype;
        else
        {
        	int otypeid;
            if (!BaseDetail.IsNullOrEmpty("ObjectTypeId") && int.TryParse(BaseDetail["ObjectTypeId"].ToString(), out otypeid))
                ObjectType = otypeid;
        }
        string ObjectStructure = "";
        if (!BaseDetail.IsNullOrEmpty("ObjectStructure"))
            ObjectStructure = BaseDetail["ObjectStructure"].ToString();
        using (AdvObjectItem Value = FormClassicObject.ObjectStructureItem(User,RunOption, ObjectType, ObjectStructure))
        {
            return ElementCompiler.Compile(User, RunOption,Value, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Page for an object's extra form options; only owners may use it. A "save" action under
    /// DefaultAdminUrl plus "object/append/" goes to SaveAppend. Otherwise the object's type name
    /// selects the template Form/&lt;TypeName&gt;.htm, so "ShowList" reads Form/ShowList.htm and an
    /// unreadable object yields Form/.htm. A "profile" type compiles the template as an Ultra form
    /// over the user's business groups; any other type compiles it with ShortCodes.
    /// </summary>
    private static ActionResult ObjectAppend(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Owner))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, "SaveObject", User.Title(Titles.Object), User.Message(Messages.NeedOwner));
        switch (Code.GetActionType(User,RunOption ,BaseDetail.GetList(), Application.DefaultAdminUrl + "object/append/"))
        {
            case "save":
                return SaveAppend(User, RunOption, BaseDetail, ObjectId);
        }
        String FormType="";
            String ObjectName="";
            String ObjectTitle="";
        using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
        {
          using (AdvData ObjectType=ObjectHandler.LoadObject(User,RunOption,ObjectId))
        {
            if (ObjectType.Read())
            {
                FormType = ObjectType["ObjectTypeName"].ToString();
                ObjectName = ObjectType["ObjectName"].ToString();
                ObjectTitle = ObjectType["ObjectTitle"].ToString();
            } 
          }
        }
        // The template is read with ActionCache.None, so each request opens the file again.
        ActionResult Base = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Object/Form/" + FormType + ".htm", ActionCache.None, out ActionMessage ActionMessage);

  using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
        {
            using (AdvData Options = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ObjectOptions where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)"))
            {
                // The template parameters start from the request and get the object's name and
                // title.
                using (JsonList Parameters = new JsonArray(BaseDetail.GetList()))
                {
                    Parameters.AddReplace("ObjectName", ObjectName);
                    Parameters.AddReplace("ObjectTitle", ObjectTitle);
                    while (Options.Read())
                    {
                        string OptionName = Options["OptionName"].ToString();
                        // Only option names that start with "_", plus ispaging and pagingcount in
                        // any case, are passed to the template. These are the names SaveAppend
                        // writes.
                        if (OptionName.StartsWith("_") || OptionName.ToLower() == "ispaging" || OptionName.ToLower() == "pagingcount")
                            Parameters.AddReplace(OptionName, Options["OptionValue"].ToString());
                    }
                    if (FormType.ToLower() == "profile")
                    {
                        using (Ultra Form = new Ultra(Base.ToString(), null, 1, 1, 0, 0))
                        {
                            using (AdvData Groups = User.Business(RunOption).Groups.ToData( User, RunOption, 0, true))
                                return new ActionResult(UltraCompiler.CompileUltra(User,RunOption,Form, Groups, null, Parameters));
                        }
                    }
                    else
                        return ShortCodes.Compile(User, RunOption, Base, null, Parameters, 0, false);
                }
            }
        }
    }
    /// <summary>
    /// Writes one option of the object by name. When ObjectOptionHandler.GetByName finds an option
    /// with that name, its ObjectOptionId is added as the key for Save; otherwise no key is set.
    /// OptionType 1 and OptionRule 0 are written in both cases.
    /// </summary>
    private static SqlResult _SaveOption(AdvUser User, RunOption RunOption, int ObjectId, String OptionName, String OptionValue)
    {
        using (JsonList Data = new JsonObject())
        {
            AdvObjectOption AdvObjectOption = ObjectOptionHandler.GetByName(User, RunOption, ObjectId, OptionName);
            if (AdvObjectOption != null) Data.Add("ObjectOptionId", AdvObjectOption.ObjectOptionId, FieldType.Key);
            Data.Add("ObjectId", ObjectId, FieldType.Integer);
            Data.Add("OptionType", "1", FieldType.Integer);
            Data.Add("OptionRule", "0", FieldType.Integer);
            Data.Add("OptionName", OptionName);
            Data.Add("OptionValue", OptionValue);
            return ObjectOptionHandler.Save(User, RunOption, new AdvObjectOption(User, RunOption, Data));
        }
    }
    /// <summary>
    /// Stores the posted append options according to ObjectType, compared case-insensitively.
    /// "showlist" saves each present list field under its name with a "_" prefix, so ListType is
    /// saved as "_ListType". IsPaging and PagingCount are the exceptions and keep their own names.
    /// "profile" saves the three login fields the same way. Absent fields are not written. Both
    /// branches end with a renew notice and a dialog close, and any other type returns "Error".
    /// </summary>
    private static ActionResult SaveAppend(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        switch (BaseDetail["ObjectType"].ToString().ToLower())
        {
            case "showlist":
                if (BaseDetail["ListType"] != null) _SaveOption(User, RunOption, ObjectId, "_ListType", BaseDetail["ListType"].ToString());
                if (BaseDetail["ResponsiveType"] != null) _SaveOption(User, RunOption, ObjectId, "_ResponsiveType", BaseDetail["ResponsiveType"].ToString());
                if (BaseDetail["TagType"] != null) _SaveOption(User, RunOption, ObjectId, "_TagType", BaseDetail["TagType"].ToString());
                if (BaseDetail["IsFilterTitle"] != null) _SaveOption(User, RunOption, ObjectId, "_IsFilterTitle", BaseDetail["IsFilterTitle"].ToString());
                if (BaseDetail["IsFilter"] != null) _SaveOption(User, RunOption, ObjectId, "_IsFilter", BaseDetail["IsFilter"].ToString());
                if (BaseDetail["IsGroupBy"] != null) _SaveOption(User, RunOption, ObjectId, "_IsGroupBy", BaseDetail["IsGroupBy"].ToString());
                if (BaseDetail["IsFavorites"] != null) _SaveOption(User, RunOption, ObjectId, "_IsFavorites", BaseDetail["IsFavorites"].ToString());
                if (BaseDetail["IsSearch"] != null) _SaveOption(User, RunOption, ObjectId, "_IsSearch", BaseDetail["IsSearch"].ToString());
                if (BaseDetail["SearchType"] != null) _SaveOption(User, RunOption, ObjectId, "_SearchType", BaseDetail["SearchType"].ToString());
                if (BaseDetail["IsPrint"] != null) _SaveOption(User, RunOption, ObjectId, "_IsPrint", BaseDetail["IsPrint"].ToString());
                if (BaseDetail["IsExport"] != null) _SaveOption(User, RunOption, ObjectId, "_IsExport", BaseDetail["IsExport"].ToString());
                if (BaseDetail["IsGroupData"] != null) _SaveOption(User, RunOption, ObjectId, "_IsGroupData", BaseDetail["IsGroupData"].ToString());
                if (BaseDetail["IsMultiLine"] != null) _SaveOption(User, RunOption, ObjectId, "_IsMultiLine", BaseDetail["IsMultiLine"].ToString());
                if (BaseDetail["IsShowNote"] != null) _SaveOption(User, RunOption, ObjectId, "_IsShowNote", BaseDetail["IsShowNote"].ToString());
                if (BaseDetail["IsPaging"] != null) _SaveOption(User, RunOption, ObjectId, "IsPaging", BaseDetail["IsPaging"].ToString());
                if (BaseDetail["PagingCount"] != null) _SaveOption(User, RunOption, ObjectId, "PagingCount", BaseDetail["PagingCount"].ToString());
                if (BaseDetail["IsEmptyRow"] != null) _SaveOption(User, RunOption, ObjectId, "_IsEmptyRow", BaseDetail["IsEmptyRow"].ToString());
                if (BaseDetail["EmptyCount"] != null) _SaveOption(User, RunOption, ObjectId, "_EmptyCount", BaseDetail["EmptyCount"].ToString());
                if (BaseDetail["MinimumRow"] != null) _SaveOption(User, RunOption, ObjectId, "_MinimumRow", BaseDetail["MinimumRow"].ToString());
                return BaseStudio.RenewNotice(User,RunOption, ObjectId, "").Append(JavaScript.CloseDialog("-1"));
            case "profile":
                if (BaseDetail["LoginType"] != null) _SaveOption(User, RunOption, ObjectId, "_LoginType", BaseDetail["LoginType"].ToString());
                if (BaseDetail["LoginGroup"] != null) _SaveOption(User, RunOption, ObjectId, "_LoginGroup", BaseDetail["LoginGroup"].ToString());
                if (BaseDetail["LoginField"] != null) _SaveOption(User, RunOption, ObjectId, "_LoginField", BaseDetail["LoginField"].ToString());

                return BaseStudio.RenewNotice(User,RunOption, ObjectId, "").Append(JavaScript.CloseDialog("-1"));
        }
        return new ActionResult("Error");
    }
    /// <summary>
    /// Renumbers ObjectOrder for every non-deleted object as 0, 1, 2 and so on, in the order given
    /// by OrderBy. The default order is "ObjectOrder,ObjectId desc". For three objects with orders
    /// 5, 5, 9 and ids 2, 7, 4, the default gives ids 7, 2, 4 the new orders 0, 1, 2.
    /// </summary>
    private static ActionResult Sorting(AdvUser User,RunOption  RunOption,Parameters BaseDetail)
    {
        String Order = BaseDetail["OrderBy"]==null ? "ObjectOrder,ObjectId desc" : BaseDetail["OrderBy"].ToString();
        // OrderBy is kept only when it consists of word characters, whitespace and commas. Values
        // such as "Name;x" or "Name)" fall back to the default.
        if (!System.Text.RegularExpressions.Regex.IsMatch(Order, @"^[\w\s,]+$"))
            Order = "ObjectOrder,ObjectId desc";
        using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
        {
        using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from Objects where (Deleted=0) order by " + Order))
        {
            // When the query fails, an error notice is returned and nothing is renumbered.
            if (Data.SqlResult.ResultType  != ResultType.Success)
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Save), User.Message(Code.Message(Data.SqlResult.ResultType)));

            int i = 0;
            while (Data.Read())
            {
                // Each row gets its own update, numbered by its position in the result.
                Application.Query.RunSQL(User, RunOption, SqlOption, "Update Objects SET ObjectOrder=" + i.ToString() + " where ObjectId=" + Data["ObjectId"].ToString());
                i++;
            }
        }
        }
        return new ActionResult(User.Message(Messages.SaveCompleted));
    }
    /// <summary>
    /// Fills Select.htm as an Ultra form over the objects that match ObjectText. Without an
    /// ObjectText parameter, the data is an empty AdvData. With one, TotalObject's prefix is placed
    /// before "(Deleted=0)", so an empty ObjectText lists every non-deleted object.
    /// </summary>
    private static ActionResult SelectObject(AdvUser User,RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result;
        ActionMessage ActionMessage;
        Result = Application.Files.OpenFile(User,RunOption,Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Object/Select.htm", ActionCache.None, out ActionMessage);
        AdvData Data = new AdvData();
        if (BaseDetail["ObjectText"] != null)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.ReadOnly))
            {
                Data = Application.Query.ExecSQL(User,RunOption,SqlOption, "Select * from Objects where " + TotalObject(BaseDetail.GetList()) + "(Deleted=0)");
            }
        }
        using (Ultra Form = new Ultra(Result.ToString(), null, 1, 1, 0, 0))
            return new ActionResult(UltraCompiler.CompileUltra(User,RunOption,Form, Data, null, BaseDetail.GetList()));
    }
    /// <summary>
    /// Shared base path for this class's links and redirects, joined from DefaultAdminUrl and
    /// "/object/". It is also the path Initial registers and the base Draw passes to
    /// Code.GetActionType.
    /// </summary>
    static string BaseUrl = UltraUrl.Combine(Application.DefaultAdminUrl,"/object/");
}
