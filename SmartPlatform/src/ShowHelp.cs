
/*
 * Registers two admin actions, a help page under /admin/help/ and a tip viewer, and builds what
 * they show. Help reads an action word from the request and sends it to search, per-object help or
 * boarding pages. With no action word, it shows object help when an object is named, or else
 * serves a language-specific .htm file taken from the rest of the path, or else draws a default
 * page with a Back toolbar. ShowObject and ShowBoarding share one pattern: resolve an object id,
 * load help rows, and render each row as a heading plus a note inside one wrapper div. ShowTip
 * loads a tip file and expands its short codes before wrapping it in a page.
 */
using System;


internal static class ShowHelp
{
    /// <summary>
    /// Both actions are registered with high security and admin themes under the same URL and icon.
    /// The ActionItem returned by each Add is kept only long enough to attach a language-keyed
    /// title.
    /// </summary>
    public static void Initial()
    {
        ActionItem v;
        v=Application.Add("Platform.ShowHelp" , "ShowHelp" , new BaseRun(Help) , new ActionType[] {ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Tools}, SecurityType.High, ThemesType.AdminThemes, "/admin/help/","help.png");
        v.ActTitle=new AdvObjectPart("language.ShowHelp");
        v=Application.Add("Platform.ShowTip" , "ShowTip" , new BaseRun(ShowTip) , new ActionType[] {ActionType.Systemic, ActionType.Base, ActionType.Protected}, SecurityType.High, ThemesType.AdminThemes, "/admin/help/","help.png");
        v.ActTitle=new AdvObjectPart("language.ShowTip");
	

    }

    /// <summary>
    /// Every request to /admin/help/ arrives here. Each named action returns from inside the
    /// switch, so only requests without an action word reach the object check, the file lookup and
    /// the default page below.
    /// </summary>
    private static ActionResult Help(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {
        //---Check Input
        string ActionType=Code.GetActionType(User,RunOption,BaseDetail,"/admin/help/");
        // C# matches case labels by value, not by their order, so the empty-string case placed
        // after default still catches requests with no action word. Any other word not listed ends
        // in the not-found message.
        switch (ActionType)
        {
            case "search":
                return SearchHelp(User,RunOption,BaseDetail);
            case "Object":
                return ShowObject(User,RunOption,BaseDetail);
            case "boarding": //show Boarding Pages
                return ShowBoarding(User,RunOption,BaseDetail);
            
            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));

            case "":
		break;

        }

        // A request that names an object but carries no action word still gets that object's help,
        // exactly as the "Object" action would.
        if(BaseDetail["ObjectId"]!=null||BaseDetail["ObjectName"]!=null)
        {
            return ShowObject(User,RunOption,BaseDetail);
        }


	//Show Page 
	if(!string.IsNullOrEmpty(RunOption.Page.Path(RunOption)))
	{
	// The path is lowercased before every occurrence of "/admin/help/" is removed, so a mixed-case
	// request still matches. For example, "/admin/help/Users/List/" becomes "users/list/" here,
	// then "users/list" once the trailing slash goes, then "users/list.htm".
	string FilePath=RunOption.Page.Path(RunOption).ToLower().Replace("/admin/help/","");
		if(!string.IsNullOrEmpty(FilePath))
		{
		   // Only one trailing slash is stripped, which keeps a folder-style path from ending up
		   // as "name/.htm".
		   if(FilePath.EndsWith("/"))FilePath=FilePath.Substring(0,FilePath.Length-1);
		   // A path that already ends in ".htm" is left as it is, so "a.htm" does not become
		   // "a.htm.htm".
		   if(!FilePath.EndsWith(".htm"))FilePath+=".htm";
		   
		   ActionMessage Message;
		   // The file is read from the platform URL under /help/ plus the user's language name, so
		   // each language has its own tree of help files. ActionCache.None reads the file on
		   // every call, unlike the memory cache that ShowTip uses, and the out message is not
		   // inspected.
		   return	Application.Files.OpenFile(User,RunOption,Application.DefaultPlatformUrl+"/help/"+User.Language.Name+"/"+FilePath,ActionCache.None,out Message);
		}

	}


	//---Default Help Page
        using (AdvObjectItem objPage=new AdvObjectItem("Page",ComponentType.Division))
        {
            // The default page is an empty division that is passed to the page builder together
            // with the toolbar.
            objPage.Items=new AdvObjectItems();

            using(AdvObjectItem PageSection=new AdvObjectItem("PageLinks",ComponentType.Toolbar))
            {
                PageSection.Items=new AdvObjectItems();


                // The only control on the default page is a Back button that leads to
                // /admin/application/.
                AdvObjectItem objBtn=PageSection.Items.Add("Back",ComponentType.Button,HtmlButtonType.Ultra);
                objBtn.Action=User.CreateUrl(RunOption,"/admin/application/");
                objBtn.Title=new AdvObjectPart(User.Title(Titles.Back));
                objBtn.Image=new AdvObjectImage("Back.png");

                // The return sits inside both using blocks, so the toolbar and the page object are
                // disposed only after ShowPage has produced its result.
                return UltraPage.ShowPage(User,RunOption,"/admin/help/",User.Title(Titles.Help),ElementCompiler.Compile(User,RunOption,objPage,RunOption.DrawOption,BaseDetail),"ShowHelp","","",PageSection,BaseDetail);
            }
        }
    }

    /// <summary>
    /// Builds an inline help fragment for one object. The result is compiled directly rather than
    /// wrapped in a full page, so it can be embedded by whatever called the "Object" action.
    /// </summary>
    private static ActionResult ShowObject(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {

        using(SqlOption RunSql=new SqlOption())
        {
            string ObjectId="";
            // An ObjectName is turned into an id by looking it up among the current program's
            // objects that are not deleted. If ObjectId is also supplied, the assignment below
            // overrides the looked-up value.
            if(BaseDetail["ObjectName"]!=null)
            {
                ObjectId=User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,RunSql,"Select ObjectId from Objects where (ObjectName="+Code.Quote(BaseDetail["ObjectName"].ToString(),"'")+")and(ProgramId="+User.Program(RunOption).ProgramId+")and(Deleted=0)","ObjectId").Result.ToString();
            }
            if(BaseDetail["ObjectId"]!=null)
            {
                ObjectId=BaseDetail["ObjectId"].ToString();
            }
            // Neither parameter given, or a name that resolved to nothing, ends in a
            // not-enough-parameters note instead of a query.
            if(string.IsNullOrEmpty(ObjectId))
            {
                return UltraPage.ShowNote(User,RunOption,ResultType.Error,User.Title(Titles.Help),User.Message(Messages.ErrorNotEnoughParam),"","","");
            }


            // Only rows that are not deleted and have HelpType 1 are shown for the object.
            using (AdvData Data=User.Business(RunOption).Query().ExecSQL(User,RunOption,RunSql,"select * from ObjectHelpsInfo where (Deleted=0)and(HelpType=1)and(ObjectId="+Code.Quote(ObjectId,"'")+")"))
            {

                if(Data.Count>0)
                {



                    using(AdvObjectItem Item=new AdvObjectItem("Item",ComponentType.Page))
                    {


                        using(HtmlTag Div=new HtmlTag(Item.Id.ToString(),"div",""))
                        {
                            Div.Class.Append("sp-help");

                            // Admin users get an edit entry pointing to /admin/object/help/. It
                            // opens in a new target. When both parameters are present, ObjectName
                            // wins here, which is the reverse of the id resolution above.
                            if(User.IsAdminGroup)
                            {
                                string DetailWord="";
                                if(BaseDetail["ObjectId"]!=null)DetailWord="?ObjectId="+BaseDetail["ObjectId"].ToString();
                                if(BaseDetail["ObjectName"]!=null)DetailWord="?ObjectName="+BaseDetail["ObjectName"].ToString();

                                HtmlTag divEdit=Div.Add(Item.Id.ToString(),"div");
                                divEdit.Class.Append("sp-center");
                                HtmlTag aEdit=divEdit.Add(Item.Id.ToString(),"div");
                                aEdit.AddAttribute("href","/admin/object/help/"+DetailWord);
                                aEdit.AddAttribute("target","_blank");
                                aEdit.InnerHtml.Append(User.Title(Titles.Edit));
				
                            }
                            // Each help row adds a div holding an h2 with HelpTitle, followed by a
                            // div with HelpNote. Both are appended as inner HTML, so stored markup
                            // is rendered as markup.
                            while(Data.Read())
                            {
                                HtmlTag divTitle=Div.Add(Item.Id.ToString(),"div");
                                divTitle.Class.Append("sp-help-title");
                                HtmlTag Title=divTitle.Add(Item.Id.ToString(),"h2");
                                Title.InnerHtml.Append(Data["HelpTitle"].ToString());


                                HtmlTag divNote=Div.Add(Item.Id.ToString(),"div");
                                divNote.Class.Append("sp-help-text");
                                divNote.InnerHtml.Append(Data["HelpNote"].ToString());

                            }
                            using (AdvObjectItem objPage=new AdvObjectItem("Page",ComponentType.Division))
                            {
                                objPage.Items=new AdvObjectItems();
                                // The finished div is drawn to output first and set as the Value
                                // of a plain division, which is then compiled into the action
                                // result.
                                objPage.Value=Div.Draw(User,RunOption,RunOption.DrawOption,null,BaseDetail);
                                return ElementCompiler.Compile(User,RunOption,objPage,RunOption.DrawOption,BaseDetail);
                            }
                        }
                    }

                }
                // An object that exists but has no matching help rows ends here with a
                // page-not-found note.
                return UltraPage.ShowNote(User,RunOption,ResultType.Error,User.Title(Titles.Help),User.Message(Messages.ErrorFindPage),"","","");
            }
        }
    }

    /// <summary>
    /// Follows the same id resolution and rendering as ShowObject, but the rows come from the
    /// SpSelectBoarding procedure, which is given the current user as well as the object. The
    /// output uses the sp-boarding classes.
    /// </summary>
    private static ActionResult ShowBoarding(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {

        using(SqlOption RunSql=new SqlOption())
        {
            string ObjectId="";
            if(BaseDetail["ObjectName"]!=null)
            {
                ObjectId=User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,RunSql,"Select ObjectId from Objects where (ObjectName="+Code.Quote(BaseDetail["ObjectName"].ToString(),"'")+")and(ProgramId="+User.Program(RunOption).ProgramId+")and(Deleted=0)","ObjectId").Result.ToString();
            }
            if(BaseDetail["ObjectId"]!=null)
            {
                ObjectId=BaseDetail["ObjectId"].ToString();
            }
            if(string.IsNullOrEmpty(ObjectId))
            {
                return UltraPage.ShowNote(User,RunOption,ResultType.Error,User.Title(Titles.Help),User.Message(Messages.ErrorNotEnoughParam),"","","");
            }

            using (DetailList Param=new DetailList())
            {
                // UserId is passed as a decimal field and ObjectId as the string resolved above.
                Param.Add("UserId",User.UserId,FieldType.Decimal);
                Param.Add("ObjectId",ObjectId);

        	using (AdvData Data=User.Business(RunOption).Query().ExecPro(User,RunOption,RunSql,"SpSelectBoarding",Param))
	        {

                // An empty result set is not treated as an error here.
                if(!Data.Empty())
                {



                    using(AdvObjectItem Item=new AdvObjectItem("Page",ComponentType.Page))
                    {


                        using(HtmlTag Div=new HtmlTag(Item.Id.ToString(),"div",""))
                        {
                            Div.Class.Append("sp-boarding");

                            if(User.IsAdminGroup)
                            {
                                string DetailWord="";
                                if(BaseDetail["ObjectId"]!=null)DetailWord="?ObjectId="+BaseDetail["ObjectId"].ToString();
                                if(BaseDetail["ObjectName"]!=null)DetailWord="?ObjectName="+BaseDetail["ObjectName"].ToString();

                                HtmlTag divEdit=Div.Add(Item.Id.ToString(),"div");
                                divEdit.Class.Append("sp-center");
                                HtmlTag aEdit=divEdit.Add(Item.Id.ToString(),"div");
                                aEdit.AddAttribute("href","/admin/object/help/"+DetailWord);
                                aEdit.AddAttribute("target","_blank");
                                aEdit.InnerHtml.Append(User.Title(Titles.Edit));
				
                            }
                            while(Data.Read())
                            {
                                HtmlTag divTitle=Div.Add(Item.Id.ToString(),"div");
                                divTitle.Class.Append("sp-boarding-title");
                                HtmlTag Title=divTitle.Add(Item.Id.ToString(),"h2");
                                Title.InnerHtml.Append(Data["HelpTitle"].ToString());


                                HtmlTag divNote=Div.Add(Item.Id.ToString(),"div");
                                divNote.Class.Append("sp-boarding-text");
                                divNote.InnerHtml.Append(Data["HelpNote"].ToString());

                            }
                            using (AdvObjectItem objPage=new AdvObjectItem("Page",ComponentType.Division))
                            {
                                objPage.Items=new AdvObjectItems();
                                objPage.Value=Div.Draw(User,RunOption,RunOption.DrawOption,null,BaseDetail);
                                return ElementCompiler.Compile(User,RunOption,objPage,RunOption.DrawOption,BaseDetail);
                            }
                        }
                    }

                }
                // When the procedure returns no rows, a bare Success result is returned, so
                // nothing is drawn and no error note appears.
                return new ActionResult(ResultType.Success);
            }
        }
        }
    }

    /// <summary>
    /// Searches the help rows by free text and lists the hits in an accordion.
    /// </summary>
    private static ActionResult SearchHelp(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {
        // Single quotes are doubled because the text is placed inside N'...' literals, so O'Neil
        // becomes O''Neil.
        string Text=BaseDetail["Text"].ToString().Replace("'","''");
        using (SqlOption RunSql=new SqlOption())
        {
            using(AdvData Data=User.Business(RunOption).Query().ExecSQL(User,RunOption,RunSql,
                                                                        "select * from ObjectHelpsInfo where (Deleted=0)and(Subject like N'%"+Text+"%' or Des Like N'%"+Text+"%' or [ObjectTitle] Like N'%"+Text+"%') "))
            {

                using (AdvObjectItem Accordion=new AdvObjectItem("accordion",ComponentType.Accordion))
                {


                    Accordion.Items=new AdvObjectItems();
                    // With no hits, a single entry made of the Search title and a no-data message
                    // is added instead, so the accordion is never drawn empty.
                    if(Data.Count>0)
                    {
                        while (Data.Read())
                        {
                            AdvObjectItem objItem=Accordion.Items.Add("div",ComponentType.Division);
                            objItem.Items=new AdvObjectItems();
                            AdvObjectItem objTitle=objItem.Items.Add("h3",ComponentType.Label);
                            // Each hit's heading joins ObjectTitle and Subject with "--", for
                            // example "Users--Add user". The null-conditional calls turn a null
                            // column into an empty part.
                            objTitle.Value=new ActionResult(Data["ObjectTitle"]?.ToString()+"--"+Data["Subject"]?.ToString());

                            AdvObjectItem objNote=objItem.Items.Add("h3",ComponentType.Label);
                            objNote.Value=new ActionResult(Data["Des"].ToString());
                        }
                    }
                    else
                    {
                        AdvObjectItem objItem=Accordion.Items.Add("div",ComponentType.Division);
                        objItem.Items=new AdvObjectItems();
                        AdvObjectItem objTitle=objItem.Items.Add("h3",ComponentType.Label);
                        objTitle.Value=new ActionResult(User.Title(Titles.Search));

                        AdvObjectItem objNote=objItem.Items.Add("h3",ComponentType.Label);
                        objNote.Value=new ActionResult(User.Message(Messages.NoDataFound));
                    }

                    return ElementCompiler.Compile(User,RunOption,Accordion,RunOption.DrawOption,BaseDetail);
                }
            }
        }
    }

	 /// <summary>
	 /// Shows a named tip file as a full page. The Back button here is the same one the default
	 /// help page uses.
	 /// </summary>
	 private static ActionResult ShowTip(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {
        ActionResult Value;
        // A TipName without "/" is taken as a folder, so "intro" loads /tips/intro/default.htm. A
        // name with "/" is appended directly after "/tips", so "/guide/a.htm" loads
        // /tips/guide/a.htm.
        if(!BaseDetail["TipName"].ToString().Contains("/"))
        {
            ActionMessage Message;
            // Tips are cached fully in memory, so repeat requests for the same tip do not reread
            // the file.
            Value=Application.Files.OpenFile(User,RunOption,Application.DefaultPlatformUrl+"/tips/"+BaseDetail["TipName"].ToString()+"/default.htm",ActionCache.Full_Memory,out Message);
        }
        else
        {
            ActionMessage Message;
            Value=Application.Files.OpenFile(User,RunOption,Application.DefaultPlatformUrl+"/tips"+BaseDetail["TipName"].ToString(),ActionCache.Full_Memory,out Message);
        }
        // Short codes in the tip content are expanded before the content is placed in the page.
        Value=ShortCodes.Compile(User,RunOption,Value,null,BaseDetail,0,false);

        using(AdvObjectItem PageSection=new AdvObjectItem("PageLinks",ComponentType.Toolbar))
        {
            PageSection.Items=new AdvObjectItems();


            AdvObjectItem objBtn=PageSection.Items.Add("Back",ComponentType.Button,HtmlButtonType.Ultra);
            objBtn.Action=User.CreateUrl(RunOption,"/admin/application/");
            objBtn.Title=new AdvObjectPart(User.Title(Titles.Back));
            objBtn.Image=new AdvObjectImage("Back.png");
            return UltraPage.ShowPage(User,RunOption,Application.DefaultPlatformUrl+"/tips/",User.Title(Titles.Tips),Value,"tips",
                                      "","",PageSection,BaseDetail);

        }
    }

    /// <summary>
    /// Returns success without drawing anything and takes no input into account.
    /// </summary>
    private static ActionResult Boarding(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {

      return new ActionResult(ResultType.Success);
    }
}
