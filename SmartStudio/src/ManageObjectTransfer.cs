/*
 * Routes admin requests under the transfer path to export, import, preview, publish and update
 * handlers that move objects as JSON text. Export wraps an object's JSON as {"Objects":[{...}]}
 * with a single element, and Preview reads back that same shape. Import hands the raw pasted text
 * to PlatformTransfer. Publish calls ExportObject with Data=true to get the bare JSON and writes
 * it to "/Update/<ObjectName>.xml". Update reads that same file back and imports it, so Publish
 * has to run for an object before Update can find its file.
 */
using Smart;
using System;
static class ManageObjectTransfer
{
    /// <summary>
    /// Code.GetActionType resolves the action relative to this path, and the import form below
    /// posts back to the same literal URL.
    /// </summary>
    static string BaseUrl="/admin/object/transfer/";
    
    //create admin page in admin mode
    public static ActionResult Show(AdvUser User,RunOption RunOption,StudioType StudioType,Parameters BaseDetail)
    {    
        // The export page's Save posts its Import here (its form's address); other action types
        // return a plain success result.
        switch(Code.GetActionType(User,RunOption,BaseDetail.GetList(),BaseUrl))
		{
		case "export": return ExportObject(User,RunOption,BaseDetail);
		case "import": return ImportObject(User,RunOption,BaseDetail);
		// An empty action counts as an import only when an "Import" field was posted; otherwise
		// control leaves the switch and a plain success result is returned.
		case "": if(BaseDetail["Import"]!=null) return ImportObject(User,RunOption,BaseDetail); break;
        case "preview": return PreviewObject(User,RunOption,BaseDetail);
		case "publish": return PublishObject(User,RunOption,BaseDetail);
		case "update": return UpdateObject(User,RunOption,BaseDetail);
		}
        return new ActionResult(ResultType.Success);        
    }

    //eport data of object
    private static ActionResult ExportObject(AdvUser User,RunOption RunOption,Parameters BaseDetail,bool Data=false)
    {
        // When the check fails, CheckAbility supplies the Result that is returned unchanged; when
        // it passes, it yields the ObjectId used below.
        if(!ObjectHandler.CheckAbility(User,RunOption,BaseDetail,out int ObjectId,out ActionResult Result)) return Result;
        // The rights were checked by CheckAbility above; a deleted object is not opened.
        using(AdvObject _Object=ObjectHandler.Open(User,RunOption,ObjectId,false,false))
        {
            if(_Object!=null)
            {
                // A null json means serialization failed, and Message then carries the text and
                // note that are logged below.
                Json json=ObjectHandler.SaveToJson(User,RunOption,_Object,out ActionMessage Message);
                if(json==null) 
                {
                    // The id of the saved log entry is stored on the message before the error page
                    // is shown.
                    Message.LogId=Application.Savelog(User,RunOption,LogType.Error,ResultType.Failed,Titles.Export, Message.Message,Message.Note.ToString());
                    return UltraPage.ShowError(User,RunOption,Message);
                }
                // Builds {"Objects":[ {object fields} ]} with exactly one element, which is the
                // shape PreviewObject checks for.
                Json obj=new Json();
                obj.Type=DataType.Object;
                JsonItem item=obj.Add("Objects","");    
                    item.Type=DataType.Array;
                    item.Items=new JsonArray();
                    JsonItem item2=item.Items.Add("","");         
                    item2.Type=DataType.Object;
                    item2.Items=json.ToArray();

                // With Data set, the bare JSON text is returned, as PublishObject needs; otherwise
                // the JSON is shown in a viewer that targets the transfer path and links back to
                // the object page.
                if(Data) return new ActionResult(obj.ToString());
                return BaseStudio.ShowJson(User, RunOption,obj.ToString(),Titles.TranferData,"/admin/object/transfer/","/admin/object/?ObjectId=" + ObjectId.ToString(),BaseDetail.GetList() );
            }
            // Reached when Open returns null for the id that passed the ability check.
            return UltraPage.ShowError(User,RunOption,new ActionMessage(ResultType.NoContent,Messages.objectCanNotFound,User.Title(Titles.Export)));
        }
    }

    //import data as json structure
    private static ActionResult ImportObject(AdvUser User,RunOption RunOption,Parameters BaseDetail)
    {
        //show form
        if(BaseDetail["Import"]==null)
        {
            using AdvObjectItem _Form = new AdvObjectItem("Form", ComponentType.Form);
            // The form posts to the transfer path, so Show dispatches its buttons' actions back
            // into this class.
            _Form.Items = new AdvObjectItems();
            _Form.Action = User.CreateUrl(RunOption,"/admin/object/transfer/");
            _Form.Class.Append(PlatformClass.Form);

            // The textarea is named "Import", which is the field whose presence switches this
            // method, and Show's empty action, to the save branch.
            AdvObjectItem _Import = _Form.Items.Add("Import", ComponentType.TextArea, HtmlEditorType.Html);
            _Import.Title = new AdvObjectPart(User.Title(Titles.Import));
            _Import.Class.Append("sp-hp-12");
            _Import.Class.Append("sp-html");

            // Defaults to the user's current program; the posted code later selects
            // option.SelectProgram.
            AdvObjectItem _ProgramCode = _Form.Items.Add("ProgramCode", ComponentType.Select, HtmlSelectType.ComboBox);
            _ProgramCode.Title = new AdvObjectPart(User.Title(Titles.Program));
            _ProgramCode.Data = ProgramHandler.ToData(User, RunOption, Application.Programs);
            _ProgramCode.Value = new ActionResult(User.Program(RunOption).ProgramCode);
            _ProgramCode.AddAttribute(ItemAttribute.Rel,"ProgramCode");
            _ProgramCode.AddAttribute(ItemAttribute.Title,"ProgramTitle");
            _ProgramCode.AddAttribute(ItemAttribute.svalue,true);

            // The Replace, Preview and History checkboxes map onto the ImportOption fields of the
            // same names in the save branch.
            AdvObjectItem _Replace = _Form.Items.Add("Replace", ComponentType.CheckBox);
            _Replace.Title = new AdvObjectPart(User.Title(Titles.Replace));

            AdvObjectItem _Preview = _Form.Items.Add("Preview", ComponentType.CheckBox);
            _Preview.Title = new AdvObjectPart(User.Title(Titles.Preview));

            AdvObjectItem _History = _Form.Items.Add("History", ComponentType.CheckBox);
            _History.Title = new AdvObjectPart(User.Title(Titles.Author));

            AdvObjectItem _Buttons = _Form.Items.Add("Buttons", ComponentType.Modal);
            _Buttons.Items=new AdvObjectItems();

            // Save posts to "/import/" and Preview posts to "/preview/", and both show their
            // replies in the divSaveMessage element added below.
            AdvObjectItem _Save = _Buttons.Items.Add("Save", ComponentType.Button,HtmlButtonType.Save);
            _Save.Title = new AdvObjectPart(User.Title(Titles.Ok));
            _Save.Action = new ActionResult("/import/");
            _Save.Class.Append(  PlatformClass.Button);
            _Save.Class.Append(  "sp-btn-save" );
            _Save.AddAttribute(ItemAttribute.target, Ultra_Type.Modal );
            _Save.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage" );
          
            AdvObjectItem _Preview2 = _Buttons.Items.Add("Preview", ComponentType.Button,HtmlButtonType.Save);
            _Preview2.Title = new AdvObjectPart(User.Title(Titles.Preview));
            _Preview2.Action = new ActionResult("/preview/");
            _Preview2.Class.Append(PlatformClass.Button);
            _Preview2.Class.Append("sp-btn-preview");
            _Preview2.AddAttribute(ItemAttribute.target, Ultra_Type.SaveAs );
            _Preview2.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage" );
          
            AdvObjectItem divSaveMessage = _Form.Items.Add("divSaveMessage", ComponentType.Message);
            using AdvObjectItem _PageLinks=new AdvObjectItem("PageLinks", ComponentType.PageLinks);
            _PageLinks.Items=new AdvObjectItems();
            AdvObjectItem _Back=_PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
            _Back.Action=User.CreateUrl(RunOption,"/admin/studio/");
            _Back.Title=new AdvObjectPart(User.Title(Titles.Back));
            _Back.Image=User.CreateIcon(RunOption,"/object/back.png");
            // The compiled form is shown as the "ShowImport" page with a Back link to the studio.
            return UltraPage.ShowPage(User,RunOption,"","ShowImport",ElementCompiler.Compile(User, RunOption, _Form, RunOption.DrawOption, BaseDetail.GetList()),"","ShowImport","",_PageLinks,BaseDetail); 
        }

        // when user save form
        using ImportOption option=new ImportOption();
        // Replace stays False unless the posted value passes Code.CheckBoolean; Preview and
        // History keep their ImportOption defaults when they are absent or empty.
        option.Replace=ReplaceType.False;
        if(!BaseDetail.IsNullOrEmpty("Replace") && Code.CheckBoolean(BaseDetail["Replace"].ToString())) option.Replace=ReplaceType.True;
        if(!BaseDetail.IsNullOrEmpty("Preview")) option.Preview=Code.CheckBoolean(BaseDetail["Preview"].ToString());
        if(!BaseDetail.IsNullOrEmpty("History"))option.History=Code.CheckBoolean(BaseDetail["History"].ToString());

        // get program
        if(!string.IsNullOrEmpty(BaseDetail.Get("ProgramCode")))
        {
            // Only a non-empty ProgramCode replaces the selected program; the value comes straight
            // from GetByCode.
            option.SelectProgram=Application.Programs.GetByCode(BaseDetail.Get("ProgramCode"));
        }

        //import to system
        SqlResult Result=PlatformTransfer.ImportObject(User,RunOption,User.Program(RunOption),option,BaseDetail["Import"].ToString());
        // On success the imported object is reopened by Result.ResultId and serialized again, and
        // the reply carries only an MD5 of that JSON.
        if(Result.ResultType==ResultType.Success)
        {
            using AdvObject _Object=ObjectHandler.Open(User,RunOption,(int)Result.ResultId,false,false);
            Json json=ObjectHandler.SaveToJson(User,RunOption,_Object,out ActionMessage Message);
            if(json!=null)
            {
                return new ActionResult("OK:" + Code.Md5(json.ToString()));
            }
            else
            {
                // If the re-serialization fails, the error still uses the import Result's type and
                // note, because Message is not used.
                return new ActionResult("Error:" + User.Message(Code.Message(Result.ResultType)) + ":" + Code.ToHtml(Result.Note));
            }
        }
        // Replies are plain text of the form "OK:<hash>" or "Error:<message>:<note>", with the
        // note HTML-encoded.
        return new ActionResult("Error:"+ User.Message(Code.Message(Result.ResultType))+":"+Code.ToHtml(Result.Note));
    }

    //Publish Object to Folder in Server
    private static ActionResult PublishObject(AdvUser User,RunOption RunOption,Parameters BaseDetail)
    {
        // Publishing is guarded by the same ability check as export, which also supplies the id
        // used in the query.
        if(!ObjectHandler.CheckAbility(User,RunOption,BaseDetail,out int ObjectId,out ActionResult Result)) return Result;
        using(SqlOption option=new SqlOption(SqlSource.Read))
        {
            // Only a non-deleted row matches; when no row matches, Count is 0 and the not-found
            // message is returned.
            using(JsonList List=Application.Query.ExecSQL(User, RunOption, option, "Select top 1 * from Objects where (ObjectId="+ObjectId.ToString() + ")and(Deleted=0)").ToDetailByRead())
            {
                if(List.Count>0)
                {
                    // The stored ObjectName is used directly as the file name, so an object named
                    // X is written to "/Update/X.xml".
                    string FileName=List["ObjectName"].ToString();
                    // Writes the export's data under the object name to the update folder; an
                    // object named X becomes "/Update/X.xml".
                    Application.Files.SaveFile(User,RunOption,ExportObject(User,RunOption,BaseDetail,true),"/Update/" + FileName + ".xml",true,false,true,false);
                    // "Publish OK" is returned once SaveFile returns; its return value is not
                    // inspected here.
                    return new ActionResult("Publish OK");
                }
                return new ActionResult(User.Message(Messages.objectCanNotFound));
            }
        }
    }
    
    //preview data of import from editor
    private static ActionResult PreviewObject(AdvUser User,RunOption RunOption,Parameters BaseDetail)
    {        
        // Read Json
        using JsonList List=JsonParser.Parser(BaseDetail["Import"].ToString(), User.NumberFormat(RunOption), out ActionMessage Message);
        // Expects the "Objects" key that ExportObject writes; any other top-level shape yields the
        // not-found message.
        JsonItem json=List["Objects"];
        if(json!=null)
        {        
            // Exactly one array element is accepted. An empty array or two or more objects fall
            // through to not-found.
            if(json.Items!=null && json.Items.Count==1)
            {
                // The element's Items hold the object's fields; the rebuilt object is drawn for
                // display and is not saved.
                using( AdvObject _Object = ObjectHandler.LoadFromJson(User, RunOption, json.Items[0].Items, out Message))
                {    
                    return StudioNoCodeObject.Draw(User, RunOption, _Object);
                }
            }  
            return new ActionResult(User.Message(Messages.objectCanNotFound));
        }
        return new ActionResult(User.Message(Messages.objectCanNotFound));
    }

    //update data of import
    private static ActionResult UpdateObject(AdvUser User,RunOption RunOption,Parameters BaseDetail)
    {
        // An unparsable ObjectId leaves 0, which the query then uses for its match.
        int.TryParse(BaseDetail["ObjectId"].ToString(),out int ObjectId);
        using(SqlOption option=new SqlOption(SqlSource.Read))
        {
            using(JsonList List=Application.Query.ExecSQL(User, RunOption, option, "Select * from Objects where (ObjectId="+ObjectId.ToString() + ")and(deleted=0)").ToDetailByRead())
            {
                if(List.Count>0)
                {
                    string FileName=List["ObjectName"].ToString();
                    // This is the same path PublishObject writes, built from the stored object
                    // name.
                    if(Application.Files.Exists(User, RunOption,"/Update/" + FileName + ".xml" ) )
                    {
                        List.Add("Confirm", "true" );
                        using(ImportOption Option2=new ImportOption())
                        {
                            // Imports with a fresh ImportOption, so Replace, Preview and History
                            // keep their defaults, into the user's current program.
                            SqlResult Result=PlatformTransfer.ImportObject(User,RunOption,User.Program(RunOption),Option2,Application.Files.OpenFile(User, RunOption,"/Update/" + FileName +".xml", ActionCache.Server,out ActionMessage Message).ToString());
                            if(Result.ResultType==ResultType.Success) return new ActionResult("Publish OK");
                            return new ActionResult(ResultType.Error,Result.Note);
                        }
                    }
                    return  new ActionResult("Can not Fount /update/" + FileName + ".xml");
                }
                return new ActionResult(User.Message(Messages.objectCanNotFound));
            }
        }
    }
}
