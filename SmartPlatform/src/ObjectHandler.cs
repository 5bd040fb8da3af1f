/*
 * Reads, renders, caches, validates, saves, imports, exports and reloads the platform's object
 * definitions, which live in the Objects table, the ObjectsInfo view and child tables such as
 * ObjectDetails, ObjectMenus, ObjectOptions, ObjectFilters and ProgramAccess. The read side turns
 * rows into AdvObject graphs through Open and Load, and the page side builds menus, filter links,
 * tab headers and data sets from the object held on RunOption.Object. Writes go through
 * SaveObject, which checks names, codes, URLs and base-object rules, records a history snapshot,
 * writes the row and then refreshes the in-memory registries through Renew or RenewBase.
 * ImportObject and ChangeObject call SaveObject and then replace each child collection. SaveToJson
 * and LoadFromJson give a portable JSON form in which ids are carried as codes that Load resolves
 * back to ids.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Stateless helper class: every method takes the current AdvUser and RunOption and passes them on
/// to Application.Query, the caches or the registries, so all shared state lives in those objects,
/// not here.
/// </summary>
public static class ObjectHandler
{
    /// <summary>
    /// Looks up the type of a platform-level object by id; only rows whose ProgramId is 0 or -1 and
    /// that are not deleted can match, so an object owned by a specific program returns an empty
    /// result.
    /// </summary>
    public static AdvData GetData(AdvUser User, RunOption RunOption, int ObjectId )
    {
        // Each query opens its own SqlOption aimed at the platform source and disposes it when the
        // using block ends, after ExecSQL has produced its result.
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, Option,"Select top 1 ObjectType from ObjectsInfo where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)and(ProgramId in (0,-1))");
        }
    }
    /// <summary>
    /// Finds one object by ObjectId or by ObjectName from the request details, limited to the given
    /// program plus the shared programs 0 and -1, and requires a business to be resolved for the
    /// user.
    /// </summary>
    public static AdvData GetData(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        // Where holds the extra filter appended after the fixed conditions; it stays empty when
        // neither key is present, which is the signal for the error path below.
        string Where = "";
        // ObjectId wins over ObjectName: when both keys are present only the id is used in the
        // filter.
        if (BaseDetail["ObjectId"] != null)
        {
            Where = "and(ObjectId=" + Code.Quote(BaseDetail["ObjectId"].ToString(), "'") + ")";
        }
        else if (BaseDetail["ObjectName"] != null)
        {
            // The quoted name is lowercased after quoting and compared with lower(ObjectName), so
            // the match ignores case; for example a request for "Orders" finds a row named
            // "ORDERS".
            Where = "and(lower(ObjectName)=" + Code.Quote(BaseDetail["ObjectName"].ToString(), "'").ToLower() + ")";
        }
            // With no id and no name there is nothing to search by, so the attempt is logged with
            // the serialized details and an Error result with id -1 is returned without touching
            // the database.
            if (string.IsNullOrEmpty(Where))
            {
                Application.Savelog(User, RunOption, LogType.Path, ResultType.NotEnoughParam, Titles.Access, Messages.ErrorNotEnoughParam, RunOption.SaveToJson(User, BaseDetail));
                return new AdvData(ResultType.Error, -1, "Query Empty");
            }
        else if(User.Business(RunOption)!=null)
        {
            // Reached only when a filter exists and the user has a business for this run;
            // otherwise the else branch answers "not Found Business".
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // top 1 means that if a name exists both in the program and at platform level,
                // whichever row the database returns first is used.
                return Application.Query.ExecSQL(User, RunOption,  Option, "Select top 1 ObjectId,ObjectName,ObjectTitle,ObjectType from ObjectsInfo where ((ProgramId=" + ProgramId + ")or(ProgramId in (0,-1)))and(Deleted=0)" + Where);
            }
        }
        else
        {
            return new AdvData(ResultType.Error, -1, "not Found Business");
        }
    }
    /// <summary>
    /// Returns the stored name for an object id, or an empty string when the scalar query does not
    /// succeed, so callers test for empty rather than for null.
    /// </summary>
    public static string GetName(AdvUser User, RunOption RunOption, int ObjectId )
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // ExecSQLScaler reads the named column of the first row; its ResultType tells whether
            // a value was found.
            SqlResult _Result=Application.Query.ExecSQLScaler(User, RunOption, Option, "Select ObjectName from Objects where ObjectId=" + ObjectId.ToString(), "ObjectName");
            if(_Result.ResultType== ResultType.Success)
            {
                    return _Result.Result.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
    }
    /// <summary>
    /// Same pattern as GetName, but reads ObjectTitle and skips rows flagged Deleted.
    /// </summary>
    public static string GetTitle(AdvUser User, RunOption RunOption, int ObjectId )
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            SqlResult _Result=Application.Query.ExecSQLScaler(User, RunOption, Option, "select ObjectTitle from Objects where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)", "ObjectTitle");
            if(_Result.ResultType== ResultType.Success)
            {
                    return _Result.Result.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
    }
    
            /// <summary>
            /// Returns the object's stored URL or an empty string when the lookup fails; an empty
            /// string also comes back when the column itself is empty.
            /// </summary>
            public static string GetUrl(AdvUser User, RunOption RunOption, int ObjectId )
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
              SqlResult _Result=Application.Query.ExecSQLScaler(User,RunOption,  Option, "Select ObjectUrl from Objects where ObjectId=" + ObjectId.ToString(), "ObjectUrl");
            if(_Result.ResultType== ResultType.Success)
                {
                    return _Result.Result.ToString();
                }
                else
                {
                    return string.Empty;
            }
        }
    }
    /// <summary>
    /// Resolves a platform-level object id (ProgramId 0 or -1) from its exact name and reports the
    /// outcome through Message; every failure path returns 0, so 0 means "not found or not
    /// allowed".
    /// </summary>
    public static int GetId(AdvUser User, RunOption RunOption, int ProgramId, string ObjectName, out ActionMessage Message)
    {
    // Both a business and a non-empty name are needed before any query is built; a missing name
    // yields the same ErrorFindBusiness message as a missing business.
    if (User.Business(RunOption)!=null&&!string.IsNullOrEmpty(ObjectName))
    {
       // Application.Ready gates the database work; when it is false the else branch returns 0
       // with ErrorFindBusiness.
       if(Application.Ready(User,RunOption))
            {
            // AdvSql assembles the select from the table name, output column and appended
            // conditions, and its SqlOption and Create() are passed together to the scalar query.
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "Objects"))
            {
                    Sql.Output = "ObjectId";
                    // The ProgramId ignores the ProgramId argument of this method: only
                    // platform-level rows are searched.
                    Sql.AppendQuery("(ProgramId in (0,-1))", "and");
                    Sql.Append("ObjectName", ObjectName, FieldType.Text, "=");
                    Sql.Append("Deleted", false, FieldType.Boolean);
                    SqlResult _Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ObjectId");
                    // Success alone is not enough: the returned text must also parse as an int,
                    // otherwise the else branch reports the query's own result type and note.
                    if (_Result.ResultType == ResultType.Success && int.TryParse(_Result.ToString(), out int _Id))
                    {
                        Message = new ActionMessage(ResultType.Success, Messages.Success);
                        return _Id;
                    }
                    else
                    {
                        Message = new ActionMessage(_Result.ResultType, Code.Message(_Result.ResultType), _Result.Note, null);
                        return 0;
                    }
            }
         }
        else
        {
            Message =new ActionMessage(ResultType.Error,Messages.ErrorFindBusiness,"",null);
                return 0;
        }
    }
    else
    {
        Message =new ActionMessage(ResultType.Error,Messages.ErrorFindBusiness,"",null);
                return 0;
        }
    }
    /// <summary>
    /// Lists non-deleted object categories in CategoryOrder, either all of them or, when ProgramId
    /// is given, only those of that program.
    /// </summary>
    public static AdvData GetObjectCategories(AdvUser User, RunOption RunOption,string ProgramId)
     {
        string _Query="";
        // An empty or null ProgramId leaves _Query empty, so no program filter is added.
        if(!string.IsNullOrEmpty(ProgramId)){_Query="and(ProgramId="+Code.Quote(ProgramId.ToString(), "'")+")";}
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption,Option, "select * from ObjectCategories where (Deleted=0)"+_Query+" order by CategoryOrder");
        }
    }
    /// <summary>
    /// Same shape as GetObjectCategories but for ObjectTags, sorted by TagOrder.
    /// </summary>
    public static AdvData GetObjectTags(AdvUser User, RunOption RunOption,string ProgramId)
     {
        string _Query="";
        if(!string.IsNullOrEmpty(ProgramId)){_Query="and(ProgramId="+Code.Quote(ProgramId.ToString(), "'")+")";}
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption,Option, "select * from ObjectTags where (Deleted=0)"+_Query+" order by TagOrder");
        }
    }
    /// <summary>
    /// Builds the toolbar of page links for the object on RunOption.Object from its menu
    /// definitions, evaluating each menu's visibility condition and compiling short codes in titles
    /// and URLs against BaseDetail.
    /// </summary>
    public static AdvObjectItem CreateObjectMenu(AdvUser User, RunOption RunOption, JsonList BaseDetail, int[] MenuTypes) {
		
	       // The root is always returned, even when the object has no menus; its Items stay null
	       // until the first visible menu is added.
	       AdvObjectItem _Root=new AdvObjectItem("PageLinks",ComponentType.Toolbar);
		   if( RunOption.Object!=null&&RunOption.Object.Menus!=null&&RunOption.Object.Menus.Count>0)
           {
               foreach (AdvObjectMenu item in RunOption.Object.Menus)            {
                        // A menu with no MenuVisible expression is always shown; otherwise
                        // ConditionCompiler.Parser decides, using the trimmed expression and the
                        // current details.
                        bool IsValid=true;
                        if(!string.IsNullOrEmpty(item.MenuVisible))
                        {
                            IsValid=ConditionCompiler.Parser(User,RunOption,Code.Trim(item.MenuVisible),null,BaseDetail);
                        }
                        if(IsValid)
                        {
                            // Items is created lazily, so callers can tell "no visible menus" from
                            // "empty list" by checking for null.
                            if(_Root.Items==null){_Root.Items=new AdvObjectItems();}
                                string _Image="";
                                if(!string.IsNullOrEmpty(item.MenuImg)) {_Image=item.MenuImg;}
                                // DefaultIcon receives the configured image, or an empty string,
                                // together with the menu name and returns the image actually used
                                // for the item.
                                _Image=Application.DefaultIcon(User,RunOption,_Image,item.MenuName);
                                    // MenuValue is compiled through ShortCodes before use, so
                                    // placeholders in a menu URL are filled from BaseDetail for
                                    // each request.
                                    string _Url=ShortCodes.Compile(User, RunOption, item.MenuValue, null, BaseDetail);
                                // Custom menus become a single Custom component keyed by the menu
                                // name with the compiled URL as its value; none of the title,
                                // attribute or dialog handling below applies to them.
                                if(item.MenuKind==AdvObjectMenuKind.Custom)
                                 {
                                    AdvObjectItem _MenuItem=_Root.Items.Add(item.MenuName,ComponentType.Custom);
                                        _MenuItem.Value=new ActionResult(_Url);
                                        _MenuItem.Image=new AdvObjectImage(_Image);
                                }
                                else
                                {
                                    string _MenuTitle=item.MenuTitle;
                                    // Titles holding both '[' and ']' are treated as short-code
                                    // templates and compiled; otherwise a title recognised by
                                    // Code.IsLanguageTitle is replaced with the user's language
                                    // string, and any other title is used as is.
                                    if(_MenuTitle.Contains('[')&&_MenuTitle.Contains(']'))
                                        {
                                            _MenuTitle=ShortCodes.Compile(User,RunOption,_MenuTitle,null,BaseDetail);
                                    }
                                    else{if(Code.IsLanguageTitle(_MenuTitle)){_MenuTitle=User.Language.GetString(_MenuTitle);}}
                                    // Non-custom menus are keyed by ObjectMenuId and tagged with
                                    // the Menu component type and the PopDownButton menu type.
                                    AdvObjectItem _MenuItem=_Root.Items.Add(item.ObjectMenuId,item.MenuName);
                                    _MenuItem.ElementId=(int)ComponentType.Menu;
                                        _MenuItem.Title=new AdvObjectPart(_MenuTitle);
                                        _MenuItem.Image=new AdvObjectImage(_Image);
                                        _MenuItem.AddAttribute(ItemAttribute.Type, HtmlMenuType.PopDownButton);
                                        // A compiled URL that does not start with '/' but contains
                                        // both '(' and ')' is treated as a script call and stored
                                        // as Ultra; anything else is a navigation action. For
                                        // example "/object/Orders" becomes an Action, while
                                        // "OpenDialog(5)" becomes an Ultra.
                                        if(!_Url.StartsWith('/')&& _Url.Contains('(')&& _Url.Contains(')'))
                                        {
                                            _MenuItem.Ultra=new HtmlUltra(Code.Trim(_Url));
                                        }
                                        else
                                        {
                                            _MenuItem.Action=new ActionResult(Code.Trim(_Url));
                                        }
                                        // An explicit Ultra_Type attribute on the menu wins;
                                        // without it, MainDialog and TopDialog menus fall back to
                                        // opening as a Dialog and other menu types get no
                                        // Ultra_Type at all.
                                        if(item.CheckAttribute(ItemAttribute.Ultra_Type))
                                        {
                                        _MenuItem.AddAttribute(ItemAttribute.Ultra_Type, item.GetAttribute(User,RunOption,ItemAttribute.Ultra_Type,null,BaseDetail));
                                        }
                                        else
                                        {
                                            if(item.MenuType==AdvObjectMenuType.MainDialog||item.MenuType==AdvObjectMenuType.TopDialog)
                                            {
                                                _MenuItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                                            }
                                        }
                                        // The remaining Ultra attributes are copied one by one and
                                        // only when the menu defines them; GetAttribute evaluates
                                        // each value against the current user, run and details.
                                        if(item.CheckAttribute(ItemAttribute.Ultra_Width))
                                        {
                                        _MenuItem.AddAttribute(ItemAttribute.Ultra_Width, item.GetAttribute(User,RunOption,ItemAttribute.Ultra_Width,null,BaseDetail));
                                        }
                                        if(item.CheckAttribute(ItemAttribute.Ultra_Height))
                                        {
                                        _MenuItem.AddAttribute(ItemAttribute.Ultra_Height, item.GetAttribute(User,RunOption,ItemAttribute.Ultra_Height,null,BaseDetail));
                                        }
                                        if(item.CheckAttribute(ItemAttribute.Ultra_Target))
                                        {
                                        _MenuItem.AddAttribute(ItemAttribute.Ultra_Target, item.GetAttribute(User,RunOption,ItemAttribute.Ultra_Target,null,BaseDetail));
                                        }
                                        if(item.CheckAttribute(ItemAttribute.Ultra_Success))
                                        {
                                        _MenuItem.AddAttribute(ItemAttribute.Ultra_Success, item.GetAttribute(User,RunOption,ItemAttribute.Ultra_Success,null,BaseDetail));
                                        }
                                        if(item.CheckAttribute(ItemAttribute.Ultra_Error))
                                        {
                                        _MenuItem.AddAttribute(ItemAttribute.Ultra_Error, item.GetAttribute(User,RunOption,ItemAttribute.Ultra_Error,null,BaseDetail));
                                        }
                                        if(item.CheckAttribute(ItemAttribute.Ultra_Param))
                                        {
                                        _MenuItem.AddAttribute(ItemAttribute.Ultra_Param, item.GetAttribute(User,RunOption,ItemAttribute.Ultra_Param,null,BaseDetail));
                                        }
                                 }
                        }
            }
           }
            
            return _Root;
        
    }
    /// <summary>
    /// Renders the object's filters of the requested FilterType as an HTML &lt;ul&gt; of links
    /// whose click sends ObjectFilterId to the object's filter endpoint; returns an empty string
    /// when the object has no filter list.
    /// </summary>
    public static string CreateFilter(AdvUser User, RunOption RunOption,string SearchOption,FilterType FilterType, JsonList BaseDetail)
    {
         if(RunOption.Object.Filters!=null)
        {
             // The filter endpoint is built from the object name unless the object has its own
             // ObjectUrl; for example ObjectName "Orders" with no URL posts to
             // "/object/Orders/filter/".
             string Url="/object/"+RunOption.Object.ObjectName;
            if(!string.IsNullOrEmpty(RunOption.Object.ObjectUrl))
            { 
                Url=RunOption.Object.ObjectUrl;
            }
            // ActionResult collects the markup; it is opened with "<ul>" here and closed with
            // "</ul>" after the loop, so the list is well formed even when no filter matches.
            using (ActionResult Output=new ActionResult("<ul>"))
            {
                foreach (AdvObjectFilter item in RunOption.Object.Filters)
                {   
                // Filters of other types are skipped, so one object can keep several filter groups
                // and each call renders one group.
                if(item.FilterType==FilterType)
                {  
                    string _Image="";
                    if(!string.IsNullOrEmpty(item.FilterImg)) {_Image=item.FilterImg;}
                    _Image=Application.DefaultIcon(User,RunOption,_Image,item.FilterImg);
                       string _FilterTitle=item.FilterTitle;

                       // Filter titles follow the same rule as menu titles: bracketed text is
                       // compiled as short codes, otherwise a language title is translated.
                       if(_FilterTitle.Contains('[')&&_FilterTitle.Contains(']'))
                       {
                         _FilterTitle=ShortCodes.Compile(User,RunOption,_FilterTitle,null,BaseDetail);
                       }
                       else{if(Code.IsLanguageTitle(_FilterTitle)){_FilterTitle=User.Language.GetString(_FilterTitle);}}

                      // The click handler targets the main section locally and carries the filter
                      // id as its parameter, for example "ObjectFilterId=12".
                      using (HtmlUltra Onclick=new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Local, JavaScript.SectionMain,"ObjectFilterId="+item.ObjectFilterId,0,0))
                      {
                          Onclick.Action=Url+"/filter/";
                          Onclick.Create(User,RunOption,RunOption.DrawOption,null, BaseDetail);
                          // The anchor's href does nothing, so navigation happens only through the
                          // attributes produced by Onclick.Create.
                          Output.Append("<li><a href=\"javascript:void(0);\" "+Onclick.Create(User,RunOption,RunOption.DrawOption,null, BaseDetail)+">"+_FilterTitle+"</a></li>");
                      }
                 }
                }
                Output.Append("</ul>");
                return Output.ToString();
            }
        }
        return  string.Empty;
    }

	/// <summary>
	/// Renders the object's filters of one type as a tab header (div.sp-tab with
	/// div.sp-tab-header), marking the tab whose id matches the request's ObjectFilterId as active;
	/// with no filters it returns an empty Success result.
	/// </summary>
	public static ActionResult CreateTagView(AdvUser User, RunOption RunOption,FilterType FilterType, JsonList BaseDetail)
    {
        if(RunOption.Object.Filters!=null&&RunOption.Object.Filters.Count>0)
        {
            string _Url="/object/"+RunOption.Object.ObjectName;
            if(!string.IsNullOrEmpty(RunOption.Object.ObjectUrl))
            {
                _Url=RunOption.Object.ObjectUrl;
            }
            // _Control is used only to supply an id for the generated tags; both it and the
            // HtmlTag tree are disposed after the markup has been drawn.
            using (AdvObjectItem _Control=new AdvObjectItem("Item",ComponentType.Page))
            {
                using (HtmlTag _Root = new HtmlTag(_Control.Id.ToString(), "div", ""))
                {
                   _Root.Class.Append("sp-tab");
                   HtmlTag _Header=_Root.Add(_Control.Id.ToString(), "div");
                   _Header.Class.Append("sp-tab-header");
                     foreach (AdvObjectFilter  _Filter in RunOption.Object.Filters)
                    {   
                        if(_Filter.FilterType==FilterType)
                        {
                        string _Image="";
                        if(!string.IsNullOrEmpty(_Filter.FilterImg)) {_Image=_Filter.FilterImg;}
                        _Image=Application.DefaultIcon(User,RunOption,_Image,_Filter.FilterName);
                        string _FilterTitle=_Filter.FilterTitle;

                        if(_FilterTitle.Contains('[')&&_FilterTitle.Contains(']'))
                        {
                             _FilterTitle=ShortCodes.Compile(User,RunOption,_FilterTitle,null,BaseDetail);
                        }
                        else{if(Code.IsLanguageTitle(_FilterTitle)){_FilterTitle=User.Language.GetString(_FilterTitle);}}
                        string _Class="";
                            // The active tab is found by reading ObjectFilterId from the request
                            // details; when that key is absent no tab gets sp-tab-active.
                            JsonItem Json=RunOption.SelectDetail("ObjectFilterId", null, BaseDetail);
                            if(Json!=null)
                            {
                                // Ids are compared as strings, so a detail value of "7" matches a
                                // filter whose ObjectFilterId is 7.
                                if(Json.ToString()==_Filter.ObjectFilterId.ToString())
                                {_Class+=" sp-tab-active";}
                            }
                        // The object's current condition is carried along so switching tabs keeps
                        // the other filters: FilterUrl(true) yields a query string whose '?' is
                        // replaced by '&', so "?Status=1" turns the parameter into
                        // "ObjectFilterId=7&Status=1".
                        using (HtmlUltra Onclick=new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Page, JavaScript.SectionMain,"ObjectFilterId="+_Filter.ObjectFilterId+RunOption.Object.Condition.FilterUrl(true).Replace("?","&"),0,0))
                        {
                              Onclick.Action=_Url+"/filter/";
                            HtmlTag _Item=_Header.Add(_Control.Id.ToString(), "div");
                            _Item.Class.Append("sp-tab-item");
                            _Item.Class.Append(_Class);
                            _Item.AddAttribute("href",JavaScript.Void());
                            _Item.Ultra=Onclick.Create(User,RunOption,RunOption.DrawOption,null, BaseDetail);
                            _Item.InnerHtml.Append(_FilterTitle);
                        }
                        }
                    }
                    // The whole header is drawn once after every matching filter has been added;
                    // Draw uses the run's DrawOption and the request details.
                    return new  ActionResult(_Root.Draw(User,RunOption,RunOption.DrawOption,null, BaseDetail));
                }
            }
        }
        return new  ActionResult(ResultType.Success);
    }
      /// <summary>
      /// Builds a single anchor whose text is the user's "New" title and whose href does nothing,
      /// returning the drawn HTML in an ActionResult.
      /// </summary>
      public static ActionResult CreateFavorite(AdvUser User, RunOption RunOption,string SearchOption, JsonList BaseDetail)
        {
               using (AdvObjectItem _Control=new AdvObjectItem("Item",ComponentType.Link))
            {
                  using (HtmlTag _Root = new HtmlTag(_Control.Id.ToString(), "a", ""))
                {
                    _Root.AddAttribute("href", "javascript:void(0);");
                    _Root.InnerHtml.Append(User.Title( Titles.New));
                    return new  ActionResult(_Root.Draw(User,RunOption,RunOption.DrawOption,null,BaseDetail));
                }
            }
        }
      /// <summary>
      /// Runs the object's filter definition (its _Filter attribute) as a nested run with
      /// ActType.Initial, passing a copy of the request details that names the report and drops the
      /// object id and act keys.
      /// </summary>
      public static ActionResult ShowFilter(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
		// ReportId comes from the current action item's id and ReportName from the object name, so
		// the filter run sees which report it belongs to.
		BaseDetail.Add("ReportId",(RunOption.ActionItem.GetActionId(User,RunOption,out ActionMessage _Message)).ToString());
		BaseDetail.Add("ReportName",RunOption.Object.ObjectName);
        // ObjectId and Act are removed so the nested run does not inherit the outer object and
        // action from the details.
        BaseDetail.Remove("ObjectId");
        BaseDetail.Remove("Act");
        if(RunOption.Object!=null)
        {
            if(RunOption.CheckAttribute(ObjectAttribute._Filter))
            {
                // The nested run uses the user's resolved program when there is one and falls back
                // to Code.UserProgram otherwise.
                int _ProgramId=Code.UserProgram;
            if(User.Program(RunOption)!=null) { _ProgramId=User.Program(RunOption).ProgramId;}
            string _PowerShell=RunOption.GetAttribute(ObjectAttribute._Filter);
            // The new RunOption is built from the current one plus the program, the attribute
            // text, the Initial act and the current Variable, and it is disposed once
            // Application.Run returns.
            using (RunOption _Option=new RunOption(RunOption,_ProgramId,_PowerShell,ActType.Initial,RunOption.Variable))
            {
                return Application.Run(User,_Option,_PowerShell,new Parameters(BaseDetail));
            }
            }
            else
            {
                // An object without a _Filter attribute, or with no object at all, gets an error
                // note suggesting the user try again.
                return  UltraPage.ShowNote(User,RunOption,ResultType.Error,Titles.Filter,Messages.ErrorFindFilter,  new System.Enum[] { Suggestions.TryAgain },"" ,"");
            }
           
        }
        else
        {
            return  UltraPage.ShowNote(User,RunOption,ResultType.Error,Titles.Filter,Messages.ErrorFindFilter,  new System.Enum[] { Suggestions.TryAgain },"" ,"");
        }
        
        }
        
      /// <summary>
      /// Produces the data set for the object on RunOption.Object from its ObjectQuery, choosing
      /// one of three routes: a DATABASE ultra query, a query wrapped in [SQL]...[/SQL], or a
      /// compiled query to which the caller's filter and the request's OrderBy are applied.
      /// </summary>
      public static AdvDataset CreateData(AdvUser User, RunOption RunOption, string FilterQuery,int PagingCount, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The page index comes from the "Page" detail; a missing or non-numeric value leaves it at
        // 0.
        int _Page=0;
        JsonItem _Json=RunOption.SelectDetail("Page",DataRow,BaseDetail);
        if(_Json!=null)
        {
            int.TryParse(_Json.ToString(),out _Page);
        }
        // The SqlOption reads from the program source and carries the object's MaxDataCount as its
        // row limit.
        using (SqlOption Option = new SqlOption(SqlSource.Program,RunOption.Object.MaxDataCount))
        {
                 // The paging object is also stored on RunOption.Paging, so code that runs after
                 // this method can read the paging state of this query.
                 using (SqlPaging Paging=RunOption.Paging=new SqlPaging(_Page,PagingCount))
                 {
                    // _QuerySource picks which program's database the query runs against; it
                    // defaults to Code.UserProgram and is replaced by the object's QuerySource.
                    int _QuerySource=Code.UserProgram;
                    if(RunOption.Object!=null)
                    {
                        _QuerySource=RunOption.Object.QuerySource;
                    }
                    string _Query =RunOption.Object.ObjectQuery;
                    // Queries recognised as the DATABASE ultra type go straight to
                    // UltraData.Compile with neither paging, filter nor ordering applied.
                    if(UltraCodes.ContainsUltraType(_Query,UltraType.DATABASE))
                    {
                       return new AdvDataset(UltraData.Compile(User, RunOption, Option,Code.Trim(_Query), DataRow, BaseDetail));
                    }
                    else
                    {
                      // For a [SQL] block the whole text is first compiled by UltraCompiler and
                      // only the part between the tags is then executed; for example "[SQL]select
                      // * from T[/SQL]" runs "select * from T".
                      if(_Query.Contains("[SQL]")&&_Query.Contains("[/SQL]"))
                        {
                            ActionResult _QueryData=UltraCompiler.Compile(User, RunOption, Code.Trim(_Query), DataRow, BaseDetail, 0,false);
                            _QueryData =new ActionResult(Code.GetTagBetween(_QueryData.ToString(),"[SQL]","[/SQL]"));
                            // IsPaging decides whether the paging object is passed; without it the
                            // full result, bounded by MaxDataCount, is returned.
                            if(RunOption.Object.IsPaging)
                            {
                              return new AdvDataset(UltraData.Compile(User, RunOption,Option, Paging,_QueryData.ToString(), DataRow, BaseDetail));
                            }
                            else
                            {
                                return new AdvDataset(UltraData.Compile(User, RunOption, Option,_QueryData.ToString(), DataRow, BaseDetail));
                            }
                            
                        }
                        else
                        {
                            ActionResult _QueryData=UltraCompiler.Compile(User, RunOption,Code.Trim(_Query), DataRow, BaseDetail, 0,false);
                            string _Orders="";
                            JsonItem JsonOrder=RunOption.SelectDetail("OrderBy",DataRow,BaseDetail);
                            // The OrderBy detail is accepted only if it consists of letters,
                            // digits, '_', '.', ',', '[' and ']' with an optional leading '-'; a
                            // value such as "Title desc" contains a space and is ignored.
                            if(JsonOrder!=null&&System.Text.RegularExpressions.Regex.IsMatch(JsonOrder.ToString(),"^-?[A-Za-z0-9_.,\\[\\]]+$")) {

                                // A leading '-' means descending: "-CreateDate" becomes " Order by
                                // CreateDate desc", while "Title,Id" becomes " Order by Title,Id".
                                if(JsonOrder.ToString().StartsWith("-"))
                                {
                                    _Orders=" Order by "+ JsonOrder.ToString().Substring(1)+" desc";
                                }
                                else
                                {
                                    _Orders=" Order by "+ JsonOrder.ToString();
                                }
                            }
                            
                        // An empty compiled query, or a user with no program for _QuerySource,
                        // yields an empty data set instead of running anything.
                        if(!_QueryData.IsNullOrEmpty()&& User.Program(RunOption,_QuerySource)!=null)
                        {
                            // Text containing "exec " is treated as a stored-procedure call: the
                            // filter and order are not applied, because they could not be appended
                            // to a procedure call.
                            if(_QueryData.Contains("exec "))
                            {
                                if(!_QueryData.IsNullOrEmpty())
                                {
                                   
                                    if(RunOption.Object.IsPaging)
                                    {
                                        // The program id is set on the option so the query runs
                                        // against the _QuerySource program's database.
                                        Option.ProgramId=_QuerySource;
                                            return new AdvDataset(UltraData.Compile(User, RunOption,Option ,Paging,_QueryData.ToString(), DataRow, BaseDetail));
                                    }
                                    else
                                    {
                                        Option.ProgramId=_QuerySource;
                                        return new AdvDataset(UltraData.Compile(User, RunOption,Option ,_QueryData.ToString(), DataRow, BaseDetail));
                                    }
                                }
                                else
                                {
                                return new AdvDataset();
                                }
                            }
                            else
                            {
                                if(!_QueryData.IsNullOrEmpty())
                                {
                                    // The caller's filter is merged into the compiled query by
                                    // ObjectControl.AddFilter before ordering is applied.
                                    if(!string.IsNullOrEmpty(FilterQuery))
                                    {
                                        _QueryData=new ActionResult(ObjectControl.AddFilter(_QueryData.ToString(),FilterQuery));
                                    
                                    }
                                    
                                    // The requested order only replaces an existing ORDER BY:
                                    // everything from the last "order by" (any case) onward is cut
                                    // and _Orders appended, so "select * from T order by Title"
                                    // with OrderBy "-Id" becomes "select * from T  Order by Id
                                    // desc". A query with no ORDER BY keeps its own order and the
                                    // request's OrderBy is dropped.
                                    if(!string.IsNullOrEmpty(_Orders)&&_QueryData.Contains("order by",StringComparison.OrdinalIgnoreCase) )
                                    {
                                        _QueryData=new ActionResult(_QueryData.ToString().Substring(0,_QueryData.ToString().LastIndexOf("order by", StringComparison.OrdinalIgnoreCase))+" "+_Orders);
                                    }

                                    Option.ProgramId=_QuerySource;
                                    if(RunOption.Object.IsPaging)
                                    {
                                        return new AdvDataset(UltraData.Compile(User, RunOption, Option,Paging, _QueryData.ToString(), DataRow, BaseDetail));
                                    }
                                    else
                                    {
                                            return new AdvDataset(UltraData.Compile(User, RunOption, Option, _QueryData.ToString(), DataRow, BaseDetail));
                                    }
                                }
                                else
                                {
                                return new AdvDataset();
                                }
                            }
                        }
                        else
                        {
                                return new AdvDataset();
                           }
                        }
                    }
                 }
            }
    }
    /// <summary>
    /// Looks up a cached page result for the current action according to its ActionCache mode;
    /// memory modes read the item stored on the action itself, cache modes read Application.Cache
    /// by a key built from the page path and query, and null means "no usable cache".
    /// </summary>
    public static CacheItem GetActionCache(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (RunOption.ActionItem.ActionCache)
        {
            // Full_Memory always returns the item stored on the action, without any age check.
            case ActionCache.Full_Memory:
                return RunOption.ActionItem.Cache;
            case ActionCache.Hour_Memory:
                // Hour_Memory returns the stored item only while it is less than one hour old; for
                // example an item dated 30 minutes ago is returned, one dated 90 minutes ago falls
                // through to the key lookup below, which has no memory case and so ends at null.
                if ((DateTime.Now - RunOption.ActionItem.Cache.Date).TotalHours < 1)
                {
                    return RunOption.ActionItem.Cache;
                }
                break;
        }
        // The key is the page's path and query built from the request parameters; SetCache builds
        // its key the same way, and both must agree for a stored item to be found.
        string _Key =RunOption.Page.PathAndQuery(RunOption, BaseDetail.GetList());
        // An empty key cannot identify an entry, so no cache lookup is made.
        if (string.IsNullOrEmpty(_Key))
        {
            return null;
        }
        switch (RunOption.ActionItem.ActionCache)
        {
            // Full_DataBase first checks the in-memory cache and, on a miss, asks the cache to
            // fetch the entry from the database.
            case ActionCache.Full_DataBase:
                if(Application.Cache.Contain(_Key))
                {
                    return  Application.Cache[_Key];
                }
                return Application.Cache.GetFormDatabase(_Key);
            case ActionCache.Full_Cache:
                if(Application.Cache.Contain(_Key))
                {
                    return  Application.Cache[_Key];
                }
                break;
            // Hour_Cache is looked up exactly like Full_Cache here; any age check for it would
            // have to happen inside Application.Cache.
            case ActionCache.Hour_Cache:
                if(Application.Cache.Contain(_Key))
                {
                    return  Application.Cache[_Key];
                }
                break;
        }
        return null;
    }
    /// <summary>
    /// Stores a freshly rendered page in the cache that matches the action's ActionCache mode and
    /// returns the same HTML unchanged, so callers can wrap their final result with this call.
    /// </summary>
    public static ActionResult SetCache(AdvUser User, RunOption RunOption, ActionResult Html,JsonList BaseDetail)
    {
        // Only a run whose RunStatus is None and whose HTML is non-empty is cached, so redirected,
        // failed or empty results are never stored.
        if(RunOption.RunStatus==RunStatus.None&&!Html.IsNullOrEmpty())
        {
        switch (RunOption.ActionItem.ActionCache)
        {
            case ActionCache.Full_Memory:
                // Memory modes store the HTML together with the current page header on the action
                // item, where GetActionCache reads it back.
                RunOption.ActionItem.Cache=new CacheItem(RunOption,RunOption.Page.Header,Html);
                break;
            case ActionCache.Hour_Memory:
                RunOption.ActionItem.Cache=new CacheItem(RunOption,RunOption.Page.Header,Html);
                break;
            case ActionCache.Full_Cache:
                // Cache modes store by the same path-and-query key that GetActionCache uses; an
                // empty key skips storing.
                string _MemoryKey =RunOption.Page.PathAndQuery(RunOption, BaseDetail);
                if(!string.IsNullOrEmpty(_MemoryKey))
                {
                    // AddReplace overwrites any earlier entry for the same key, so the newest
                    // rendering wins.
                    Application.Cache.AddReplace(RunOption,RunOption.Page.Header,_MemoryKey,Html);
                }
                break;
            case ActionCache.Hour_Cache:
                string _HourKey =RunOption.Page.PathAndQuery(RunOption, BaseDetail);
                
                if(!string.IsNullOrEmpty(_HourKey))
                {
                    Application.Cache.AddReplace(RunOption,RunOption.Page.Header,_HourKey,Html);
                }
                break;
        }
        // The size and count totals grow on every call that passes the status and content check,
        // whatever the cache mode.
        Application.CachingSize +=Html.Length;
        Application.CachingCount +=1;

        }
        return Html;
    }
    /// <summary>
    /// Resolves an object id from its ObjectCode among non-deleted rows and reports the outcome
    /// through Message; ImportObject and Load rely on the message type to tell "found", "not found"
    /// and other failures apart.
    /// </summary>
    internal static int GetByCode(AdvUser User, RunOption RunOption,string ObjectCode, out ActionMessage Message)
    {
        if (!string.IsNullOrEmpty(ObjectCode) )
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "Objects"))
            {
                Sql.Output = "ObjectId";
                Sql.Append("ObjectCode", ObjectCode, FieldType.Text, "=");
                Sql.Append("Deleted", false, FieldType.Boolean);
                SqlResult _Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ObjectId");
                if (_Result.ResultType == ResultType.Success)
                {
                    // A successful query whose value does not parse as an int still reports
                    // Success but returns 0.
                    if(int.TryParse(_Result.ToString(),out int _Id))
                    {
                        Message =new ActionMessage(ResultType.Success,Messages.Success);
                        return _Id;
                    }
                    else
                    {
                        Message =new ActionMessage(ResultType.Success,Messages.Success);
                        return 0;
                        
                    }
                   
                }
                else
                {
                    // A failed query passes its own result type (for example a not-found result)
                    // and note through to the caller.
                    Message = new ActionMessage(_Result.ResultType, Code.Message(_Result.ResultType), _Result.Note, null);
                    return 0;
                }
            }
        }
        else
        {
             // An empty code returns 0 with an error message without querying.
             Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness , "",null);
                return 0;
        }
    }
    /// <summary>
    /// Opens every non-deleted, typed object (ObjectType&gt;0) of the given program as a full
    /// AdvObject, including permissions and access rows; rows whose ObjectId does not parse are
    /// skipped.
    /// </summary>
    public static AdvObjects Opens(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectsInfo"))
        {
            Sql.SqlOption.MaxCount = -1;
            Sql.Append("ProgramId", SelectProgram.ProgramId, FieldType.int4, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            Sql.AppendQuery("(ObjectType>0)", "and");
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                AdvObjects _Objects = new AdvObjects();
                while (Data.Read())
                {
                    if (int.TryParse(Data["ObjectId"].ToString(), out int _ObjectId))
                    {
                        // Each row triggers a separate Open, which runs one query per child table,
                        // so the cost grows with both the number of objects and the number of
                        // child tables.
                        _Objects.Add(Open(User, RunOption, _ObjectId, true, true));
                    }
                }
                return _Objects;
            }
        }
    }
    /// <summary>
    /// Lists the typed, non-base, non-deleted objects of a program ordered by title, either as
    /// fully opened objects (LoadObject true) or as header-only objects built straight from each
    /// row.
    /// </summary>
    public static AdvObjects Loads(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram, bool LoadObject, bool HasPermission, bool HasAccess, bool HasPolicy)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectsInfo"))
        {
            Sql.SqlOption.MaxCount = -1;
            // When full objects are wanted only the id columns are read here, because Open reloads
            // everything else; otherwise all columns are read so Load can fill the object from the
            // row.
            if (LoadObject)
            {
                // ObjectCategory is exposed as ParentId so the rows can be arranged as a tree
                // under their categories.
                Sql.Output = "ObjectId,ObjectName,ObjectTitle,ObjectHash,ObjectCategory as ParentId";
            }
            else
            {
                Sql.Output = "*,ObjectCategory as ParentId";
            }
            Sql.Append("ProgramId", SelectProgram.ProgramId, FieldType.int4, "=");
            Sql.AppendQuery("(ObjectType>0)and(ObjectBase=0)and(Deleted=0)", "and");
            Sql.OrderBy = "ObjectTitle";
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                AdvObjects _Objects = new AdvObjects();
                while (Data.Read())
                {
                    
                        if (LoadObject)
                        {
                            if (int.TryParse(Data["ObjectId"].ToString(), out int _ObjectId))
                            {
                                _Objects.Add(Open(User, RunOption, _ObjectId, HasPermission,  HasAccess));
                            }
                        }
                        else
                        {
                            // Objects built this way have no child collections; Load is given only
                            // the row details, and its message is not checked, so a row that fails
                            // to load adds a null entry.
                            _Objects.Add(Load(User, RunOption,Data.RowToDetail(),out ActionMessage Message));
                        }
                    
                }
                return _Objects;
            }
        }
    }
    /// <summary>
    /// Returns the raw rows of a program's typed, non-base objects with their category as ParentId,
    /// ordered by title.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId, int ObjectCategoryId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectsInfo"))
        {
            Sql.SqlOption.MaxCount = -1;
            Sql.Output = "ObjectId,ObjectName,ObjectTitle,ObjectCategory as ParentId";
            Sql.Append("ProgramId", ProgramId, FieldType.int4, "=");
            Sql.AppendQuery("(ObjectType>0)and(ObjectBase=0)and(Deleted=0)", "and");
            Sql.OrderBy = "ObjectTitle";
           
            return Application.Query.ExecSQL(User,RunOption, Sql.SqlOption, Sql.Create());
            
        }
    }
    /// <summary>
    /// Returns every column of one non-deleted object row from ObjectsInfo; Renew and
    /// SaveObjectText read ObjectPlatform, ObjectName and ObjectBase from it.
    /// </summary>
    public static AdvData LoadObject(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectsInfo"))
        {
            Sql.Output = "*";
            Sql.Append("ObjectId", ObjectId, FieldType.int4, "=");
            Sql.Append("deleted", false, FieldType.Boolean);
                    return Application.Query.ExecSQL(User,RunOption, Sql.SqlOption, Sql.Create());
        }
    }
    /// <summary>
    /// Returns the ObjectCode of a non-deleted object, or an empty string when no business is
    /// resolved or the lookup fails; ObjectToJson uses it to turn a parent id into a portable code.
    /// </summary>
    internal static string GetCode(AdvUser User, RunOption RunOption, int ObjectId)
    {
        if(User.Business(RunOption)!=null)
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "Objects"))
        {
            Sql.Output = "ObjectCode";
            Sql.Append("ObjectId", ObjectId, FieldType.int4, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
                 SqlResult _Result = Application.Query.ExecSQLScaler(User, RunOption,Sql.SqlOption, Sql.Create(), "ObjectCode");
                    if (_Result.ResultType == ResultType.Success)
                    {
                        
                        return _Result.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
        }
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Checks that a request may change an object: the ObjectId detail must be present, must be
    /// numeric and must not belong to a locked object, in that order; on success ObjectId holds the
    /// parsed id and Message is a Success result.
    /// </summary>
    public static bool CheckAbility(AdvUser User, RunOption RunOption, Parameters BaseDetail, out int ObjectId, out ActionResult Message)
    {
        ObjectId = 0;
        if (BaseDetail["ObjectId"] == null)
        {
            Message = UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Error, Messages.ErrorFindObject, new System.Enum[] { Suggestions.TryAgain }, "", "");
            return false;
        }
        else
        {
            // A non-numeric id leaves ObjectId at 0 because TryParse writes 0 on failure.
            if (!int.TryParse(BaseDetail["ObjectId"].ToString(), out ObjectId))
            {
                Message = UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title( Titles.Error), "Can not ObjectId is Number", "", "", "");
                return false;
            }
            else
            {

                // Only after the id parses is the lock state read from the database, so a bad id
                // never costs a query.
                if (CheckLock(User, RunOption, ObjectId))
                {
                    Message = UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title( Titles.Error), "Can Not Change :Lock", "", "", "");
                    return false;
                }
                else
                {
                    Message = new ActionResult(ResultType.Success);
                    return true;
                }


            }

        }
    }
    /// <summary>
    /// Reads ObjectLock for a non-deleted object; id 0 is treated as "not locked" without querying,
    /// and the column value is interpreted by Code.CheckBoolean.
    /// </summary>
    public static bool CheckLock(AdvUser User, RunOption RunOption, int ObjectId)
    {
        if (ObjectId != 0)
        {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                return Code.CheckBoolean(Application.Query.ExecSQLScaler(User, RunOption, Option, "Select top 1 ObjectLock from Objects where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)", "ObjectLock").Result.ToString());
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Returns the ProgramId that owns an object, or -1 for id 0 without querying;
    /// SaveObjectHistory uses it to tag each history row.
    /// </summary>
    public static int GetObjectProgram(AdvUser User, RunOption RunOption, int ObjectId)
    {
        
        if (ObjectId != 0)
        {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                return (int)Application.Query.ExecSQLScaler(User, RunOption, Option, "Select top 1 ProgramId from Objects where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)", "ProgramId").ResultId;
            }
        }
        else
        {
            return -1;
        }
    }
    /// <summary>
    /// Gets or creates an object type by name: an existing non-deleted type is matched ignoring
    /// case, and if none exists a new ObjectTypes row is inserted with the given platform and name
    /// and its new id is returned.
    /// </summary>
    public static int GetObjectType(AdvUser User, RunOption RunOption, string ObjectType, string ObjectPlatform)
    {
        
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                 // Both sides are lowercased, so "Page" and "page" resolve to the same type.
                 string _TypeId=Application.Query.ExecSQLScaler(User, RunOption, Option, "select ObjectTypeId from ObjectTypes where (lower(ObjectTypeName)=" + Code.Quote(ObjectType.ToLower(), "'") + ")and(deleted=0)", "ObjectTypeId").Result.ToString();
                 if(!string.IsNullOrEmpty(_TypeId))
                 {
                     return Convert.ToInt32(_TypeId);
                 }
                 else
                 {
                        using (JsonList Json = new JsonObject())
                        {
                            Json.Add("ObjectPlatform",ObjectPlatform);
                            Json.Add("ObjectTypeName",ObjectType);
                            // The insert's ResultId is the new ObjectTypeId; if the insert fails,
                            // whatever ResultId holds is converted and returned.
                            return Convert.ToInt32(Application.Query.ProInsert(User, RunOption, Option,"ObjectTypes", Json,"ObjectTypeId").ResultId);
                        }
                   
                 }
            }
       
    }
    /// <summary>
    /// Returns the name of a non-deleted object type by id, as text; Load uses it to map a numeric
    /// type to UltraObjectType.
    /// </summary>
    public static string GetObjectTypeName(AdvUser User, RunOption RunOption, int ObjectTypeId)
    {
        
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQLScaler(User, RunOption, Option, "select ObjectTypeName from ObjectTypes where (ObjectTypeId="+ObjectTypeId+")and(deleted=0)", "ObjectTypeName").Result.ToString();
            }
        
    }
    /// <summary>
    /// Gets or creates an object category by group name within a program: a case-insensitive match
    /// returns the existing id, otherwise a new category is inserted with the name as both name and
    /// title, order 0, and not deleted.
    /// </summary>
    public static int GetObjectCategory(AdvUser User, RunOption RunOption,int ProgramId, string GroupName)
    {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
             {
                 string _ObjectId=Application.Query.ExecSQLScaler(User, RunOption, Option, "select ObjectCategoryId from ObjectCategories where (lower(GroupName)=" + Code.Quote(GroupName.ToLower(), "'") + ")and(ProgramId=" + ProgramId + ")and(Deleted=0)", "ObjectCategoryId").Result.ToString();
                 if(!string.IsNullOrEmpty(_ObjectId))
                 {
                     return Convert.ToInt32(_ObjectId);
                 }
                 else
                 {
                        using (JsonList Json = new JsonObject())
                        {
                            Json.Add("GroupName",GroupName);
                            Json.Add("GroupTitle",GroupName);
                            Json.Add("GroupOrder","0",FieldType.int4);
                            Json.Add("ProgramId",ProgramId.ToString(),FieldType.int4);
                            Json.Add("Deleted","false",FieldType.Boolean);
                            return Convert.ToInt32(Application.Query.ProInsert(User, RunOption, Option,"ObjectCategories", Json,"ObjectCategoryId").ResultId);
                        }
                   
                 }
             }
    }
    /// <summary>
    /// Validates and saves one ObjectDetails row: the name must be non-empty and pass
    /// Code.CheckName, and no other non-deleted detail of the same object and parent may share it;
    /// then the row is updated when ObjectDetailId is set or inserted otherwise.
    /// </summary>
    public static SqlResult SaveObjectOrganism(AdvUser User, RunOption RunOption, AdvObjectOrganism Item)
    {
        SqlResult _Result = new SqlResult();
        if (string.IsNullOrEmpty(Item.DetailName))
        {
            _Result.ResultType = ResultType.InvalidInput;
            _Result.Note = User.Message(Messages.ErrorNameIsEmpty);
            return _Result;
        }
        if (!Code.CheckName(Item.DetailName))
        {
            _Result.ResultType = ResultType.Error;
            _Result.Note = User.Message(Messages.ErrorNameIsNotValid);
            return _Result;
        }
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // The duplicate check ignores case and, for an existing detail, excludes the detail
            // itself so saving it unchanged is not reported as a clash.
            StringBuilder _Query = new StringBuilder("and(lower(DetailName)=" + Code.Quote(Item.DetailName.ToLower(), "'") + ")");
            if (Item.ObjectDetailId != 0)
            {
                _Query.Append("and(ObjectDetailId<>" + Item.ObjectDetailId + ")");
            }
            // Uniqueness is scoped to siblings: the same name may appear under a different
            // ParentId or a different object.
            if (!string.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, Option, "Select ObjectDetailId from ObjectDetails where (Deleted=0)and(ObjectId=" + Item.ObjectId + ")and(ParentId=" + Item.ParentId + ")" + _Query, "ObjectDetailId").Result.ToString()))
            {
                _Result.ResultType = ResultType.Existing;
                _Result.Note = User.Message(Messages.ErrorExistData);
                return _Result;
            }

            using (JsonList _Data = new JsonArray())
            {
                _Data.Add("ObjectId", Item.ObjectId, FieldType.int4);
                _Data.Add("ParentId", Item.ParentId, FieldType.int4);
                _Data.Add("DetailName", Code.Trim(Item.DetailName));
                _Data.Add("DetailTitle", Code.Trim(Item.DetailTitle));
                // The item's ElementId is stored in the DetailType column.
                _Data.Add("DetailType", Item.ElementId, FieldType.int4);
                _Data.Add("DetailAction", Item.DetailAction);
                _Data.Add("DetailValue", Item.DetailValue);
                _Data.Add("Deleted", "false", FieldType.Boolean);
                if (Item.ObjectDetailId != 0)
                {
                    // On update the id is added with FieldType.all and named as the key column for
                    // ProUpdate.
                    _Data.Add("ObjectDetailId", Item.ObjectDetailId.ToString(), FieldType.all);
                _Result = Application.Query.ProUpdate(User, RunOption, Option, "ObjectDetails", _Data, "ObjectDetailId");
                }
                else
                {
                _Result = Application.Query.ProInsert(User, RunOption, Option, "ObjectDetails", _Data, "ObjectDetailId");
                if(_Result.ResultType==ResultType.Success)
                {
                    // After a successful insert the new id is written back to the item, so a later
                    // save of the same item becomes an update.
                    Item.ObjectDetailId= (int)_Result.ResultId;
                }}
            }
        }
        
        return _Result;
    }
    /// <summary>
    /// Appends a row to logs.ObjectHistories recording who changed what: the owning program,
    /// object, user, web log, history type, the id and name of the changed record, and its JSON
    /// value, stamped with the database's current time.
    /// </summary>
    public static SqlResult SaveObjectHistory(AdvUser User, RunOption RunOption, int ObjectId, ObjectHistoryType HistoryType, int HistoryDataId, string HistoryName, Json HistoryValue)
    {
        SqlResult _Result = new SqlResult();
        using (JsonList _Data = new JsonObject())
        {
            // The program is looked up from the object id, so an ObjectId of 0 (as SaveObjectType
            // passes) stores ProgramId -1.
            _Data.Add("ProgramId", GetObjectProgram(User, RunOption, ObjectId), FieldType.int4);
            _Data.Add("ObjectId", ObjectId, FieldType.int4);
            _Data.Add("UserId", User.UserId, FieldType.int4);
             _Data.Add("WeblogId", User.WebLogId, FieldType.int4);
            _Data.Add("HistoryType", (int)HistoryType, FieldType.int4);
            _Data.Add("HistoryDataId", HistoryDataId, FieldType.int4);
            // "getdate()" is passed with FieldType.now, so the timestamp comes from the database
            // rather than from this server's clock.
            _Data.Add("HistoryDate","getdate()",FieldType.now);
            _Data.Add("HistoryName",HistoryName,FieldType.Text);
            _Data.Add("HistoryValue",HistoryValue,FieldType.Text);
            _Data.Add("Deleted", "0",FieldType.Boolean);
                using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                 // LogSave is turned off for this insert so writing history does not itself create
                 // another log entry.
                 Option.LogSave=false;
                _Result = Application.Query.ProInsert(User, RunOption, Option, "logs.ObjectHistories", _Data, "ObjectHistoryId");
            }
        }
       
        return _Result;
    }

    /// <summary>
    /// Validates and saves one object row, creating it when ObjectId is 0 or -1 and updating it
    /// otherwise; on success it may grant default access for a new object and, when ReNew is true,
    /// refreshes the object in the running application.
    /// </summary>
    public static SqlResult SaveObject(AdvUser User, RunOption RunOption, AdvObject Object, bool ReNew)
    {
        int _ProgramId = Object.ProgramId;
        // Code.UserProgram stands for "the current user's program" and is replaced by the user's
        // real ProgramId before anything is checked or written.
        if (Object.ProgramId == Code.UserProgram) { _ProgramId = User.ProgramId; }
        
        
         
            // Untyped objects (ObjectType 0 or less) are saved either under the platform program,
            // when the object already belongs to it, or under program 0; for example an untyped
            // object with ProgramId 15 is stored with ProgramId 0.
            if (Object.ObjectType <= 0)
            {
                if (Object.ProgramId == Platform.PlatformId)
                {
                    _ProgramId = Platform.PlatformId;
                }
                else
                {
                    _ProgramId = 0;
                }
            }
        
        SqlResult _Result = new SqlResult();
        // Checks run cheapest first: name present, name well formed, code unique, name unique, URL
        // valid and unique, then the base-object rules; the first failure returns without writing
        // anything.
        if (string.IsNullOrEmpty(Object.ObjectName))
        {
            _Result.ResultType = ResultType.InvalidInput;
            _Result.Note = User.Message(Messages.ErrorNameIsEmpty);
            return _Result;
        }
        if (!Code.CheckName(Object.ObjectName))
        {
            _Result.ResultType = ResultType.Error;
            _Result.Note = User.Message(Messages.ErrorNameIsNotValid);
            return _Result;
        }
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // GuidCode checks that no other object (by ObjectId) already uses this ObjectCode; its
            // message is combined with ErrorExistCode and the code itself in the note.
            using (GuidCode _CheckCode = new GuidCode("Objects", Object.ObjectCode))
            {
                if (!_CheckCode.CheckExist(User, RunOption, "ObjectId", Object.ObjectId, "ObjectCode", out ActionMessage Message))
                {
                    _Result.ResultType = Message.ResultType;
                    _Result.Note = User.Message(Message.Message) + " "+User.Message(Messages.ErrorExistCode) + " " + Object.ObjectCode;
                    return _Result;
                }
            }
            // Names must be unique within the resolved program plus the shared programs 0 and -1,
            // excluding the object itself; this comparison is exact, unlike the case-insensitive
            // lookups elsewhere.
            using (AdvData _Data =Application.Query.ExecSQL(User,RunOption, Option, "Select ObjectId from Objects where (ObjectId!=" + Object.ObjectId + ")and(ObjectName=" + Code.Quote(Object.ObjectName, "'") + ")and((ProgramId=" + _ProgramId + ")or(ProgramId in (0,-1)))and(Deleted=0)"))
            {
                if (!_Data.Empty())
                {
                    _Result.ResultType = ResultType.Existing;
                    _Result.Note = User.Message(Messages.ErrorExistData)+" ObjectName:"+Object.ObjectName;
                    return _Result;
                }
            }

            // A URL is optional, but when given it must pass Code.CheckUrl and must not be used by
            // any other non-deleted object in any program.
            if (!string.IsNullOrEmpty(Object.ObjectUrl))
            {
                if(!Code.CheckUrl(Object.ObjectUrl))
                {
                   _Result.ResultType = ResultType.Error;
                    _Result.Note = User.Message(Messages.ErrorValidateUrl)+" ObjectUrl:"+Object.ObjectUrl;
                    return _Result;
                }
                using (AdvData _Data =Application.Query.ExecSQL(User,RunOption, Option, "Select ObjectId from Objects where (ObjectId!=" + Object.ObjectId + ")and(ObjectUrl=" + Code.Quote(Object.ObjectUrl, "'") + ")and(Deleted=0)"))
                {
                    if (!_Data.Empty())
                    {
                        _Result.ResultType = ResultType.Existing;
                        _Result.Note = User.Message(Messages.ErrorExistUrl)+" ObjectUrl:"+Object.ObjectUrl;
                        return _Result;
                    }
                }
            }

            // Untyped objects must correspond to a registered base action, web service or web app;
            // names listed in PlatformObject or PlatformAppObject are accepted for actions and
            // apps without a registry lookup, while web services always need a registered base
            // service.
            if (Object.ObjectType <= 0)
            {
                if (Object.ObjectPlatform==ObjectPlatform.Action)
                {
                    if (!Enum.GetNames(typeof(PlatformObject)).ToList().Contains(Object.ObjectName, StringComparer.OrdinalIgnoreCase))
                    {
                        // A registered action whose ActType list exists but lacks ActionType.Base
                        // is rejected; an action with a null ActType list passes.
                        ActionItem _Action = Application.Actions[_ProgramId, Object.ObjectName];
                        if (_Action == null)
                        {
                            _Result.ResultType = ResultType.Error;
                            _Result.Note = User.Message(Messages.ErrorObjectIsNotSystemic);
                            return _Result;
                        }
                        else if (_Action.ActType != null && Array.IndexOf(_Action.ActType, ActionType.Base) == -1)
                        {
                            _Result.ResultType = ResultType.Error;
                            _Result.Note = User.Message(Messages.ErrorObjectIsNotBase);
                            return _Result;
                        }
                    }
                }
                else if(Object.ObjectPlatform==ObjectPlatform.WebService)
                {
                    ActionItem _Action = Application.WebServices[_ProgramId, Object.ObjectName];
                    // For web services, an entry with no ActType list does not count as base, so
                    // the branch differs from the action and app branches.
                    if (_Action != null && _Action.ActType != null && Array.IndexOf(_Action.ActType, ActionType.Base) >= 0)
                    {}
                    else
                    {
                            _Result.ResultType = ResultType.Error;
                            _Result.Note = User.Message(Messages.ErrorServiceIsNotBase);
                            return _Result;
                    }
                }
                else
                {
                    if (!Enum.GetNames(typeof(PlatformAppObject)).ToList().Contains(Object.ObjectName, StringComparer.OrdinalIgnoreCase))
                    {
                        ActionItem _Action = Application.WebApps[_ProgramId, Object.ObjectName];
                    if (_Action == null)
                    {
                        _Result.ResultType = ResultType.Error;
                        _Result.Note = User.Message(Messages.ErrorObjectIsNotSystemic);
                        return _Result;
                    }
                    else if (_Action.ActType != null && Array.IndexOf(_Action.ActType, ActionType.Base) == -1)
                    {
                        _Result.ResultType = ResultType.Error;
                        _Result.Note = User.Message(Messages.ErrorObjectIsNotBase);
                        return _Result;
                    }
                    }
                }
            }
            else
            {
                // Typed objects may not take over a base name: a name from the platform enums is
                // allowed only for the application's own program and only when ObjectBase is set,
                // and a name already registered as a base action, service or app is refused.
                if (Object.ObjectPlatform == ObjectPlatform.Action)
                {
                    if (Enum.GetNames(typeof(PlatformObject)).ToList().Contains(Object.ObjectName, StringComparer.OrdinalIgnoreCase))
                    {
                        // A program other than the application program using a platform object
                        // name is reported as Existing with ErrorObjectIsBase.
                        if (Object.ProgramId != Application.ApplicationProgram.ProgramId)
                        {
                            _Result.ResultType = ResultType.Existing;
                            _Result.Note = User.Message(Messages.ErrorObjectIsBase);
                            return _Result;
                        }
                        else
                        {
                            if (Object.ObjectBase)
                            {
                            }
                            else
                            {
                                _Result.ResultType = ResultType.Error;
                                _Result.Note = User.Message(Messages.ErrorObjectIsNotBase);
                                return _Result;
                            }
                        }
                    }
                    else
                    {
                        ActionItem _Action = Application.Actions[_ProgramId, Object.ObjectName];
                        if (_Action != null)
                        {
                            if (_Action.ActType != null && Array.IndexOf(_Action.ActType, ActionType.Base) >= 0)
                            {
                                _Result.ResultType = ResultType.Existing;
                                _Result.Note = User.Message(Messages.ErrorObjectIsBase);
                                return _Result;
                            }
                        }
                    }
                }
                else if(Object.ObjectPlatform == ObjectPlatform.WebService)
                {
                    if (Enum.GetNames(typeof(PlatformServiceObject)).ToList().Contains(Object.ObjectName, StringComparer.OrdinalIgnoreCase))
                    {
                        if (Object.ProgramId != Application.ApplicationProgram.ProgramId)
                        {
                            _Result.ResultType = ResultType.Existing;
                            _Result.Note = User.Message(Messages.ErrorServiceIsBase);
                            return _Result;
                        }
                        else
                        {
                            if (Object.ObjectBase)
                            {
                            }
                            else
                            {
                                _Result.ResultType = ResultType.Error;
                                _Result.Note = User.Message(Messages.ErrorObjectIsNotBase);
                                return _Result;
                            }
                        }
                    }
                    else
                    {
                        ActionItem _Action = Application.WebServices[_ProgramId, Object.ObjectName];
                        if (_Action != null)
                        {
                            if (_Action.ActType != null && Array.IndexOf(_Action.ActType, ActionType.Base) >= 0)
                            {
                                _Result.ResultType = ResultType.Error;
                                _Result.Note = User.Message(Messages.ErrorServiceIsBase);
                                return _Result;
                            }
                        }
                    }
                }
                else
                {
                    if (Enum.GetNames(typeof(PlatformAppObject)).ToList().Contains(Object.ObjectName, StringComparer.OrdinalIgnoreCase))
                    {
                        if (Object.ProgramId != Application.ApplicationProgram.ProgramId)
                        {
                            _Result.ResultType = ResultType.Existing;
                            _Result.Note = User.Message(Messages.ErrorAppIsBase);
                            return _Result;
                        }
                        else
                        {
                            if (Object.ObjectBase)
                            {
                            }
                            else
                            {
                                _Result.ResultType = ResultType.Error;
                                _Result.Note = User.Message(Messages.ErrorObjectIsNotBase);
                                return _Result;
                            }
                        }
                    }
                    else
                    {
                        ActionItem _Action = Application.WebApps[_ProgramId, Object.ObjectName];
                        if (_Action != null)
                        {
                            if (_Action.ActType != null && Array.IndexOf(_Action.ActType, ActionType.Base) >= 0)
                            {
                                 _Result.ResultType = ResultType.Error;
                                _Result.Note = User.Message(Messages.ErrorAppIsBase);
                                return _Result;
                            }
                        }
                    }
                }

            }
            // Before an existing object is overwritten, its JSON form as passed in is written to
            // the history, so every update leaves a record; new objects get no history row.
            if (Object.ObjectId != 0 && Object.ObjectId!=-1)
            {
                Json _Object = ObjectToJson(User, RunOption, Object, out ActionMessage Message);
                SaveObjectHistory(User, RunOption, Object.ObjectId, ObjectHistoryType.Object, Object.ObjectId, "Object", _Object);
            }
            using (JsonList _Data = new JsonObject())
            {
                _Data.Add("ProgramId", _ProgramId.ToString(), FieldType.int4);
                _Data.Add("ObjectParent", Object.ObjectParent.ToString(), FieldType.int4);
                _Data.Add("ObjectName", Code.Trim(Object.ObjectName));
                if (Object.ObjectTitle != null) { _Data.Add("ObjectTitle", Object.ObjectTitle.ToString()); }
                // An object without a code receives a new GUID code here, and the code is written
                // back to the object, so the caller sees the generated value.
                if (string.IsNullOrEmpty(Object.ObjectCode))
                {
                    Object.ObjectCode = Code.GetGuid(0, "");
                }
                _Data.Add("ObjectCode", Object.ObjectCode, FieldType.Text);
                _Data.Add("ObjectHash", Object.ObjectHash, FieldType.Text);
                _Data.Add("ObjectType", Object.ObjectType, FieldType.int4);
                _Data.Add("ObjectStructure", Object.ObjectStructure, FieldType.Text);
                _Data.Add("ObjectPlatform", (int)Object.ObjectPlatform, FieldType.int4);
                _Data.Add("ObjectModel", Object.ObjectModel , FieldType.int4);
                _Data.Add("ObjectSecurity",(int) Object.ObjectSecurity, FieldType.int4);
                _Data.Add("ObjectCategory", Object.ObjectCategory, FieldType.int4);
                _Data.Add("ObjectTag", Object.ObjectTag, FieldType.int4);
                _Data.Add("ObjectQuery", Object.ObjectQuery, FieldType.Text);
                _Data.Add("ObjectImg", Object.ObjectImg, FieldType.Text);
                if (Object.ObjectValue != null) { _Data.Add("ObjectValue", Object.ObjectValue.ToString()); }
                _Data.Add("ObjectCss", Object.ObjectCss, FieldType.Text);
                _Data.Add("ObjectJava", Object.ObjectJava, FieldType.Text);
                _Data.Add("ObjectContent", Object.ObjectContent, FieldType.Text);
                _Data.Add("ObjectUrl", Object.ObjectUrl, FieldType.Text);
                _Data.Add("ObjectNote", Object.ObjectNote, FieldType.Text);
                _Data.Add("ObjectOrder", Object.ObjectOrder, FieldType.int4);
                _Data.Add("ObjectNormal", Object.ObjectNormal, FieldType.Boolean);
                _Data.Add("ObjectSystem", Object.ObjectSystem, FieldType.Boolean);
                _Data.Add("ObjectBase", Object.ObjectBase, FieldType.Boolean);
                _Data.Add("ObjectDevelop", Object.ObjectDevelop, FieldType.Boolean);
                _Data.Add("ObjectAdmin", Object.ObjectAdmin, FieldType.Boolean);
                _Data.Add("ObjectHidden", Object.ObjectHidden, FieldType.Boolean);
                _Data.Add("ObjectTools", Object.ObjectTools, FieldType.Boolean);
                
                
                // ObjectObject and ObjectNotification are added without a field type.
                _Data.Add("ObjectObject",Object.ObjectObject);
                _Data.Add("ObjectNotification",Object.ObjectNotification);
                
                
                _Data.Add("ObjectSearch", Object.ObjectSearch, FieldType.Boolean);
               _Data.Add("ObjectSiteMap",Object.ObjectSiteMap, FieldType.Boolean);
                _Data.Add("ObjectOption", Object.ObjectSetting, FieldType.Boolean);
                _Data.Add("ObjectWidget", Object.ObjectWidget, FieldType.Boolean);
                _Data.Add("ObjectSpecial", Object.ObjectSpecial, FieldType.int4);
                _Data.Add("ObjectDebug", Object.ObjectDebug, FieldType.Boolean);
                _Data.Add("ObjectSecure", Object.ObjectSecure, FieldType.Boolean);
                _Data.Add("ShowPage", Object.ShowPage, FieldType.Boolean);
                _Data.Add("ObjectThemes", Object.ObjectThemes, FieldType.int4);
                _Data.Add("ObjectTheme",Object.ObjectTheme, FieldType.Text);
                _Data.Add("ObjectCache", (int)Object.ObjectCache, FieldType.int4);
                _Data.Add("ObjectHelpType", Object.ObjectHelpType, FieldType.int4);
                _Data.Add("ObjectHelp", Object.ObjectHelp, FieldType.Text);
                _Data.Add("ObjectBoardingType",  Object.ObjectBoardingType, FieldType.int4);
                _Data.Add("ObjectBoarding",  Object.ObjectBoarding);
                _Data.Add("ObjectGlobal", Object.ObjectGlobal, FieldType.Boolean);
                _Data.Add("ObjectSecure", Object.ObjectSecure, FieldType.Boolean);
                _Data.Add("ObjectTrust", Object.ObjectTrust, FieldType.Boolean);

                // A status of 0 is stored as 1, so saved objects never keep status 0; ObjectToJson
                // applies the same rule.
                if (Object.ObjectStatus != 0)
                {
                    _Data.Add("ObjectStatus", Object.ObjectStatus, FieldType.int4);
                }
                else
                {
                    _Data.Add("ObjectStatus", "1", FieldType.int4);
                }
                _Data.Add("Deleted", false, FieldType.Boolean);
                // ObjectId -1 is treated like 0, which lets ImportObject mark an object as new by
                // setting -1.
                if (Object.ObjectId != 0 && Object.ObjectId!=-1)
                {
                    _Data.Add("ObjectId", Object.ObjectId, FieldType.all);
                    _Result = Application.Query.ProUpdate(User, RunOption, Option, "Objects", _Data, "ObjectId");
                }
                else
                {
                    _Result = Application.Query.ProInsert(User, RunOption, Option, "Objects", _Data, "ObjectId");
                    // The new id is copied back onto the object right after the insert, and the
                    // code below uses it for the access row and the renew step.
                    Object.ObjectId = Convert.ToInt32(_Result.ResultId);
                    // A newly inserted object with no ProgramAccess row yet gets one granting
                    // view, insert, edit and delete to the first application role, when a role
                    // exists; without a role the access row is saved with no role id.
                    if (_Result.ResultType == ResultType.Success && !Application.Query.ExistRecord(User, RunOption, Option, "ProgramAccess", "ObjectId", Object.ObjectId.ToString()))
                    {
                            using (ProgramAccess _Access = new ProgramAccess())
                            {
                                _Access.ObjectId = Object.ObjectId;
                                _Access.ProgramId = _ProgramId;
                                ApplicationRole _Role = Application.ApplicationInfo.Roles.GetIndex(0);
                                if (_Role != null) { _Access.ApplicationRoleId = _Role.ApplicationRoleId; }
                                _Access.CanView = true;
                                _Access.CanInsert = true;
                                _Access.CanEdit = true;
                                _Access.CanDelete = true;
                                ProgramAccessHandler.SaveAccess( User, RunOption, _Access);
                            }
                    }
                }
            }
            // ReNew refreshes the running application after the write: base objects go through
            // RenewBase, others through Renew with the resolved program.
            if (ReNew)
            {
                if (Object.ObjectBase)
                {
                   RenewBase(User, RunOption, Object.ObjectId,true);
                }
                else
                {
                    Renew(User, RunOption, _ProgramId, Object.ObjectId,true);
                }
            }
        }
        return _Result;
    }
    /// <summary>
    /// Recomputes the object's hash from its full JSON export (SaveToJson) and stores it with the
    /// current time; ObjectHash receives the new hash, or an empty string when the export fails.
    /// </summary>
    public static SqlResult UpdateObjectHash(AdvUser User, RunOption RunOption, AdvObject Object, out string ObjectHash)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            using (JsonList _Data = new JsonArray())
            {
                using (Json _Input = SaveToJson(User, RunOption, Object, out ActionMessage Message))
                {
                if(_Input!=null)
                {
                    // The hash is the MD5 of the exported JSON serialized as an object, so any
                    // change to the object or to any exported child collection yields a new hash.
                    ObjectHash = Code.Md5(_Input.SaveToJson(DataType.Object));


                    _Data.Add("ObjectId", Object.ObjectId, FieldType.all);
                    _Data.Add("UpdateDate", DateTime.Now, FieldType.datetime);
                    _Data.Add("ObjectHash", ObjectHash, FieldType.Text);
                    return Application.Query.ProUpdate(User, RunOption, Option, "Objects", _Data, "ObjectId");
                }
                else
                {
                    ObjectHash = "";
                    // On export failure the note from SaveToJson's message is returned inside an
                    // Error result and nothing is written.
                    return new SqlResult(ResultType.Error,-1,Message.Note.ToString());
                }
                }

            }

        }
    }

    /// <summary>
    /// Reloads an object without permissions or access rows, refreshes its hash and then updates
    /// the owning program's edition; returns false when IsUpdate is false, the object cannot be
    /// opened, or either step fails.
    /// </summary>
    private static bool UpdateObject(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, bool IsUpdate)
    {
        
        if (IsUpdate)
        {
            using (AdvObject _Object = Open(User, RunOption, ObjectId, false,false))
            {
            if (_Object != null)
            {
                SqlResult _Result ;
                _Result = UpdateObjectHash(User, RunOption, _Object, out string _Hash);
                if (_Result.ResultType == ResultType.Success )
                {
                    // The edition is updated only for a program present in Application.Programs;
                    // when it is absent the hash result alone decides the outcome.
                    if(Application.Programs[ProgramId]!=null)
                    {
                        _Result =ProgramHandler.UpdateEdition(User, RunOption,Application.Programs[ProgramId]);
                    }
                }
                if (_Result.ResultType != ResultType.Success)
                {
                    // Any failure is logged under the Renew title before returning false.
                    Application.Savelog(User, RunOption, LogType.Path, ResultType.None, Application.Title(Titles.Renew), User.Message(Messages.ErrorFindItem) + "Field", User.Message(Messages.ErrorFindItem) + "ObjectPlatform in ObjectsInfo");
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Brings the running application in line with the stored object: updates its hash and program
    /// edition, reloads its row, renews the matching registry by platform, clears the page cache
    /// and access lists, then re-initialises the object. Returns false for id 0 or when the row
    /// cannot be read.
    /// </summary>
    public static bool Renew(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, bool IsUpdate)
    {
        if (ObjectId != 0)
        {
            // The hash and edition update runs first and its result is not checked, so a renew
            // continues even when that step fails.
            UpdateObject(User, RunOption, ProgramId, ObjectId, IsUpdate);
                    using (AdvData _Data = LoadObject(User,RunOption, ObjectId))
                    {
                        if (_Data.Read())
                        {
                            int _ObjectPlatform = 0;
                            // A row without ObjectPlatform is logged and keeps platform value 0,
                            // which the switch below then handles like any other value.
                            if (_Data["ObjectPlatform"] != null)
                            {
                                int.TryParse(_Data["ObjectPlatform"].ToString(), out _ObjectPlatform);
                            }
                            else
                            {
                                Application.Savelog(User, RunOption, LogType.Path, ResultType.None, Application.Title(Titles.Renew), User.Message(Messages.ErrorFindItem) + "Field", User.Message(Messages.ErrorFindItem) + "ObjectPlatform in ObjectsInfo");
                            }
                            // WebService, WebApp and WebFrame objects renew their own registries;
                            // every other platform value renews Application.Actions.
                            switch ((ObjectPlatform)_ObjectPlatform)
                            {
                                case ObjectPlatform.WebService:
                                    Application.WebServices.Renew(ProgramId, _Data["ObjectName"].ToString());
                                    break;
                                case ObjectPlatform.WebApp:
                                    Application.WebApps.Renew(ProgramId, _Data["ObjectName"].ToString());
                                    break;
                                case ObjectPlatform.WebFrame:
                                    Application.WebFrames.Renew(ProgramId, _Data["ObjectName"].ToString());
                                    break;
                                default:
                                    Application.Actions.Renew(ProgramId, _Data["ObjectName"].ToString());
                                    break;
                            }
                            // The whole cache is cleared, not just this object's pages, because
                            // cached pages may embed the renewed object.
                            Application.Cache.Clear();
                            ActionItem _Action = Application.Actions.GetByObjectId(ObjectId);
                            if (_Action != null && _Action.Accesses != null)
                            {
                                // Cached access entries of the matching action are emptied so they
                                // are read again on next use.
                                _Action.Accesses.Clear();
                            }
                            return Application.InitialObject(User, RunOption, _Data);
                        }
                    }
        }
        return false;
    }
    /// <summary>
    /// Drops an object from the in-memory registry for its platform and clears the page cache; the
    /// database row is not touched, and a null object returns false.
    /// </summary>
    public static bool Remove(AdvUser User, RunOption RunOption,AdvObject Object)
    {
        
        if (Object != null)
        {
                            switch (Object.ObjectPlatform)
                            {
                                case ObjectPlatform.WebService:
                                    Application.WebServices.Remove(Object.ProgramId, Object.ObjectName);
                                    break;
                                case ObjectPlatform.WebApp:
                                    Application.WebApps.Remove(Object.ProgramId, Object.ObjectName);
                                    break;
                                case ObjectPlatform.WebFrame:
                                    Application.WebFrames.Remove(Object.ProgramId, Object.ObjectName);
                                    break;
                                default:
                                    Application.Actions.Remove(Object.ProgramId,  Object.ObjectName);
                                    break;
                            }
                            Application.Cache.Clear();
                            
                            return true;
        }
        return false;
    }
    /// <summary>
    /// Renews a base object: updates its hash under the platform program and re-initialises it
    /// through Application.InitialBaseObject; id 0 returns false.
    /// </summary>
    public static bool RenewBase(AdvUser User, RunOption RunOption, int ObjectId, bool IsUpdate)
    {
        if (ObjectId != 0)
        {
            UpdateObject(User, RunOption, Platform.PlatformId, ObjectId, IsUpdate);
            return Application.InitialBaseObject(User, RunOption, ObjectId);
        }
       
        return false;
    }
    /// <summary>
    /// Deletes an object through ProDelete and then flags the rows of its detail, menu, option,
    /// filter, rule, help, setting, history and log tables as deleted; the returned result is that
    /// of the object delete only.
    /// </summary>
    public static SqlResult DeleteObject(AdvUser User, RunOption RunOption, AdvObject Object)
    {
        if (Object == null)
        {
            return new SqlResult(ResultType.Error, User.Message(Messages.ErrorFindObject));
        }
        else
        {
            SqlResult _Result = new SqlResult();
            using (JsonList _Data = new JsonArray())
            {
                using (SqlOption Option = new SqlOption(SqlSource.Platform))
                {
                    _Data.Add("ObjectId", Object.ObjectId, FieldType.all);
                    _Result = Application.Query.ProDelete(User, RunOption, Option, "Objects", _Data, "ObjectId");
                    // The child updates run regardless of the object delete's result, and their
                    // own results are not checked.
                    Application.Query.ExecSQL(User,RunOption,Option, "Update ObjectDetails set deleted=1 where ObjectId=" + Object.ObjectId);
                    Application.Query.ExecSQL(User, RunOption,Option, "Update ObjectMenus set deleted=1 where ObjectId=" + Object.ObjectId);
                    Application.Query.ExecSQL(User, RunOption, Option,"Update ObjectOptions set deleted=1 where ObjectId=" + Object.ObjectId);
                    Application.Query.ExecSQL(User, RunOption,Option, "Update ObjectFilters set deleted=1 where ObjectId=" + Object.ObjectId);
                    Application.Query.ExecSQL(User, RunOption,Option, "Update ObjectRules set deleted=1 where ObjectId=" + Object.ObjectId);
                    Application.Query.ExecSQL(User, RunOption,Option, "Update ObjectHelps set deleted=1 where ObjectId=" + Object.ObjectId);
                    Application.Query.ExecSQL(User, RunOption,Option, "Update ObjectSettings set deleted=1 where ObjectId=" + Object.ObjectId);
                    Application.Query.ExecSQL(User, RunOption,Option, "Update ObjectHistories  set deleted=1 where ObjectId=" + Object.ObjectId);
                    Application.Query.ExecSQL(User, RunOption,Option, "Update logs.ObjectLogs set deleted=1 where ObjectId=" + Object.ObjectId);
                }
            }
            return _Result;
        }
    }
    /// <summary>
    /// Validates and saves an object type: the name must be non-empty and unique ignoring case
    /// among non-deleted types, a history row is written, and then the type is updated when its id
    /// is positive or inserted otherwise.
    /// </summary>
    public static SqlResult SaveObjectType(AdvUser User, RunOption RunOption, AdvObjectType ObjectType)
    {
        SqlResult _Result = new SqlResult();
        if (string.IsNullOrEmpty(ObjectType.ObjectTypeName))
        {
            _Result.ResultType = ResultType.InvalidInput;
            return _Result;
        }
        
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            StringBuilder _Query = new StringBuilder("and(lower(ObjectTypeName)=" + Code.Quote(ObjectType.ObjectTypeName.ToLower(), "'") + ")");
            // The id is compared as text with "0", so for a new type the self-exclusion is
            // skipped.
            if (ObjectType.ObjectTypeId.ToString() != "0")
            {
                _Query.Append("and(ObjectTypeId<>" + ObjectType.ObjectTypeId + ")");
            }
            if (!string.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption,  Option, "Select ObjectTypeId from ObjectTypes where (Deleted=0)" + _Query, "ObjectTypeId").Result.ToString()))
            {
                _Result.ResultType = ResultType.Existing;
                _Result.Note = User.Message(Messages.ErrorExistData);
                return _Result;
            }
            // History is recorded with ObjectId 0 and the type's own id as the data id, before the
            // row is written.
            SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.ObjectType,ObjectType.ObjectTypeId, ObjectType.ObjectTypeName, new Json(ObjectType));
            using (JsonList _Data = new JsonArray())
            {
                _Data.Add("ObjectPlatform", ObjectType.ObjectPlatform, FieldType.int4);
                _Data.Add("ObjectTypeCode", ObjectType.ObjectTypeCode);
                _Data.Add("ObjectTypeName", ObjectType.ObjectTypeName, FieldType.Text);
                _Data.Add("ObjectTypeOption", ObjectType.ObjectTypeOption, FieldType.Text);
                _Data.Add("ObjectTypeOrder", ObjectType.ObjectTypeOrder, FieldType.int4);
                _Data.Add("UpdateDate", ObjectType.UpdateDate, FieldType.datetime);
                _Data.Add("ObjectTypeStatus", ObjectType.ObjectTypeStatus, FieldType.int4);

                _Data.Add("Deleted", false, FieldType.Boolean);
                if (ObjectType.ObjectTypeId > 0)
                {
                    _Data.Add("ObjectTypeId", ObjectType.ObjectTypeId, FieldType.all);
                    _Result = Application.Query.ProUpdate(User, RunOption, Option, "ObjectTypes", _Data,"ObjectTypeId");
                }
                else
                {
                    _Result = Application.Query.ProInsert(User, RunOption, Option, "ObjectTypes", _Data, "");
                    if(_Result.ResultType==ResultType.Success)
                    {
                        // After a successful insert the new id is stored on the type object.
                        ObjectType.ObjectTypeId=(int)_Result.ResultId;
                    }
                }
            }
        }
        return _Result;
    }
    /// <summary>
    /// Deletes an object type only when no non-deleted object uses it; otherwise the result is
    /// Forbidden and nothing changes.
    /// </summary>
    public static SqlResult DeleteObjectType(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        SqlResult _Result = new SqlResult();
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            using (JsonList _Data = new JsonArray())
            {
                // The count comes back as text and any value other than "0" blocks the delete.
                if (Application.Query.ExecSQLScaler(User, RunOption,  Option, "Select Count(1) as ACount from Objects where (ObjectType=" + Code.Quote(BaseDetail["ObjectTypeId"].ToString(), "'") + ")and(Deleted=0)", "ACount").Result.ToString() != "0")
                {
                    _Result.ResultType = ResultType.Forbidden;
                    return _Result;
                }
                if (!BaseDetail.IsNullOrEmpty("ObjectTypeId"))
                {
                    _Data.Add("ObjectTypeId", BaseDetail["ObjectTypeId"].ToString(), FieldType.all);
                    _Result = Application.Query.ProDelete(User, RunOption,  Option, "ObjectTypes", _Data, "ObjectTypeId");
                }
            }
        }
        return _Result;
    }
    /// <summary>
    /// Imports one object into a program: the object's code decides whether it matches an existing
    /// row, the ImportOption replace mode decides what to do on a match, then the object is saved
    /// and every child collection is replaced before the object is renewed.
    /// </summary>
    public static SqlResult ImportObject(AdvUser User, RunOption RunOption,ProgramInfo SelectProgram, AdvObject Object, ImportOption Option)
    {
        try
        {
            if (Object != null)
            {
                if (!string.IsNullOrEmpty(Object.ObjectCode))
                {
                    // GetByCode's message drives the branches: Success means the code already
                    // exists, NotFoundError means the object is new, and any other result is a
                    // lookup failure.
                    Object.ObjectId = GetByCode(User, RunOption,Object.ObjectCode,out ActionMessage Message);
                    if (Message.ResultType == ResultType.Success)
                    {
                        // In Skip mode an existing object is left alone and the import reports
                        // Existing.
                        if (Option.Replace == ReplaceType.Skip)
                        {
                            Application.Savelog(User, RunOption, LogType.Script, Message.ResultType, Titles.Import, Message.Message, "");
                            return new SqlResult(ResultType.Existing, -1,User.Message(Messages.ErrorExist));
                        }
                    }
                    else if (Message.ResultType != ResultType.NotFoundError)
                    {
                        // A lookup failure aborts only in Replace mode; other modes go on with
                        // whatever id GetByCode returned.
                        if (Option.Replace == ReplaceType.Replace)
                        {
                            Application.Savelog(User, RunOption, LogType.Script, Message.ResultType, Titles.Import, Message.Message, "");
                            return new SqlResult(Message.ResultType,-1,User.Message(Message.Message));
                        }
                    }
                    else
                    {
                        // A code that is not found marks the object as new with id -1, which
                        // SaveObject treats as an insert.
                        Object.ObjectId = -1;
                    }
                }
                else
                {
                    // An object with no code can only be imported in Skip mode, where it is given
                    // a fresh GUID code and saved as new; other modes reject it with
                    // ErrorExistCode.
                    if (Option.Replace != ReplaceType.Skip)
                    {
                        Application.Savelog(User, RunOption, LogType.Script, ResultType.InvalidInput, Titles.Import, Messages.ErrorExistCode, "");
                        return new SqlResult(ResultType.InvalidInput, -1,User.Message(Messages.ErrorExistCode));
                    }
                    else
                    {
                        Object.ObjectId = -1;
                        Object.ObjectCode = Code.GetGuid(0, "");
                    }
                }
                
                               // Model and parent are reset to 0 before saving, so imported
                               // objects never keep a parent link.
                               Object.ObjectModel=0;
                Object.ObjectParent=0;
                // ReNew is false here because the object is renewed once at the end, after its
                // children are saved.
                SqlResult _Result=SaveObject(User, RunOption,Object,false);
                if (_Result.ResultType != ResultType.Success)
                {
                    Application.Savelog(User, RunOption, LogType.Script, _Result.ResultType, Titles.Import, Code.Message(_Result.ResultType), _Result.Note);
                    return new SqlResult(ResultType.Error, -1, "Error Add Object" + _Result.Note);
                }
                else if(_Result.ResultId<=0)
                    {
                        
                        Application.Savelog(User, RunOption, LogType.Script, _Result.ResultType, Titles.Import, Code.Message(_Result.ResultType), _Result.Note);
                        return new SqlResult(ResultType.Error,-1, "Error Add Object");
                    }
                else
            {
                
                   // Each child collection is replaced the same way: DeleteExtra removes stored
                   // rows that the incoming list does not contain, then Saves writes the incoming
                   // rows; the delete step runs even when the list is empty or null.
                   ObjectItemHandler.DeleteExtraItems(User,RunOption, Object.Items, Object.ObjectId);
                    if (Object.Items != null && Object.Items.Count > 0)
                    {
                        ObjectItemHandler.Saves(User,RunOption, Object.Items, Object.ObjectId, 0, Option);
                    }
                    ObjectMenuHandler.DeleteExtraMenus(User,RunOption, Object.Menus, Object.ObjectId);
                    if (Object.Menus != null && Object.Menus.Count > 0)
                    {
                        ObjectMenuHandler.Saves(User, RunOption,Object.Menus, Object.ObjectId, Option);
                    }
                    ObjectOptionHandler.DeleteExtraOptions(User, RunOption,Object.Options, Object.ObjectId);
                    if (Object.Options != null && Object.Options.Count > 0)
                    {
                        ObjectOptionHandler.Saves(User,RunOption, Object.Options, Object.ObjectId, Option);
                    }
                    ObjectFilterHandler.DeleteExtraFilters(User,RunOption, Object.Filters, Object.ObjectId);
                    if (Object.Filters != null && Object.Filters.Count > 0)
                    {
                        ObjectFilterHandler.Saves(User,RunOption, Object.Filters, Object.ObjectId, Option);
                    }
                    ObjectRuleHandler.DeleteExtraRules(User,RunOption, Object.Rules, Object.ObjectId);
                    if (Object.Rules != null && Object.Rules.Count > 0)
                    {
                        ObjectRuleHandler.Saves(User,RunOption, Object.Rules, Object.ObjectId, Option);
                    }
                    ObjectSettingHandler.DeleteExtraSettings(User,RunOption, Object.Settings, Object.ObjectId);
                    if (Object.Settings != null && Object.Settings.Count > 0)
                    {
                        ObjectSettingHandler.Saves(User,RunOption, Object.Settings, Object.ObjectId, Option);
                    }
                     ObjectParameterHandler.DeleteExtraParameters(User,RunOption, Object.Parameters, Object.ObjectId);
                    if (Object.Parameters != null && Object.Parameters.Count > 0)
                    {
                        ObjectParameterHandler.Saves(User,RunOption, Object.Parameters, Object.ObjectId, Option);
                    }
                    ObjectHelpHandler.DeleteExtraHelps(User,RunOption, Object.Helps, Object.ObjectId);
                    if (Object.Helps != null && Object.Helps.Count > 0)
                    {
                        ObjectHelpHandler.Saves(User,RunOption, Object.Helps, Object.ObjectId, Option);
                    }
                    // Permissions and access rows are reset instead of trimmed, then saved from
                    // the imported lists.
                    ProgramPermissionItemHandler.Reset(User,RunOption, Object.Permissions, Object.ObjectId);
                    if (Object.Permissions != null && Object.Permissions.Count > 0)
                    {
                        ProgramPermissionItemHandler.Saves(User,RunOption, Object.Permissions, Object.ObjectId, Option);
                    }
                    ProgramAccessHandler.Reset(User,RunOption, Object.Accesses, Object.ObjectId);
                    if (Object.Accesses != null && Object.Accesses.Count > 0)
                    {
                        ProgramAccessHandler.Saves(User,RunOption, Object.Accesses, Object.ObjectId, Option);
                    }
                    
                    // The object is renewed only after all children are stored, so the running
                    // application sees the complete definition.
                    if (Object.ObjectBase)
                    {
                      RenewBase(User, RunOption,Object.ObjectId,true);
                    }
                    else
                    {
                        Renew(User, RunOption,SelectProgram.ProgramId,Object.ObjectId,true);
                    }
                    
                   
                return new SqlResult(ResultType.Success, _Result.ResultId, User.Message(Messages.SuccessSave));
                }
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.Script, ResultType.Error, Titles.Import, Messages.ErrorNotEnoughParam, "Object is NUll");
                return new SqlResult(ResultType.Error, -1, "Object is NUll");
            }
        }
        catch (Exception E)
        {
            Application.Savelog(User,RunOption, LogType.Script, ResultType.None, "Import Object", "Error Import Data", E.Message);
            return new SqlResult(ResultType.Error, -1, E.Message);
        }
    }
        /// <summary>
        /// Saves DescObject and replaces all of its child collections exactly as ImportObject does,
        /// with a default ImportOption and no code matching, no parent reset and no renew; the
        /// result carries the saved object's id.
        /// </summary>
        public static SqlResult ChangeObject(AdvUser User, RunOption RunOption,AdvObject BaseObject,AdvObject DescObject)
    {
        try
        {
            if (DescObject != null)
            {
                // The default ImportOption is created once and passed to every child Saves call.
                using (ImportOption Option = new ImportOption())
                {
                SqlResult _Result = new SqlResult();
                // SaveObject decides insert or update from DescObject's own ObjectId, so the
                // caller sets the id beforehand.
                _Result = SaveObject(User, RunOption,DescObject,false);
                if (_Result.ResultType != ResultType.Success)
                {
                    return new SqlResult(ResultType.Error, -1, "Error Add Object" + _Result.Note);
                }
                 else if(_Result.ResultId<=0)
                    {
                        
                        return new SqlResult(ResultType.Error,-1, "Error Add Object");
                    }
                else
            {
                
                   ObjectItemHandler.DeleteExtraItems(User,RunOption, DescObject.Items, DescObject.ObjectId);
                    if (DescObject.Items != null && DescObject.Items.Count > 0)
                    {
                        ObjectItemHandler.Saves(User,RunOption, DescObject.Items, DescObject.ObjectId, 0, Option);
                    }
                    ObjectMenuHandler.DeleteExtraMenus(User,RunOption, DescObject.Menus, DescObject.ObjectId);
                    if (DescObject.Menus != null && DescObject.Menus.Count > 0)
                    {
                        ObjectMenuHandler.Saves(User, RunOption,DescObject.Menus, DescObject.ObjectId, Option);
                    }
                    ObjectOptionHandler.DeleteExtraOptions(User, RunOption,DescObject.Options, DescObject.ObjectId);
                    if (DescObject.Options != null && DescObject.Options.Count > 0)
                    {
                        ObjectOptionHandler.Saves(User,RunOption, DescObject.Options, DescObject.ObjectId, Option);
                    }
                    ObjectFilterHandler.DeleteExtraFilters(User,RunOption, DescObject.Filters, DescObject.ObjectId);
                    if (DescObject.Filters != null && DescObject.Filters.Count > 0)
                    {
                        ObjectFilterHandler.Saves(User,RunOption, DescObject.Filters, DescObject.ObjectId, Option);
                    }
                    ObjectRuleHandler.DeleteExtraRules(User,RunOption, DescObject.Rules, DescObject.ObjectId);
                    if (DescObject.Rules != null && DescObject.Rules.Count > 0)
                    {
                        ObjectRuleHandler.Saves(User,RunOption, DescObject.Rules, DescObject.ObjectId, Option);
                    }
                    ObjectSettingHandler.DeleteExtraSettings(User,RunOption, DescObject.Settings, DescObject.ObjectId);
                    if (DescObject.Settings != null && DescObject.Settings.Count > 0)
                    {
                        ObjectSettingHandler.Saves(User,RunOption, DescObject.Settings, DescObject.ObjectId, Option);
                    }
                    ObjectParameterHandler.DeleteExtraParameters(User,RunOption, DescObject.Parameters, DescObject.ObjectId);
                    if (DescObject.Parameters != null && DescObject.Parameters.Count > 0)
                    {
                        ObjectParameterHandler.Saves(User,RunOption, DescObject.Parameters, DescObject.ObjectId, Option);
                    }
                    ObjectHelpHandler.DeleteExtraHelps(User,RunOption, DescObject.Helps, DescObject.ObjectId);
                    if (DescObject.Helps != null && DescObject.Helps.Count > 0)
                    {
                        ObjectHelpHandler.Saves(User,RunOption, DescObject.Helps, DescObject.ObjectId, Option);
                    }
                    ProgramPermissionItemHandler.Reset(User,RunOption, DescObject.Permissions, DescObject.ObjectId);
                    if (DescObject.Permissions != null && DescObject.Permissions.Count > 0)
                    {
                        ProgramPermissionItemHandler.Saves(User,RunOption, DescObject.Permissions, DescObject.ObjectId, Option);
                    }
                    ProgramAccessHandler.Reset(User,RunOption, DescObject.Accesses, DescObject.ObjectId);
                    if (DescObject.Accesses != null && DescObject.Accesses.Count > 0)
                    {
                        ProgramAccessHandler.Saves(User,RunOption, DescObject.Accesses, DescObject.ObjectId, Option);
                    }
                return new SqlResult(ResultType.Success, DescObject.ObjectId, "Save Object");
                }
                }
            }
            else
            {
                return new SqlResult(ResultType.Error, -1, "Object is NUll");
            }
        }
        catch (Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Script, ResultType.None, "Import Object", "Error Import Data", E.Message);
            return new SqlResult(ResultType.Error, -1, E.Message);
        }
    }
    
        /// <summary>
        /// Builds the JSON header of an object and adds portable codes next to the ids: the program
        /// code always, and parent, type, category and tag codes when those ids are set, so Load
        /// can map them back to ids.
        /// </summary>
        public static Json ObjectToJson(AdvUser User, RunOption RunOption, AdvObject Base, out ActionMessage Message)
    {
            if (Base != null)
            {
                ProgramInfo _Program=Application.Programs[Base.ProgramId];
                // An object whose program is not loaded cannot be exported; the result is an empty
                // Json with a NotFoundError message.
                if(_Program==null)
                {
                    Message = new ActionMessage(ResultType.NotFoundError, Messages.ErrorExistProgram ,Base.ProgramId.ToString());
                    return new Json();
                }
               
               Json _Data=new Json(Base);
                _Data.Add("ProgramCode",_Program.ProgramCode);
                // A parent id with no readable code stops the export, because the parent could not
                // be resolved again on import.
                if (Base.ObjectParent != 0)
                {
                    string _ParentCode = GetCode(User, RunOption, Base.ObjectParent);
                    if (string.IsNullOrEmpty(_ParentCode))
                    {
                        Message = new ActionMessage(ResultType.NotFoundError, Messages.ErrorFindObject ,Base.ObjectParent.ToString());
                        return new Json();
                    }
                    _Data.Add("ParentCode",_ParentCode);
                }
                if(Base.ObjectTitle!= null)
                {
                    _Data.Add("ObjectTitle",Base.ObjectTitle.ToString());
                }
                // A missing type code returns null, whereas the program and parent failures return
                // an empty Json; SaveToJson checks for both.
                if (Base.ObjectType > 0)
                {
                    string _TypeCode=ObjectTypeHandler.GetCode(User, RunOption, Base.ObjectType);
                    if (string.IsNullOrEmpty(_TypeCode))
                    {
                        Message = new ActionMessage(ResultType.NotFoundError, Messages.ErrorFindObject,Base.ObjectType.ToString());
                        return null;
                    }
                    _Data.Add("TypeCode",_TypeCode);
                }
                // Category and tag codes are optional: when none is found the export continues
                // without them.
                if (Base.ObjectCategory > 0)
                {
                    string _CategoryCode=ObjectCategoryHandler.GetCode(User, RunOption, Base.ObjectCategory);
                    if (!string.IsNullOrEmpty(_CategoryCode))
                    {
                        _Data.Add("CategoryCode",_CategoryCode);
                    }
                }
                if (Base.ObjectTag > 0)
                {
                    string _TagCode =ObjectTagHandler.GetById(User,RunOption,Base.ObjectTag);
                    if (!string.IsNullOrEmpty(_TagCode))
                    {
                        _Data.Add("TagCode",_TagCode);
                    }
                }
                if(Base.ObjectValue!=null)
                {
                    _Data.Add("ObjectValue",Base.ObjectValue.ToString());
                }
                // Status 0 is exported as "1", matching the value SaveObject would store.
                if(Base.ObjectStatus!=0)
                {
                    _Data.Add("ObjectStatus",Base.ObjectStatus);
                }
                else
                {
                    _Data.Add("ObjectStatus","1");
                }
                 Message = new ActionMessage(ResultType.Success, Messages.Success);
                        return _Data;
                
            }
            else
            {
                Message = new ActionMessage(ResultType.Error, Messages.ErrorObjectIsNull, "", null);
                return null;
            }
        
    }
           
    /// <summary>
    /// Exports an object and its children as one JSON document with "Object" holding the header
    /// from ObjectToJson and one array per child collection; Items, Menus, Options and Filters are
    /// always present, while Rules, Settings, Parameters, Permissions and Accesses appear only when
    /// non-empty.
    /// </summary>
    public static Json SaveToJson(AdvUser User, RunOption RunOption, AdvObject Base,out ActionMessage Message)
    {
        try
        {
            if (Base != null)
            {
                Json _Data = new Json();
                
                Json _Head=ObjectToJson(User,RunOption,Base,out Message);
                // A null or empty header means ObjectToJson failed; its message is passed on
                // unchanged and no partial document is returned.
                if(_Head==null||_Head.Count==0){
                    return null;
                }
                
                var _Tab= _Data.Add("Object", "");
                _Tab.Type =  DataType.Object;
                // The header's entries are copied into the "Object" node, which is marked as an
                // object so it serializes as a nested JSON object.
                _Tab.Items=_Head.ToArray();
                var _Items=_Data.Add("Items", "");
                _Items.Type =   DataType.Array;
                _Items.Items = new JsonArray();
                if (Base != null && Base.Items != null && Base.Items.Count > 0)
                {
                    
                    foreach (ObjectItem _Item in Base.Items)
                    {
                            // Each child gets an unnamed entry in the array, marked as an object,
                            // whose items are the child's own JSON fields.
                            var _Item1=_Items.Items.Append("","");
                            _Item1.Type =  DataType.Object;
                            Json _ItemTab= ObjectItemHandler.ToJson(User,RunOption, _Item,ObjectItemType.Object, "Detail", out Message);
                            if(_ItemTab!=null)
                            {
                                _Item1.Items=_ItemTab.ToArray();
                            }
                            else{
                               // A child that cannot be serialized aborts the whole export, and
                               // the message names the kind and id of the failing child.
                               Message = new ActionMessage(ResultType.Error, Messages.ErrorInOnComplete, "Item:"+_Item.Id.ToString()+":"+Message.Note.ToString(), null);
                               return null;
                            }
                    }
                }

                var _Menus= _Data.Add("Menus", "");
                _Menus.Type =  DataType.Array;
                _Menus.Items=new JsonArray();
                if (Base != null && Base.Menus != null && Base.Menus.Count > 0)
                {
                    
                    foreach (AdvObjectMenu _Item in Base.Menus)
                    {
                            var _Item1=_Menus.Items.Append("","");
                            _Item1.Type =  DataType.Object;
                            Json _ItemTab=_Item.ToJson(User,RunOption);
                            if(_ItemTab!=null)
                            {
                                _Item1.Items=_ItemTab.ToArray();
                            }
                            else{
                               Message = new ActionMessage(ResultType.Error, Messages.ErrorInOnComplete, "Menu:"+_Item.ObjectMenuId.ToString(), null);
                               return null;
                            }
                    }
                }
                var _Options= _Data.Add("Options", "");
                _Options.Type = DataType.Array;
                _Options.Items=new JsonArray();
               
                if (Base != null && Base.Options != null && Base.Options.Count > 0)
                {
                    
                    foreach (AdvObjectOption _Item in Base.Options)
                    {
                            var _Item1=_Options.Items.Append("","");
                            _Item1.Type =  DataType.Object;
                            Json _ItemTab=_Item.ToJson(User, RunOption,ObjectItemType.Option,out Message);
                            if(_ItemTab!=null)
                            {
                                _Item1.Items=_ItemTab.ToArray();
                            }
                            else{
                                // For options the error details are themselves written as JSON
                                // holding the option's id and name.
                                Json _Error = new Json();
                                _Error.Add("ErrorType", "Item");
                                _Error.Add("OptionId", _Item.ObjectOptionId);
                                _Error.Add("OptionName", _Item.OptionName);
                               Message = new ActionMessage(ResultType.Error, Messages.ErrorInOnComplete, _Error.ToString(), null);
                               return null;
                            }
                    }
                }
                var _Filters= _Data.Add("Filters", "");
                _Filters.Type =  DataType.Array;
                _Filters.Items=new JsonArray();
                if (Base != null && Base.Filters != null && Base.Filters.Count > 0)
                {
                    foreach (AdvObjectFilter _Item in Base.Filters)
                    {
                            var _Item1=_Filters.Items.Append("","");
                            _Item1.Type =  DataType.Object;
                            Json _ItemTab=_Item.ToJson(User, RunOption,out Message);
                            if(_ItemTab!=null)
                            {
                                _Item1.Items=_ItemTab.ToArray();
                            }
                            else{
                                Message = new ActionMessage(ResultType.Error, Messages.ErrorInOnComplete, "Filter:"+_Item.ObjectFilterId.ToString(), null);
                               return null;
                            }
                    }
                }
                if (Base != null && Base.Rules != null && Base.Rules.Count > 0)
                {
                    var _Rules= _Data.Add("Rules", "");
                    _Rules.Type = DataType.Array;
                    _Rules.Items=new JsonArray();
                    // Rules, settings and parameters serialize without user or run context and
                    // have no failure branch.
                    foreach (AdvObjectRule _Item in Base.Rules)
                    {
                            var _Item1=_Rules.Items.Append("","");
                            _Item1.Type = DataType.Object;
                            _Item1.Items=_Item.ToJson().ToArray();
                    }
                }
                if (Base != null && Base.Settings != null && Base.Settings.Count > 0)
                {
                    var _Settings= _Data.Add("Settings", "");
                    _Settings.Type = DataType.Array;
                    _Settings.Items=new JsonArray();
                    foreach (AdvObjectSetting _Item in Base.Settings)
                    {
                            var _Item1=_Settings.Items.Append("","");
                            _Item1.Type = DataType.Object;
                            _Item1.Items=_Item.ToJson().ToArray();
                    }
                }
                if (Base != null && Base.Parameters != null && Base.Parameters.Count > 0)
                {
                    var _Parameters= _Data.Add("Parameters", "");
                    _Parameters.Type = DataType.Array;
                    _Parameters.Items=new JsonArray();
                    foreach (AdvObjectParameter _Item in Base.Parameters)
                    {
                            var _Item1=_Parameters.Items.Append("","");
                            _Item1.Type = DataType.Object;
                            _Item1.Items=_Item.ToJson().ToArray();
                    }
                }
                if (Base != null && Base.Permissions != null && Base.Permissions.Count > 0)
                {
                    var _Permissions= _Data.Add("Permissions", "");
                    _Permissions.Type = DataType.Array;
                    _Permissions.Items=new JsonArray();
                    foreach (ProgramPermissionItem _Item in Base.Permissions)
                    {
                            var _Item1=_Permissions.Items.Append("","");
                            _Item1.Type = DataType.Object;
                            Json _ItemTab=_Item.ToJson( User,RunOption);
                            if(_ItemTab!=null)
                            {
                                _Item1.Items=_ItemTab.ToArray();
                            }
                            else{
                                Message = new ActionMessage(ResultType.Error, Messages.ErrorInOnComplete, "Permission:"+_Item.ProgramPermissionId.ToString(), null);
                               return null;
                            }
                        
                    }
                }
                if (Base != null && Base.Accesses != null && Base.Accesses.Count > 0)
                {
                    var _Accesses= _Data.Add("Accesses", "");
                    _Accesses.Type = DataType.Array;
                    _Accesses.Items=new JsonArray();
                    foreach (ProgramAccess _Item in Base.Accesses)
                    {
                            var _Item1=_Accesses.Items.Append("","");
                            _Item1.Type = DataType.Object;
                            Json _ItemTab=_Item.ToJson(User, RunOption);
                            if(_ItemTab!=null)
                            {
                                _Item1.Items=_ItemTab.ToArray();
                            }
                            else{
                                Message = new ActionMessage(ResultType.Error, Messages.ErrorInOnComplete, "Access:"+_Item.ProgramAccessId.ToString(), null);
                               return null;
                            }
                    }
                }
                return _Data;
            }
            else
            {
                Message = new ActionMessage(ResultType.Error, Messages.ErrorObjectIsNull, User.Message(Messages.ErrorObjectIsNull), null);
                return null;
            }
        }
        catch (Exception E)
        {
            // Any exception turns into an ErrorInProcess message that carries the object id and
            // the exception text, with a null result.
            Message = new ActionMessage(ResultType.Error, Messages.ErrorInProcess, Base.ObjectId.ToString()+":"+E.Message, null);
            return null;
        }
    }
    /// <summary>
    /// Rebuilds an AdvObject from the document written by SaveToJson: the "Object" node goes
    /// through Load, which turns codes back into ids, and each child array present in the document
    /// fills a new collection.
    /// </summary>
    public static AdvObject LoadFromJson(AdvUser User, RunOption RunOption, JsonList Json, out ActionMessage Message)
    {
            // A document without an "Object" node is rejected with ErrorNotEnoughParam.
            if (Json["Object"]!=null)
            {
                AdvObject _Object = Load(User, RunOption, Json["Object"].Items, out Message);
                // When the header cannot be loaded, Load has already set Message, so it is passed
                // on as is.
                if (_Object == null)
                {
                    return null;
                }
                if (Json["Items"]!=null&&Json["Items"].Items!=null)
                {
                    _Object.Items = new AdvObjectItems();
                    foreach (var _Item in Json["Items"].Items)
                    {
                        _Object.Items.Add(new AdvObjectItem(User, RunOption,_Item.Items,"Detail"));
                    }
                    // Items are added flat in document order and then rearranged into a tree;
                    // ToTree returns the tree, which replaces the flat list.
                    _Object.Items=_Object.Items.ToTree();
                }
                if (Json["Menus"] != null&&Json["Menus"].Items!=null)
                {
                    _Object.Menus = new AdvObjectMenus();
                    foreach (var _Item in Json["Menus"].Items)
                    {
                        _Object.Menus.Add(new AdvObjectMenu(User, RunOption,_Item.Items));
                    }
                }
                if(Json["Options"]!=null&&Json["Options"].Items!=null)
                {
                    _Object.Options = new AdvObjectOptions();
                    foreach (var _Item in Json["Options"].Items)
                    {
                        _Object.Options.Add(new AdvObjectOption(User,RunOption, _Item.Items));
                    }
                }
                if (Json["Filters"] != null && Json["Filters"].Items != null)
                {
                    _Object.Filters = new AdvObjectFilters();
                    foreach (var _Item in Json["Filters"].Items)
                    {
                        _Object.Filters.Add(new AdvObjectFilter(User,RunOption, _Item.Items));
                    }
                }
                if (Json["Rules"] != null && Json["Rules"].Items != null)
                {
                    _Object.Rules = new AdvObjectRules();
                    foreach (var _Item in Json["Rules"].Items)
                    {
                        _Object.Rules.Add(new AdvObjectRule(_Item.Items));
                    }
                }
                if (Json["Settings"] != null && Json["Settings"].Items != null)
                {
                    _Object.Settings = new AdvObjectSettings();
                    foreach (var _Item in Json["Settings"].Items)
                    {
                        _Object.Settings.Add(new AdvObjectSetting(_Item.Items));
                    }
                }
                if (Json["Parameters"] != null && Json["Parameters"].Items != null)
                {
                    _Object.Parameters = new  AdvObjectParameters();
                    foreach (var _Item in Json["Parameters"].Items)
                    {
                        _Object.Parameters.Add(new AdvObjectParameter(_Item.Items));
                    }
                }
                if (Json["Permissions"]!=null&&Json["Permissions"].Items!=null)
                {
                    _Object.Permissions=new ProgramPermissionItems();
                    foreach (var _Item in Json["Permissions"].Items)
                    {
                         _Object.Permissions.Add(new ProgramPermissionItem(User,RunOption,_Item.Items));
                    }
                }
                if(Json["Accesses"]!=null&&Json["Accesses"].Items!=null)
                {
                    _Object.Accesses=new ProgramAccesses();
                    foreach (var _Item in Json["Accesses"].Items)
                    {
                        _Object.Accesses.Add(new ProgramAccess(User,RunOption,_Item.Items));
                    }
                }
                
                return _Object;
            }
            else
            {
                Message = new ActionMessage(ResultType.Error, Messages.ErrorNotEnoughParam, User.Message(Messages.ErrorFindObject));
                return null;
            }
        
    }
    /// <summary>
    /// Searches objects visible from the user's program by words in their name, title or URL,
    /// returning at most Application.MaxRowCount rows of the first page, ordered by title.
    /// </summary>
    public static AdvData Search(AdvUser User, RunOption RunOption,string Text)
     {
        ActionResult _Query = new ActionResult(ResultType.Success);
        // Scope depends on the user's program: the platform program sees its own objects plus all
        // untyped or base objects, program 0 sees only program 0, and any other program sees only
        // its own typed, non-base objects.
        if (User.Program(RunOption).ProgramId == Platform.PlatformId)
        {
            _Query.Append("((ProgramId=" + Platform.PlatformId + ")or(ObjectType<=0)or(ObjectBase=1))and");
        }
        else if (User.Program(RunOption).ProgramId == 0)
        {
            _Query.Append("(ProgramId=0)and");
        }
        else
        {
            _Query.Append("(ProgramId=" + User.Program(RunOption).ProgramId + ")and(ObjectType>0)and(ObjectBase=0)and");
        }
        if(!string.IsNullOrEmpty(Text))
        {
                
            ActionResult _Search = new ActionResult(ResultType.Success);
                // Spaces and '+' both separate words; for example "red car" becomes the words
                // "red" and "car", and every word must appear in at least one of the three
                // columns.
                string[] _SearchWord=Text.ToString().Replace(" ", "+").Split('+');
                for (int i = 0; i < _SearchWord.Length; i++)
                {
                    // Each word is wrapped in % for a contains-match, and single quotes are
                    // doubled inside the literal.
                    string _ValueSearch = "N'%" + _SearchWord[i].Replace("'", "''") + "%'";
                    if (!string.IsNullOrEmpty(_Search.ToString()))
                    {
                        // Word conditions are joined with "and"; the first word gets no prefix
                        // because _Search is still empty then.
                        _Search.Append("and");
                    }
                    _Search.Append("((ObjectName like " + _ValueSearch + ")or(ObjectTitle like " + _ValueSearch + ")or(ObjectUrl like " + _ValueSearch + "))");
                }
            // Each optional condition ends with "and", so the fixed "(Deleted=0)" that follows
            // always completes the where clause.
            _Query.Append("(" + _Search + ")and");
        }
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                using (SqlPaging Paging=new SqlPaging(1, Application.MaxRowCount))
                {
                    return Application.Query.ExecSQL(User, RunOption,Option, Paging, "Select ObjectId,ObjectAdmin,ObjectLock,ObjectName,ObjectTitle,ObjectUrl,ObjectTypeName,ObjectOrder from ObjectsInfo where " + _Query + "(Deleted=0) Order By ObjectTitle");
                    
                }
            }
    }
    /// <summary>
    /// Creates an AdvObject from a row or JSON header: AdvObject.Load fills the plain fields, then
    /// codes are resolved to ids and a few fields are rebuilt as their richer types. Returns null
    /// with a message when a parent or type code cannot be resolved or the data fails to parse.
    /// </summary>
    public static AdvObject Load(AdvUser User, RunOption RunOption, JsonList Base, out ActionMessage Message)
    {
        try
        {
            AdvObject _Object = new AdvObject();
            _Object.Load(Base);
            // A ProgramCode that matches no loaded program leaves the program id as loaded from
            // the data.
            if (Base["ProgramCode"] != null)
            {
                ProgramInfo _Program = Application.Programs.GetByCode(Base["ProgramCode"].ToString());
                if (_Program != null)
                {
                    _Object.ProgramId = _Program.ProgramId;
                }
            }
            // ParentCode takes precedence over ParentId; a code that resolves to 0 aborts the load
            // and leaves GetByCode's message as the result.
            if (Base["ParentCode"] != null)
            {
                int _Id = GetByCode(User,RunOption,Base["ParentCode"].ToString(),out Message);
                if (_Id == 0)
                {
                    return null;
                }
                else
                {
                    _Object.ObjectParent = _Id;
                }
            }
            else if (Base["ParentId"] != null&&int.TryParse(Base["ParentId"].ToString(),out int _ParentId))
            {
                _Object.ObjectParent = _ParentId;
            }
            // TypeCode takes precedence over a numeric ObjectType and must resolve, while a
            // numeric type also sets UltraObjectType from the type's name, falling back to Page
            // when the name does not match.
            if (Base["TypeCode"] != null)
            {
                int _Type = ObjectTypeHandler.GetByCode(User, RunOption, Base["TypeCode"].ToString());
                if (_Type != 0)
                {
                    _Object.ObjectType = _Type;
                }
                else
                {
                    Message = new ActionMessage(ResultType.Error, Messages.ErrorFindObject ,Base["TypeCode"].ToString());
                    return null;
                }
            }
            else if (Base["ObjectType"] != null && int.TryParse(Base["ObjectType"].ToString(), out int _Type))
            {
                _Object.ObjectType = _Type;
                _Object.UltraObjectType = Code.ToEnum<UltraObjectType>(ObjectTypeHandler.GetName(User, RunOption, _Type), UltraObjectType.Page);
            }
            // Category and tag codes that do not resolve leave the loaded ids unchanged.
            if (Base["CategoryCode"] != null)
            {
                AdvObjectCategory _ObjectCategory = ObjectCategoryHandler.GetByCode(User, RunOption, Base["CategoryCode"].ToString());
                if (_ObjectCategory != null)
                {
                    _Object.ObjectCategory = _ObjectCategory.ObjectCategoryId;
                }
            }
            if (Base["TagCode"] != null)
            {
                AdvObjectTag _ObjectTag = ObjectTagHandler.GetByCode(User, RunOption, Base["TagCode"].ToString());
                if (_ObjectTag != null)
                {
                    _Object.ObjectTag = _ObjectTag.ObjectTagId;
                }
            }
            if (Base["ObjectName"] != null)
            {
                _Object.ObjectName = Base["ObjectName"].ToString();
            }
              if (Base["ObjectTitle"] != null)
            {
                // Title and value are wrapped in their own types, AdvObjectPart and ActionResult,
                // rather than kept as plain strings.
                _Object.ObjectTitle = new AdvObjectPart(Base["ObjectTitle"].ToString());
            }
            if (Base["ObjectValue"] != null)
            {
                _Object.ObjectValue = new ActionResult(Base["ObjectValue"].ToString());
            }
            // ObjectContent is set only when the key holds a value, so an empty entry does not
            // overwrite what AdvObject.Load filled in.
            if (!Base.IsNullOrEmpty("ObjectContent")) { _Object.ObjectContent = Base["ObjectContent"].ToString(); }
            Message = new ActionMessage(ResultType.Success, Messages.Success);
            return _Object;
        }
        catch (Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Path, ResultType.NotEnoughParam, "Create Object", "load object from data base", E.Message);
            Message = new ActionMessage(ResultType.Error, Messages.ErrorInParser, E.Message, null);
            return null;
        }
    }
    /// <summary>
    /// Opens an object by its ObjectCode: the code is first resolved to an id and then the id
    /// overload does the loading; null when no non-deleted row has the code.
    /// </summary>
    public static AdvObject Open(AdvUser User, RunOption RunOption,string ObjectCode, bool HasPermission, bool HasAccess, bool HasPolicies)
     {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            SqlResult _ObjectId= Application.Query.ExecSQLScaler(User,RunOption, Option, "Select top 1 * from Objects where (ObjectCode=" + Code.Quote(ObjectCode, "'") + ")and(Deleted=0)","ObjectId");
            if(_ObjectId.ResultType== ResultType.Success)
            {
                return Open(User,RunOption,Convert.ToInt32(_ObjectId.ResultId),HasPermission,HasAccess);
            }
            return null;
        }
    }
    /// <summary>
    /// Loads a complete object by id: the main row, then items with events, object-level options,
    /// settings, menus, filters, rules and parameters, plus permissions and access rows when
    /// requested, and a flag telling whether user settings exist. Returns null when the row is
    /// missing or any step throws.
    /// </summary>
    public static AdvObject Open(AdvUser User, RunOption RunOption,int ObjectId, bool HasPermission, bool HasAccess)
    {
        // These switches are all on, so every child table is read; each one guards one block
        // below.
        bool LoadItem = true;
        bool LoadOption = true;
        bool LoadSetting = true;
        bool LoadMenu = true;
        bool LoadFilter = true;
        bool LoadRule = true;
        bool LoadParameter = true;
        bool LoadUserSetting = true ;
        // _Status records the current step so that an exception is logged together with the stage
        // where it happened.
        Status _Status = Status.Start;
        try
        {
            if(User.Business(RunOption)!=null)
            {
                // Each open counts towards the business's LoadObject request total.
                User.Business(RunOption).RequestCount.LoadObject+=1;
            }
            _Status = Status.Lookup;
            AdvObject _Object;
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                using (AdvData _Data = Application.Query.ExecSQL(User, RunOption, Option, "Select top 1 * from Objects where (ObjectId=" + ObjectId + ")and(Deleted=0)"))
                {
                    if (_Data.Read())
                    {
                        using(ImportOption Option1=new ImportOption())
                        {
                            _Object = Load(User, RunOption,_Data.Table.RowToDetail(), out ActionMessage Message);
                        }
                        // A non-empty ObjectValue is parsed into ultra items up front, so
                        // rendering does not have to parse it again.
                        if(_Object!=null&&_Object.ObjectValue!=null && !_Object.ObjectValue.IsNullOrEmpty())
                        {
                                    Ultra _Ultra = new Ultra(_Object.ObjectValue.ToString(), null, _Object.ColCount, _Object.RowCount);
                                    _Ultra.OnDetail = new BaseOnDetail(UltraCompiler.OnBaseDetail);
                                    _Object.SetUltraItems(RunOption,UltraCompiler.ParserFunction(User, RunOption,_Object.ObjectValue.ToString()));
                        }
                    }
                    else
                    {
                        // A missing or deleted object is logged and null is returned before any
                        // child table is queried.
                        Application.Savelog(User, RunOption, LogType.Path, ResultType.NotEnoughParam, Application.Message(Messages.ErrorInLoadObject, null), "load object from data base", "Can Not load ObjectId:" + ObjectId);
                        return null;
                    }
                }
            }
            if (_Object != null)
            {
                using (SqlOption Option = new SqlOption(SqlSource.Platform))
                {
                    if (LoadItem)
                    {
                        _Status = Status.LoadItem;
                        using (AdvData _Data = Application.Query.ExecSQL(User, RunOption, Option, "Select * from ObjectDetails where (ObjectId=" + ObjectId + ")and(Deleted=0) Order by DetailOrder"))
                        {
                            // Each child collection stays null when its table has no rows, so
                            // callers check for null before counting.
                            if (!_Data.Empty())
                            {
                                _Object.Items = new AdvObjectItems();
                                while (_Data.Read())
                                {
                                    AdvObjectItem _Item = new AdvObjectItem(User, RunOption,_Data.Table.RowToDetail(),"Detail");
                                    // Every item also loads its own events, one query per item.
                                    _Item.Events=ObjectItemEventHandler.Opens(User, RunOption,ObjectId,_Item.Id);
                                    _Object.Items.Add(_Item);
                                }
                                _Object.Items.ToTree();
                            }
                        }
                    }
                    if (LoadOption)
                    {
                        _Status = Status.LoadOption;
                        // Only options with no ObjectDetailId, or 0, belong to the object itself;
                        // options tied to a detail are not loaded here.
                        using (AdvData _Data = Application.Query.ExecSQL(User, RunOption, Option, "Select * from ObjectOptions where (ObjectId=" + ObjectId + ")and((ObjectDetailId is null)or(ObjectDetailId=0))and(Deleted=0)"))
                        {
                            if (!_Data.Empty())
                            {
                                _Object.Options = new AdvObjectOptions();
                                while (_Data.Read())
                                {
                                    AdvObjectOption _Option=_Object.Options.Add(new AdvObjectOption(User, RunOption,_Data.Table.RowToDetail()));
                                    _Option.UltraItems=UltraCompiler.ParserFunction(User, RunOption,_Option.OptionValue.ToString());
                                    // Options whose structure is Item load their own sub-items
                                    // after being added.
                                    if(_Option.OptionStructure== ObjectOptionStructure.Item)
                                    {
                                        _Option.LoadItems(User, RunOption);
                                    }
                                }
                            }
                        }
                    }
                    if (LoadSetting)
                    {
                        _Status = Status.LoadSetting;
                        using (AdvData _Data = Application.Query.ExecSQL(User, RunOption, Option, "select * from ObjectSettings where (ObjectId=" + ObjectId + ")and(Deleted=0)"))
                        {
                            if (!_Data.Empty())
                            {
                                _Object.Settings = new AdvObjectSettings();
                                while (_Data.Read())
                                {
                                    _Object.Settings.Add(new AdvObjectSetting(_Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }
                    if (LoadMenu)
                    {
                        _Status = Status.LoadMenu;
                        using (AdvData _Data = Application.Query.ExecSQL(User, RunOption, Option, "select * from ObjectMenus where (ObjectId=" + ObjectId + ")and(Deleted=0) Order by MenuOrder"))
                        {
                            if (!_Data.Empty())
                            {
                                _Object.Menus = new AdvObjectMenus();
                                while (_Data.Read())
                                {
                                    _Object.Menus.Add(new AdvObjectMenu(User, RunOption,_Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }
                    if (LoadFilter)
                    {
                        _Status = Status.LoadFilter;
                        using (AdvData _Data = Application.Query.ExecSQL(User, RunOption, Option, "select * from ObjectFilters where (ObjectId=" + ObjectId + ")and(Deleted=0) Order by FilterOrder"))
                        {
                            // IsLoadObjectFilter records whether the object has any filters, which
                            // is set even when the collection stays null.
                            _Object.IsLoadObjectFilter=!_Data.Empty();
                            if (!_Data.Empty())
                            {
                                _Object.Filters = new AdvObjectFilters();
                                while (_Data.Read())
                                {
                                    _Object.Filters.Add(new AdvObjectFilter(User, RunOption,_Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }
                    if (LoadRule)
                    {
                        _Status = Status.LoadRule;
                        using (AdvData _Data = Application.Query.ExecSQL(User, RunOption, Option, "select * from ObjectRules where (ObjectId=" + ObjectId + ")and(Deleted=0)"))
                        {
                            if (!_Data.Empty())
                            {
                                _Object.Rules = new AdvObjectRules();
                                while (_Data.Read())
                                {
                                    _Object.Rules.Add(new AdvObjectRule(_Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }
                     if (LoadParameter)
                    {
                        _Status = Status.LoadParameter;
                        using (AdvData _Data = Application.Query.ExecSQL(User, RunOption, Option, "select * from ObjectParameters where (ObjectId=" + ObjectId + ")and(Deleted=0)"))
                        {
                            if (!_Data.Empty())
                            {
                                _Object.Parameters = new AdvObjectParameters();
                                while (_Data.Read())
                                {
                                    _Object.Parameters.Add(new AdvObjectParameter(_Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }
                     if (HasPermission)
                    {
                        _Status = Status.LoadPermission;
                        using (AdvData _Data = Application.Query.ExecSQL(User, RunOption, Option, "select * from ProgramPermissionItems where (ObjectId=" + ObjectId + ")and(Deleted=0)"))
                        {
                            if (!_Data.Empty())
                            {
                                _Object.Permissions=new ProgramPermissionItems();
                                while (_Data.Read())
                                {
                                    _Object.Permissions.Add(new ProgramPermissionItem(User,RunOption,_Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }
                     if (HasAccess)
                    {
                        _Status = Status.LoadAccess;
                        using (AdvData _Data = Application.Query.ExecSQL(User, RunOption, Option, "select * from ProgramAccess where (ObjectId=" + ObjectId + ")and(Deleted=0)"))
                        {
                            if (!_Data.Empty())
                            {
                                _Object.Accesses=new ProgramAccesses();
                                while (_Data.Read())
                                {
                                    _Object.Accesses.Add(new ProgramAccess(User,RunOption,_Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }
                    if (LoadUserSetting)
                    {
                        SqlResult _Result= Application.Query.ExecSQLScaler(User, RunOption, Option, "select Count(1) as ACount from UserSettings where (ObjectId=" + ObjectId + ")and(Deleted=0)","ACount");
                        // IsLoadUserSetting becomes true only when the count query succeeds and
                        // finds at least one row; a failed query leaves it unchanged.
                        if(_Result.ResultType==ResultType.Success) {_Object.IsLoadUserSetting = _Result.ResultId>0;}
                    }
                }
            }
            return _Object;
        }
        catch (Exception E)
        {
            // The log message adds the stage reached, for example ":StatusLoadMenu", to the
            // exception text.
            Application.Savelog(User, RunOption,LogType.ClientSide, ResultType.NotEnoughParam, Application.Message(Messages.ErrorInLoadObject, null), Application.Message(Messages.ErrorInLoadObject, null) + ":Status" + _Status.ToString(), E.Message);
            return null;
        }
    }
    /// <summary>
    /// Runs the stored procedure SpBaseObjects with no parameters, using a platform option built
    /// with -1 as its second argument.
    /// </summary>
    public static AdvData LoadBase(AdvUser User, RunOption RunOption)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform, -1))
        {
            using (JsonList _Data=new JsonArray())
            {
                return Application.Query.ExecPro(User, RunOption, Option, "SpBaseObjects", _Data);
            }
        }
    }
    /// <summary>
    /// Runs the stored procedure SpSelectObjects with no parameters, using the same option settings
    /// as LoadBase.
    /// </summary>
    internal static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform, -1))
        {
            using (JsonList _Data=new JsonArray())
            {
                return Application.Query.ExecPro(User,RunOption,Option, "SpSelectObjects", _Data);
            }
        }
    }
    /// <summary>
    /// Returns one page of non-deleted ObjectsInfo rows matching the caller's condition list,
    /// ordered by title and sized by Application.MaxRowCount.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, AdvObjectConditions Query, int PageIndex)
    {
        using (SqlPaging Paging = new SqlPaging(PageIndex, Application.MaxRowCount))
        {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // "(Deleted=0)" is added to the caller's condition object itself, so it remains
                // there after this call returns.
                Query.Add("(Deleted=0)");
                return Application.Query.ExecSQL(User,RunOption, Option, Paging, "select * from ObjectsInfo where " + Query.FilterQuery + " Order by ObjectTitle");
            }
        }
    }
    /// <summary>
    /// Counts the program's non-deleted objects and returns the count as text.
    /// </summary>
    public static string Count(AdvUser User, RunOption RunOption,ProgramInfo SelectProgram)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQLScaler(User,RunOption, Option, "Select Count(*) as ACount from Objects where (ProgramId=" + SelectProgram.ProgramId + ")and(Deleted=0)", "ACount").Result.ToString();
        }
    }
    /// <summary>
    /// Returns one page of id, name, title and URL for a program's non-deleted objects; Query is
    /// appended as is after the fixed conditions, so it must begin with its own connector such as
    /// "and(...)".
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption,int ProgramId, int PagingCount, int PageIndex, string Query)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            using (SqlPaging Paging = new SqlPaging(PageIndex, PagingCount))
            {
                return Application.Query.ExecSQL(User, RunOption,Option, Paging, "Select ObjectId,ObjectName,ObjectTitle,ObjectUrl from Objects where (programId=" + ProgramId + ")and(Deleted=0)" + Query);
            }
        }
    }
    /// <summary>
    /// Lists visible typed objects that the user's parent account may view according to
    /// UserAccesses, ordered by ObjectOrder.
    /// </summary>
    public static AdvData LoadsWithCondition(AdvUser User, RunOption RunOption)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return  Application.Query.ExecSQL(User,RunOption, Option, "Select ObjectTitle,ObjectName,ObjectImg from Objects where (ObjectType>0)and(Deleted=0)and(ObjectHidden=0)and(ObjectId in (Select ObjectId From UserAccesses where (UserId=" + User.ParentId + ")and(canview=1))) order by ObjectOrder");
        }
    }
    /// <summary>
    /// Updates only an object's query and value, then renews it as a base or normal object
    /// depending on the ObjectBase column stored in its row.
    /// </summary>
    public static SqlResult SaveObjectText(AdvUser User, RunOption RunOption,int ProgramId, int ObjectId, string ObjectQuery, string ObjectValue)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            using (JsonList _Data = new JsonArray())
            {
                _Data.Add("ObjectId", ObjectId, FieldType.int4);
                _Data.Add("ObjectQuery", ObjectQuery);
                _Data.Add("ObjectValue", ObjectValue);
                _Data.Add("Deleted", "false", FieldType.Boolean);
                // The renew step runs only after a successful update and re-reads the row to
                // decide between RenewBase and Renew.
                SqlResult _Result = Application.Query.ProUpdate(User, RunOption, Option, "Objects", _Data,"ObjectId");
                if (_Result.ResultType == ResultType.Success)
                {
                    using (AdvData _Object = LoadObject(User, RunOption,ObjectId))
                    {
                        if (_Object.Read())
                        { if (_Object["ObjectBase"] != null && Code.CheckBoolean(_Object["ObjectBase"].ToString()))
                            {
                               RenewBase(User, RunOption,ObjectId,true);
                            }
                            else
                            {
                                Renew(User, RunOption,ProgramId, ObjectId,true);
                            }
                        }
                    }
                }
                return _Result;
            }
        }
    }

    /// <summary>
    /// Returns the name and type name of one non-deleted object through the business's query runner
    /// rather than Application.Query.
    /// </summary>
    internal static AdvData Load(AdvUser User, RunOption RunOption,int ObjectId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "select top 1 ObjectName,ObjectTypeName from ObjectsInfo where (ObjectId=" + ObjectId + ")and(Deleted=0)");
        }
    }

    /// <summary>
    /// Lists visible objects of one group and program whose InputType is positive and which GroupId
    /// may view according to ProgramAccessInfo, ordered by ObjectOrder.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, string ObjectGroup, int ProgramId, int GroupId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select ObjectName,ObjectTitle,ObjectUrl,ObjectImg from Objects where (InputType > 0)and(ObjectHidden=0)and(ObjectGroup=" + Code.Quote(ObjectGroup, "'") + ")and(ProgramId=" + ProgramId + ")and(ObjectId in (Select ObjectId From ProgramAccessInfo where (UserId=" + GroupId + ")and(canview=1)))and(Deleted = 0) order by ObjectOrder");
        }
    }
    /// <summary>
    /// Returns the full non-deleted row of an object by exact name within one program.
    /// </summary>
    public static AdvData GetByName(AdvUser User, RunOption RunOption, int ProgramId, string ObjectName)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User,RunOption, Option, "Select top 1 * from Objects where (ObjectName=" + Code.Quote(ObjectName, "'") + ")and(ProgramId=" + ProgramId + ")and(Deleted=0)");
        }
    }
    /// <summary>
    /// Returns the default option template: each key maps to a "Name:=value" line, with ColCount
    /// set to 6, AutoComplete off and every other entry empty.
    /// </summary>
    public static JsonList BaseOptions()
    {
        JsonArray _Table = new JsonArray();
        _Table.Add("ColCount", "ColCount:=6;");
        _Table.Add("Condition", "Condition:=;");
        _Table.Add("InputMode", "InputMode:=");
        _Table.Add("AutoComplete", "AutoComplete:=off");
        _Table.Add("Ultra-Language", "Ultra-Language:=");
        _Table.Add("Ultra-Title", "Ultra-Title:=");
        _Table.Add("Ultra-Value", "Ultra-Value:=");
        _Table.Add("Ultra-Result", "Ultra-Result:=");
        _Table.Add("Ultra-Param", "Ultra-Param:=");
        _Table.Add("Ultra-Before", "Ultra-Before:=");
        _Table.Add("Ultra-Success", "Ultra-Success:=");
        _Table.Add("Ultra-Error", "Ultra-Error:=");
        _Table.Add("Ultra-Shift", "Ultra-Shift:=");
        _Table.Add(ItemAttribute.Ultra_Next.ToString(), ItemAttribute.Ultra_Next.ToString() + ":=");
        _Table.Add(ItemAttribute.ClassContainer.ToString(), ItemAttribute.ClassContainer.ToString() + ":=;");
        return _Table;
    }
    /// <summary>
    /// Sets ObjectLock to 1 for the object, which CheckLock and CheckAbility then treat as locked.
    /// </summary>
    public static SqlResult Lock(AdvUser User, RunOption RunOption, int objectId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.RunSQL(User, RunOption, Option, "update objects set ObjectLock=1 where ObjectId=" + objectId + "");
        }
    }
    /// <summary>
    /// Clears ObjectLock so CheckAbility allows changes again.
    /// </summary>
    public static SqlResult UnLock(AdvUser User, RunOption RunOption, int objectId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.RunSQL(User, RunOption, Option, "update objects set ObjectLock=0 where ObjectId=" + objectId + "");
        }
    }
    /// <summary>
    /// Returns the application-wide limit; the user and run arguments are not used.
    /// </summary>
    public static int GetMaxDataCount(AdvUser user, RunOption RunOption)
    {
        return Application.MaxDataCount;
    }
    /// <summary>
    /// Counts all non-deleted objects through the business's query runner; -1 means the query layer
    /// was not ready, the query failed or it threw.
    /// </summary>
    public static int CountOfObjects(AdvUser User, RunOption RunOption)
    {
        try
        {
            if (Application.ReadyQuery(User, RunOption))
            {
                using (SqlOption Option = new SqlOption(SqlSource.Platform))
                {
                    SqlResult _Result= User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select Count(1) as ACount from Objects where Deleted=0", "Acount");
                    if(_Result.ResultType== ResultType.Success)
                    {
                        return (int)_Result.ResultId;
                    }
                }
            }
            return -1;
        }
        catch (Exception)
        {
            return -1;
        }
    }
    /// <summary>
    /// Returns the stored ObjectQuery of a non-deleted object, or an empty string when the lookup
    /// fails.
    /// </summary>
    public static string GetObjectQuery(AdvUser User, RunOption RunOption,int ObjectId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
           SqlResult _Result= User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "select top 1 ObjectQuery from ObjectsInfo where (ObjectId=" + ObjectId + ")and(Deleted=0)", "ObjectQuery");
           if(_Result.ResultType== ResultType.Success)
           {
             return _Result.Result.ToString();
           }
           return string.Empty;
        }
    }
    /// <summary>
    /// Clears an object's parent links, codes and security lists in place: every item's ParentId is
    /// set to 0, each child collection's codes are reset by its handler, and the access and
    /// permission lists are emptied.
    /// </summary>
    public static void ResetCode(AdvObject Object)
    {
        if(Object.Items!=null&&Object.Items.Count>0)
        {
            foreach (var _Item in Object.Items)
            {
                // ParentId is cleared before the item codes are reset, so no item still points at
                // a parent id from the old tree.
                _Item.ParentId=0;
            }
        }
        ObjectItemHandler.ResetCode(Object.Items);
        ObjectMenuHandler.ResetCode(Object.Menus);
        ObjectOptionHandler.ResetCode(Object.Options);
        ObjectFilterHandler.ResetCode(Object.Filters);
        ObjectRuleHandler.ResetCode(Object.Rules);
        ObjectSettingHandler.ResetCode(Object.Settings);
        ObjectParameterHandler.ResetCode(Object.Parameters);
        ObjectHelpHandler.ResetCode(Object.Helps);
        if(Object.Accesses!=null)
        {
            Object.Accesses.Clear();
        }
        if(Object.Permissions!=null)
        {
            Object.Permissions.Clear();
        }
    }
}
