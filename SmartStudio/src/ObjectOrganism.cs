/*
 * Handles admin requests under "/admin/object/organism/" for an object; any action requires edit
 * rights. Show parses ParentId once and dispatches insert, link, edit and save, passing ParentId
 * only to save. Insert and link render HTML templates from the plugin folder. The link page lists
 * the current program's non-deleted objects, and its own "save" action stores the link through
 * ObjectHandler.SaveObjectOrganism. Edit fills the detail template either with defaults for a new
 * detail or with a stored ObjectDetails row.
 */
using Smart;
public static class ObjectOrganism
{
    //display object view in admin mode
    public static ActionResult Show(AdvUser User,RunOption RunOption,StudioType StudioType,Parameters BaseDetail,int ProgramId,int ObjectId)
	{
   		//has no access
		if (RunOption.Access.CanEdit != true)  
        {
			// Without edit rights a note is logged and shown, and no action below runs.
			return Application.ShowProlog(User,RunOption,LogType.Note,ResultType.Failed,"EditObject",User.Title(Titles.Object),User.Message(Messages.CanNot));
        }

        // ParentId stays 0 when it is missing or unparsable.
        int iParentId=0;
        if(BaseDetail["ParentId"]!=null) int.TryParse(BaseDetail["ParentId"].ToString(),out iParentId);
        // Actions are resolved relative to BaseUrl, the organism path declared at the end of the
        // class.
        switch(Code.GetActionType(User,RunOption,BaseDetail.GetList(),BaseUrl))
		{
        case "insert": return EnterObjectOrganism(User,RunOption,BaseDetail,ObjectId);
        case "link":return EnterObjectLink(User,RunOption,BaseDetail,ObjectId);
        case "edit":return EditObjectOrganism(User,RunOption,BaseDetail,ObjectId);
        case "save":return SaveObjectOrganism(User,RunOption,BaseDetail,ObjectId,iParentId);
        }
        return new ActionResult(ResultType.Success); 
    }
    
    //create select organism form
    private static ActionResult EnterObjectOrganism(AdvUser User,RunOption RunOption, Parameters BaseDetail,int ObjectId)
    {
        // The page item is disposed on return; the response is only the Select.htm template
        // compiled with the request's parameters.
        using(AdvObjectItem item=new AdvObjectItem("Page",ComponentType.Page))
        {    
            item.Items=new AdvObjectItems();
            ActionResult file=Application.Files.OpenFile(User,RunOption,Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Object/Organism/Select.htm",ActionCache.None,out ActionMessage Message);  
            return ShortCodes.Compile(User, RunOption,file, null, BaseDetail.GetList());
        }
    }

    //create object link form
    private static ActionResult EnterObjectLink(AdvUser User,RunOption RunOption, Parameters BaseDetail,int ObjectId)
    {
        // A second action is resolved relative to "/admin/object/organism/link/"; only "save"
        // branches away, and anything else shows the link form.
        switch(Code.GetActionType(User,RunOption,BaseDetail.GetList(),UltraUrl.Combine(BaseUrl,"/link/")))
		{
        case "save":return SaveObjectLink(User,RunOption,BaseDetail,ObjectId);
        }

        using(ActionResult file=Application.Files.OpenFile(User, RunOption,Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Object/Organism/ObjectLink.htm",ActionCache.None,out ActionMessage Message))
        {
            using(SqlOption option=new SqlOption(SqlSource.Read))
            {
                // Lists the current program's non-deleted objects as data for the ObjectLink
                // template.
                using(AdvData data=Application.Query.ExecSQL(User, RunOption, option, "Select * from Objects where (ProgramId="+ User.Program(RunOption).ProgramId.ToString() + ")and(deleted=0)"))
                {
                    using(Ultra ultra=new Ultra(file.ToString()))
                    {
                        using(AdvObjectItem _PageLinks=new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                        {
                            _PageLinks.Items=new AdvObjectItems();
                            AdvObjectItem _Back=_PageLinks.Items.Add("Back",ComponentType.Button,HtmlButtonType.Back);
                            _Back.Action=User.CreateUrl(RunOption,"/admin/object/");
                            _Back.Title=new AdvObjectPart(User.Title(Titles.Back));
                            _Back.Image=User.CreateIcon(RunOption,"/object/back.png");
                            // The page is posted under the link path, so its save action reaches
                            // SaveObjectLink through the switch above.
                            return UltraPage.ShowPage(User,RunOption,"/admin/object/organism/link/","ObjectLink",new ActionResult(UltraCompiler.CompileUltra(User,RunOption,ultra,data, null, BaseDetail.GetList())),"","","",_PageLinks, BaseDetail);
                        }
                    }
                }
            }
        }
    }

    //save object link
    private static ActionResult SaveObjectLink(AdvUser User,RunOption RunOption, Parameters BaseDetail,int ObjectId)
    {  
        // Starts from all request parameters and adds ObjectId and ParentId as text; both fields
        // are read with ToString, so each must be present in the request.
        using(JsonList List=new JsonArray(BaseDetail.GetList())) 
        {
            List.Add("ObjectId",BaseDetail["ObjectId"].ToString());
            List.Add("ParentId",BaseDetail["ParentId"].ToString());
            using(AdvObjectOrganism Item=new AdvObjectOrganism(List))
            {
                SqlResult result=ObjectHandler.SaveObjectOrganism(User,RunOption,Item);  
                // A positive ResultId counts as saved: a notice is shown and the client navigates
                // to the object's detail page with the same ObjectId and ParentId.
                if(result.ResultId>0)
                {
                    return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Object) , "Transfer Details", "")
                        .Append(JavaScript.ShowPage("/admin/object/detail/?ObjectId=" + ObjectId.ToString()+"&ParentId="+BaseDetail["ParentId"].ToString(),"")
                    );
                }
                else
                {
                    // Otherwise an error notice carries the message for the result type.
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Object) , User.Message(Code.Message(result.ResultType)), "");
                }
            }
        }
    }

    // display update form fields/array
    private static ActionResult EditObjectOrganism(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ObjectId)
    {
        //load design
        ActionResult DesignFile;

        //create field page
        using(AdvObjectItem temp=new AdvObjectItem("Page",ComponentType.Page))
        {
            temp.Items=new AdvObjectItems();
        }
    
        //open design file
        DesignFile=Application.Files.OpenFile(User,RunOption,Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Object/EnterObjectDetail.htm",ActionCache.Server,out ActionMessage Message);    
        // Without ObjectDetailId the template is filled for a new detail: not hidden, not
        // read-only, not required, matter 1, string field type, Array detail type, and ParentId
        // "0" when none was posted.
        if(BaseDetail["ObjectDetailId"]==null)
        {
            using(JsonList List=new JsonArray())
            {
                List.Add("ObjectId",ObjectId);
                if(BaseDetail["ParentId"]!=null) List.Add("ParentId",BaseDetail["ParentId"].ToString()); else List.Add("ParentId","0");
                List.Add("DetailIsHidden", false );
                List.Add("DetailIsReadOnly",false);
                List.Add("DetailIsRequired", false );
                List.Add("DetailMatter", 1 );
                List.Add("FieldType","string");
                List.Add("DetailType",(int)DetailType.Array);
                DesignFile=ShortCodes.Compile(User,RunOption,DesignFile, null, List);
                // "[Wizard]" is renamed to "[%Wizard%]" before ClearCode runs and is replaced with
                // the wizard markup only after ClearCode has run.
                DesignFile.Replace("[Wizard]","[%Wizard%]");
                DesignFile=new ActionResult(ShortCodes.ClearCode(DesignFile.ToString()));
                DesignFile.Replace("[%Wizard%]",BaseStudio.ShowWizard(User,RunOption,BaseDetail.GetList()).ToString());
            }
        }
        else
        {
            // An unparsable ObjectDetailId leaves 0, which the query then uses for its match.
            int.TryParse(BaseDetail["ObjectDetailId"].ToString(),out int ObjectDetailId);
            using(SqlOption option=new SqlOption(SqlSource.Read))
            {
                using(JsonList List=Application.Query.ExecSQL(User, RunOption, option, "Select top 1 * from ObjectDetails where (ObjectDetailId=" + ObjectDetailId.ToString() + ")and(Deleted=0)").ToDetailByRead())
                {
                    // DetailRule and DetailType default to empty strings when the row lacks them.
                    string DetailRule=""; if(List["DetailRule"]!=null) DetailRule=List["DetailRule"].ToString();
                    string DetailType="";  if(List["DetailType"]!=null) DetailType=List["DetailType"].ToString();

                    // Escapes "&" first and then "</textarea>" so the value can sit inside a
                    // textarea. For example "a&b</textarea>" becomes "a&amp;b&lt;/textarea&gt;",
                    // and the entity produced by the second step is not escaped again.
                    string DetailValue=(List["DetailValue"]?.ToString()??"").Replace("&","&amp;").Replace("</textarea>","&lt;/textarea&gt;"); List.Remove("DetailValue");
                    string DetailAction=(List["DetailAction"]?.ToString()??"").Replace("&","&amp;").Replace("</textarea>","&lt;/textarea&gt;"); List.Remove("DetailAction");
                    string DetailOption=(List["DetailOption"]?.ToString()??"").Replace("&","&amp;").Replace("</textarea>","&lt;/textarea&gt;"); List.Remove("DetailOption");
                    // The script-like fields are taken out of the row unescaped and put back by
                    // literal Replace after compiling.
                    string DetailOnShow=List["DetailOnShow"]?.ToString()??""; List.Remove("DetailOnShow");
                    string DetailOnChange=List["DetailOnChange"]?.ToString()??""; List.Remove("DetailOnChange");
                    string DetailValidate=List["DetailValidate"]?.ToString()??""; List.Remove("DetailValidate");
                    string DetailReadOnly=List["DetailReadOnly"]?.ToString()??""; List.Remove("DetailReadOnly");
                    string DetailVisible=List["DetailVisible"]?.ToString()??""; List.Remove("DetailVisible");

                    // The removed fields are absent from List, so Compile fills only the remaining
                    // columns, and their placeholders are replaced explicitly below.
                    DesignFile=ShortCodes.Compile(User,RunOption,DesignFile, null, List);
                    DesignFile.Replace("[DetailValue]",DetailValue);
                    DesignFile.Replace("[DetailAction]",DetailAction);
                    DesignFile.Replace("[DetailOption]",DetailOption);
                    DesignFile.Replace("[DetailOnShow]",DetailOnShow);
                    DesignFile.Replace("[DetailOnChange]",DetailOnChange);
                    DesignFile.Replace("[DetailValidate]",DetailValidate);
                    DesignFile.Replace("[DetailReadOnly]",DetailReadOnly);
                    DesignFile.Replace("[DetailVisible]",DetailVisible);
                    // Unlike the new-detail branch, ClearCode is not applied here before the
                    // wizard is inserted.
                    DesignFile.Replace("[Wizard]",BaseStudio.ShowWizard(User,RunOption,BaseDetail.GetList()).ToString());
                }
            }
        }
        return DesignFile;
    }

    //delete object detail
    private static ActionResult DeleteObjectDetail(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ObjectId,int ObjectDetailId)
    {
        // Deleting needs delete rights; otherwise a note is logged and shown.
        if(RunOption.Access.CanDelete!=true)  
        {
			return Application.ShowProlog(User,RunOption,LogType.Note,ResultType.Failed,"DeleteObject",User.Title(Titles.Object),User.Message(Messages.CanNotDelete));
        }
        SqlResult Result=ObjectItemHandler.DeleteObjectDetail(User,RunOption,ObjectDetailId);
        if(Result.ResultType==ResultType.Success)
	    {
            // When a ReturnURL was posted, the reply is just "1" instead of script.
            if(BaseDetail["ReturnURL"]!=null) return new ActionResult("1"); //when to used in page insert
            // Otherwise the notice is refreshed and the client reloads the object's detail page.
            return BaseStudio.RenewNotice(User,RunOption,ObjectId,"").Append(
                JavaScript.ShowPage("/admin/object/detail/?ObjectId="+ObjectId.ToString(),""));
        }
        return JavaScript.ShowNotice(LogType.Error,User.Message(Messages.Save),User.Message(Code.Message(Result.ResultType)),"");
    }


    
    private static ActionResult SaveObjectOrganism(AdvUser User,RunOption RunOption, Parameters BaseDetail,int ObjectId,int ParentId)
    {  
        return new ActionResult("");
    }

    /// <summary>
    /// Show passes this path to Code.GetActionType, and EnterObjectLink extends it with "/link/".
    /// </summary>
    public static string BaseUrl="/admin/object/organism/";
}
