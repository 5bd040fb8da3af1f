/// <summary>
/// Serves the admin pages that list, create, edit, delete and export object tags for a program.
/// Draw is the only entry point: it settles a program id, asks Code.GetActionType which action the
/// request names, and sends it to one private handler. Each handler builds a tree of AdvObjectItem
/// controls and compiles it to a result, or returns JavaScript notices after a handler call. Insert
/// and Edit share FromObjectTag for the form. Delete takes two requests: the first returns a
/// confirmation form, and the second posts Confirm=True back through Draw. Every link and form
/// action is built from BaseUrl.
/// </summary>
internal static class ProgramObjectTag
{

  #region " Public "

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

      // Starts from the user's current program; a request value can override it below.
      int ProgramId=((ProgramInfo) User.Program(RunOption)).ProgramId;

      int nProgramId;
      // Only a ProgramId that parses as an int replaces the default. For example, "12" gives 12,
      // while "abc" or a missing key keeps the current program's id.
      if(!BaseDetail.IsNullOrEmpty("ProgramId") && int.TryParse(BaseDetail["ProgramId"].ToString(),out nProgramId)) ProgramId=nProgramId;

      int ObjectTagId;

      // Actions matched here need no tag id. The empty action shows the full page, and "show"
      // returns only the grid.
      switch(Code.GetActionType(User,RunOption,BaseDetail.GetList(),BaseUrl))
      {
        case "":        return Show(User,RunOption,BaseDetail,ProgramId);
        case "show":    return ShowObjectTag(User,RunOption,BaseDetail, ProgramId);
        case "insert":  return InsertObjectTag(User,RunOption,BaseDetail, ProgramId);
        case "save":    return SaveObjectTag(User,RunOption,BaseDetail,ProgramId);
      }

      // Any other action needs an ObjectTagId that parses as an int. If it is missing or
      // unparsable, even "edit" or "delete" falls through to the not-found note at the end.
      if(!BaseDetail.IsNullOrEmpty("ObjectTagId") && int.TryParse(BaseDetail["ObjectTagId"].ToString(),out ObjectTagId))
      {
        // GetActionType is called again with the same arguments. An unknown action that does come
        // with a valid id gets the no-permission message, not the not-found note.
        switch(Code.GetActionType(User,RunOption,BaseDetail.GetList(),BaseUrl))
        {
          case "edit":     return EditObjectTag(User,RunOption,BaseDetail, ProgramId,ObjectTagId);
          case "delete":   return DeleteObjectTag(User,RunOption,BaseDetail,ProgramId,ObjectTagId);
          case "export":   return Export(User,RunOption,BaseDetail,ObjectTagId);
          case "script":   return Script(User,RunOption,BaseDetail,ObjectTagId);
          default:         return new ActionResult(User.Message(Messages.NoPermission));
        }
      }
      return UltraPage.ShowNote(User,RunOption,ResultType.NotFound,Titles.Tag,Messages.NoRecordFound,new Enum[]{Suggestions.Back},"","");

    }
   #endregion

  #region " Show "

    /// <summary>
    /// Builds the full management page: a link bar with Back and Insert, and the tag grid as page
    /// content.
    /// </summary>
    private static ActionResult Show(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId)
    {
      using (AdvObjectItem PageLinks=new AdvObjectItem("PageLinks",ComponentType.Div))
      {
        PageLinks.Items=new AdvObjectItems();
        // The variable Back is reused for the second button. After the next assignment, every
        // property set applies to the Insert button.
        AdvObjectItem Back=PageLinks.Items.Add("Back",ComponentType.Button,HtmlButtonType.SubmitButton);
        Back.Action=User.CreateUrl(RunOption,"/admin/studio/setting/");
        Back.Title=new AdvObjectPart(User.Title(Titles.Back));
        Back.Image=new AdvObjectImage(User.GetIcon(RunOption,"/object/back.png"));
        Back=PageLinks.Items.Add("Insert",ComponentType.Button,HtmlButtonType.SubmitButton);
        Back.Action=User.CreateUrl(RunOption,BaseUrl,"/Insert/");
        Back.Title=new AdvObjectPart(User.Title(Titles.Insert));
        Back.Image=new AdvObjectImage(User.GetIcon(RunOption,"/object/Insert.png"));
        // The Panel action type makes the insert form open in a panel rather than replacing the
        // page.
        Back.AddAttribute(ItemAttribute.ActionType,Ultra_Type.Panel);
        return UltraPage.ShowPage(User,RunOption,BaseUrl,"ManageTag",ShowObjectTag(User,RunOption,BaseDetail, ProgramId),"Tag.png","","",PageLinks,BaseDetail);
      }
    }


    /// <summary>
    /// Builds the tag form used by both insert and edit. Each field is pre-filled only when
    /// BaseDetail has a non-empty value under its key. Insert passes the request values, so the
    /// fields usually start blank, while Edit passes the loaded database row.
    /// </summary>
    private static ActionResult FromObjectTag(AdvUser User,RunOption RunOption,JsonList BaseDetail,int ProgramId)
    {
      using (AdvObjectItem Page=new AdvObjectItem("Page",ComponentType.Division))
      {
        Page.Items=new AdvObjectItems();
        AdvObjectItem From=Page.Items.Add("Form",ComponentType.Form);
        From.Items=new AdvObjectItems();
        From.Action=new ActionResult(BaseUrl);
        From.Class.Append(PlatformClass.Table);
        AdvObjectItem ObjectTagId=From.Items.Add("ObjectTagId",ComponentType.Hidden);
        // On insert, ObjectTagId stays empty. On edit, it carries the record's id, and that is how
        // the save step can tell an update from a new tag.
        if(!BaseDetail.IsNullOrEmpty("ObjectTagId")) ObjectTagId.Value=new ActionResult(BaseDetail["ObjectTagId"].ToString());

        AdvObjectItem ProgramIdObject=From.Items.Add("ProgramId",ComponentType.Hidden);
        // ProgramId is always written, so a saved tag is tied to the program id that Draw settled.
        ProgramIdObject.Value=new ActionResult(ProgramId.ToString());

        AdvObjectItem TagName=From.Items.Add("TagName",ComponentType.Text);
        TagName.Title=new AdvObjectPart(User.Title(Titles.Name));
        TagName.ItemIsRequired=true;
        if(!BaseDetail.IsNullOrEmpty("TagName")) TagName.Value=new ActionResult(BaseDetail["TagName"].ToString());
        TagName.ItemIsCompiled=false;
        TagName.Class.Append("sp-html");
        TagName.AddAttribute(ItemAttribute.Script,"English");

        AdvObjectItem TagTitle=From.Items.Add("TagTitle",ComponentType.Text);
        TagTitle.Title=new AdvObjectPart(User.Title(Titles.Title));
        TagTitle.ItemIsRequired=true;
        if(!BaseDetail.IsNullOrEmpty("TagTitle")) TagTitle.Value=new ActionResult(BaseDetail["TagTitle"].ToString());
        TagTitle.ItemIsCompiled=false;

        AdvObjectItem TagCode=From.Items.Add("TagCode",ComponentType.Text);
        TagCode.Title=new AdvObjectPart(User.Title(Titles.Code));
        TagCode.ItemIsRequired=true;
        if(!BaseDetail.IsNullOrEmpty("TagCode")) TagCode.Value=new ActionResult(BaseDetail["TagCode"].ToString());
        TagCode.Items=new AdvObjectItems();
        AdvObjectItem CodeGen=TagCode.Items.Add("CodeGen",ComponentType.Button,HtmlButtonType.SubmitButton);
        CodeGen.Title=new AdvObjectPart("...");
        // The "..." button asks the platform guid endpoint for a value. ResultTo puts the answer
        // into the TagCode field instead of leaving the form.
        CodeGen.Action=new ActionResult("/platform/guid/?result=TagCode");
        CodeGen.AddAttribute(ItemAttribute.ActionType,Ultra_Type.Form);
        CodeGen.AddAttribute(ItemAttribute.ResultTo,"TagCode");


        AdvObjectItem TagUrl=From.Items.Add("TagUrl",ComponentType.Text);
        TagUrl.Title=new AdvObjectPart(User.Title(Titles.Url));
        TagUrl.ItemIsRequired=true;
        if(!BaseDetail.IsNullOrEmpty("TagUrl")) TagUrl.Value=new ActionResult(BaseDetail["TagUrl"].ToString());
        TagUrl.ItemIsCompiled=false;

        AdvObjectItem TagNote=From.Items.Add("TagNote",ComponentType.Text);
        TagNote.Title=new AdvObjectPart(User.Title(Titles.Comments));
        TagNote.ItemIsRequired=true;
        if(!BaseDetail.IsNullOrEmpty("TagNote")) TagNote.Value=new ActionResult(BaseDetail["TagNote"].ToString());
        TagNote.ItemIsCompiled=false;

        AdvObjectItem Save=From.Items.Add("Save",ComponentType.Button,HtmlButtonType.Submit);
        Save.Title=new AdvObjectPart(User.Title(Titles.Save));
        // The form is posted with action "/Save/", which Draw routes to SaveObjectTag. ResultTo
        // sends the returned script into divMessage, the empty division added just below.
        Save.Action=new ActionResult("/Save/");
        Save.Class.Append(PlatformClass.Button);
        Save.Class.Append("sp-btn-save");
        Save.AddAttribute(ItemAttribute.ActionType,Ultra_Type.Form);
        Save.AddAttribute(ItemAttribute.ResultTo,"divMessage");

        AdvObjectItem divMessage=From.Items.Add("divMessage",ComponentType.Division);

        return ElementCompiler.Compile(User,RunOption,Page,RunOption.DrawOption,BaseDetail);
      }
    }



    /// <summary>
    /// Builds the tag grid. Its rows come from the tags loaded for the user's current program, not
    /// from the ProgramId argument. The number of rows shown is limited by Application.MaxRowCount.
    /// </summary>
    private static ActionResult ShowObjectTag(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId)
    {
      using (AdvObjectItem Grid=new AdvObjectItem("Grid",ComponentType.Grid))
      {
        Grid.Items=new AdvObjectItems();
        Grid.Data=ObjectTagHandler.Loads(User,RunOption,((ProgramInfo) User.Program(RunOption)).ProgramId);
        Grid.AddAttribute(ItemAttribute.RowCount,Application.MaxRowCount);
        AdvObjectItem Row=Grid.Items.Add("Row",ComponentType.DataCell);
        Row.Title=new AdvObjectPart(User.Title(Titles.Row));
        // "[inc(_Index)]" is an expression for the compiler, not literal text. It gives each row a
        // running number in the first column.
        Row.Value=new ActionResult("[inc(_Index)]");
        Row.ItemWidth=35;
        Row.Class.Append(PlatformClass.GridNumber);

        Row=Grid.Items.Add("TagName",ComponentType.DataCell);
        Row.Title=new AdvObjectPart(User.Language.GetString("Name"));
        Row.ItemWidth=150;
        Row.ItemIsCompiled=false;

        AdvObjectItem TagTitle=Grid.Items.Add("TagTitle",ComponentType.DataCell);
        TagTitle.Title=new AdvObjectPart(User.Language.GetString("Title"));
        TagTitle.ItemWidth=150;
        TagTitle.ItemIsCompiled=false;
        TagTitle.Items=new AdvObjectItems();
        AdvObjectItem Lang=TagTitle.Items.Add("SelectLanguage",ComponentType.Button,HtmlButtonType.SubmitButton);
        Lang.Title=new AdvObjectPart("Lang");
        // The Lang button inside each title cell opens the language wizard in a panel.
        // Result=TagTitle names the field the wizard reports back to.
        Lang.Action=User.CreateUrl(RunOption,"/admin/studio/design/wizard/Language/?Result=TagTitle");
        Lang.AddAttribute(ItemAttribute.ActionType,Ultra_Type.Panel);
        Lang.AddAttribute(ItemAttribute.XLoc,0.80);
        Lang.AddAttribute(ItemAttribute.YLoc,0.80);



        Row=Grid.Items.Add("TagCode",ComponentType.DataCell);
        Row.Title=new AdvObjectPart(User.Title(Titles.Code));
        Row.ItemWidth=150;


        Row=Grid.Items.Add("TagNote",ComponentType.DataCell);
        Row.Title=new AdvObjectPart(User.Language.GetString("Note"));
        Row.ItemWidth=300;
        Row.ItemIsCompiled=false;

        Row=Grid.Items.Add("Delete",ComponentType.Button,HtmlButtonType.SubmitButton);
        Row.ItemWidth=50;
        // "[ObjectTagId]" in the URL is a bracketed token like the row-number expression. It
        // carries each row's tag id to the delete action, and Draw needs that id before it will
        // dispatch the action.
        Row.Action=User.CreateUrl(RunOption,BaseUrl,"/delete/?ObjectTagId=[ObjectTagId]");
        Row.Title=new AdvObjectPart(User.Title(Titles.Delete));
        Row.Image=new AdvObjectImage(User.GetIcon(RunOption,"/object/Delete.png"));
        Row.AddAttribute(ItemAttribute.ActionType,Ultra_Type.Panel);
        Row.AddAttribute(ItemAttribute.XLoc,0.60);
        Row.AddAttribute(ItemAttribute.YLoc,0.60);
        Row=Grid.Items.Add("Edit",ComponentType.Button,HtmlButtonType.SubmitButton);
        Row.ItemWidth=50;
        Row.Action=User.CreateUrl(RunOption,BaseUrl,"/edit/?ObjectTagId=[ObjectTagId]");
        Row.Title=new AdvObjectPart(User.Language.GetString("Edit"));
        Row.Image=new AdvObjectImage(User.GetIcon(RunOption,"/object/Edit.png"));
        Row.AddAttribute(ItemAttribute.ActionType,Ultra_Type.Panel);
        // The grid is compiled against the request values, cast from Parameters to JsonList.
        return ElementCompiler.Compile(User,RunOption,Grid,RunOption.DrawOption,(JsonList) BaseDetail.GetList());
      }
    }
  #endregion

  #region " Save "
    /// <summary>
    /// Builds an AdvObjectTag from every posted value and hands it to the handler for saving.
    /// </summary>
    private static ActionResult SaveObjectTag(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId)
    {
      SqlResult Result=ObjectTagHandler.Save(User,RunOption, new AdvObjectTag(BaseDetail.GetList()));
      // Only ResultType.Save counts as success. On success, InitialObjectTag is run again on the
      // current program before the notice is shown and the list page is reloaded.
      if(Result.ResultType==ResultType.Save)
      {
        ((ProgramInfo) User.Program(RunOption)).InitialObjectTag(User,RunOption);
        // Any other result type is turned into a warning through Code.Message, and the form stays
        // open.
        return JavaScript.ShowNotice(LogType.Success,User.Title(Titles.Success),User.Message(Messages.SaveCompleted),"").Append(JavaScript.ShowPage(User.GetUrl(RunOption,BaseUrl),""));}
      else return JavaScript.ShowNotice(LogType.Warning,User.Title(Titles.Error),User.Message(Code.Message(Result.ResultType)),"");
    }
  #endregion

  #region " Insert "
    /// <summary>
    /// Shows the empty tag form under a link bar that has only a Back button. The request values
    /// are passed on, so any fields that came with the request start filled.
    /// </summary>
    private static ActionResult InsertObjectTag(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId)
    {
      using (AdvObjectItem PageLinks=new AdvObjectItem("PageLinks",ComponentType.Div))
      {
        PageLinks.Items=new AdvObjectItems();
        AdvObjectItem Back=PageLinks.Items.Add("Back",ComponentType.Button,HtmlButtonType.SubmitButton);
        Back.Action=new ActionResult(BaseUrl);
        Back.Title=new AdvObjectPart(User.Title(Titles.Back));
        Back.Image=User.CreateIcon(RunOption,"/object/back.png");
        return UltraPage.ShowPage(User,RunOption,BaseUrl,"ManageTag",FromObjectTag(User,RunOption,BaseDetail.GetList(),ProgramId),"Tag.png","","",PageLinks,BaseDetail);
      }
    }
  #endregion

  #region " Edit "
    private static ActionResult EditObjectTag(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId,int ObjectTagId)
    {
      // Loads the record by id. The AdvData is disposed only after the page is built, because
      // ShowPage runs inside this using block.
      using (AdvData Data=ObjectTagHandler.Load(User,RunOption,ObjectTagId))
      {
        ActionResult Result;
        // If the read finds no row, a not-found note takes the form's place, but it is still shown
        // inside the normal page frame with its Back link.
        if(Data.Read()) Result=FromObjectTag(User,RunOption,Data.RowToDetail(),ProgramId);
        else Result=UltraPage.ShowNote(User,RunOption,ResultType.NotFound,Titles.Error,Messages.RecordNotFound,new Enum[]{Suggestions.Back},"","");
        using (AdvObjectItem PageLinks=new AdvObjectItem("PageLinks",ComponentType.Div))
        {
          PageLinks.Items=new AdvObjectItems();
          AdvObjectItem Back=PageLinks.Items.Add("Back",ComponentType.Button,HtmlButtonType.SubmitButton);
          Back.Action=new ActionResult(BaseUrl);
          Back.Title=new AdvObjectPart(User.Title(Titles.Back));
          Back.Image=User.CreateIcon(RunOption,"/object/back.png");
          return UltraPage.ShowPage(User,RunOption,BaseUrl,"ManageTag",Result,"Tag.png","","",PageLinks,BaseDetail);
        }
      }
    }
  #endregion

  #region " Delete "

    /// <summary>
    /// The numeric id arrives as ObjectTypeId and is used for the usage check and the delete. The
    /// raw ObjectTagId text from the request is used only to fill the hidden field in the
    /// confirmation form.
    /// </summary>
    private static ActionResult DeleteObjectTag(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId,int ObjectTypeId)
    {
      string ObjectTagId=BaseDetail["ObjectTagId"].ToString();
      using(SqlOption Option= new SqlOption(SqlSource.Frame))
      {
        // A tag still used by any row in Objects is not deleted. The NoDeleteLink message is
        // returned before any confirmation is asked for.
        if(Application.Query.ExistSQL(User,RunOption,Option,"Select Count(1)as ACount from Objects where ObjectTag="+ObjectTypeId.ToString(),"ACount"))
          return JavaScript.ShowNotice(LogType.Success,User.Title(Titles.Success),User.Message(Messages.NoDeleteLink),"");

        // Three cases depend on Confirm. If it is absent, this is the first request and the
        // confirmation form is built. If it is present and true, the tag is deleted. If it is
        // present with any other value, the task is aborted.
        if(BaseDetail["Confirm"]!=null)
        {
          if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
          {
            SqlResult Result=ObjectTagHandler.Delete(User,RunOption,ObjectTypeId);
            // On success, the notice is shown, the list page is reloaded for the same program, and
            // the dialog is closed. These are three scripts joined in that order.
            if(Result.ResultType==ResultType.Save) return JavaScript.ShowNotice(LogType.Success,User.Title(Titles.Success),User.Message(Messages.SaveCompleted),"")
                                                                  .Append(JavaScript.ShowPage(BaseUrl+"/?ProgramId="+ProgramId.ToString(),""))
                                                                  .Append(JavaScript.CloseDialog("-1"));
            else return JavaScript.ShowNotice(LogType.Warning,User.Title(Titles.Error),User.Message(Code.Message(Result.ResultType)),"");

          }
          else return new ActionResult(User.Message(Messages.TaskAbort));
        }

        using (AdvObjectItem Page=new AdvObjectItem("Page",ComponentType.Division))
        {
          Page.Items=new AdvObjectItems();
          AdvObjectItem From=Page.Items.Add("From",ComponentType.Form);
          From.Items=new AdvObjectItems();
          From.Action=new ActionResult(BaseUrl);
          AdvObjectItem Confirm=From.Items.Add("Confirm",ComponentType.Hidden);
          // The form always posts Confirm=True, so submitting it takes the delete branch above.
          // The ProgramId and ObjectTagId fields are needed for Draw to route the second request
          // back here.
          Confirm.Value=new ActionResult("True");
          AdvObjectItem ProgramIdItem=From.Items.Add("ProgramId",ComponentType.Hidden);
          ProgramIdItem.Value=new ActionResult(ProgramId.ToString());
          AdvObjectItem ObjectTagIdItem=From.Items.Add("ObjectTagId",ComponentType.Hidden);
          ObjectTagIdItem.Value=new ActionResult(ObjectTagId);

          AdvObjectItem Delete=From.Items.Add("Delete",ComponentType.Button,HtmlButtonType.Submit);
          Delete.Title=new AdvObjectPart(User.Title(Titles.Delete));
          Delete.Action=new ActionResult("/Delete/");
          Delete.AddAttribute(ItemAttribute.ActionType,Ultra_Type.Form);
          Delete.AddAttribute(ItemAttribute.ResultTo,"Message");

          AdvObjectItem Message=From.Items.Add("Message",ComponentType.Division);
          return ElementCompiler.Compile(User,RunOption,Page,RunOption.DrawOption,new JsonObject());
        }
      }
    }

  #endregion

  #region " Export "

    /// <summary>
    /// Serializes one tag and shows it wrapped as {"ObjectTags":[{...tag fields...}]}, an array
    /// holding one object.
    /// </summary>
    private static ActionResult Export(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ObjectTagId)
    {
      using (AdvObjectTag Data=ObjectTagHandler.Open(User,RunOption,ObjectTagId))
      {
        ActionMessage Result;
        // Result receives the handler's message, but only whether Object is null decides what is
        // shown.
        Json Object=ObjectTagHandler.SaveToJson(User,RunOption,Data, out Result);
        try
        {
          Json DBObject=new Json();
          JsonItem DBObjects=DBObject.Add("ObjectTags","");
          DBObjects.Type=DataType.Array;
          DBObjects.Items=new JsonArray();
          JsonItem DBCollection=DBObjects.Items.Add("","");
          DBCollection.Type=DataType.Object;
          // If serialization returned null, the array element stays an empty object, and the error
          // prolog is returned instead of the JSON.
          if(Object!=null) DBCollection.Items=Object.ToArray();
          if(Object!=null) return BaseStudio.ShowJson(User,RunOption,DBObject.ToString(),Titles.Export,BaseUrl,BaseUrl,BaseDetail.GetList());
          return Application.ShowProlog(User,RunOption,LogType.Error,ResultType.Unknown,"ExportSettingPage","Can not Find Object","");
        }
        finally
        {
          // The finally block disposes the serialized Json on both the success and the error path.
          // The outer using block disposes the opened tag.
          if(Object!=null) Object.Dispose();
        }
      }
    }

  #endregion

  #region " Script "

    /// <summary>
    /// Returns a result of type Save and does nothing else. Draw passes the tag id here as the last
    /// argument.
    /// </summary>
    private static ActionResult Script(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId)
    {
      return new ActionResult(ResultType.Save);
    }

    #endregion

  #region " Properties "
    /// <summary>
    /// Root URL of this section. Link targets, form actions and redirects are all built from it, so
    /// changing it moves every route handled here.
    /// </summary>
    public static string BaseUrl="/admin/studio/setting/tag/";
  #endregion


}
