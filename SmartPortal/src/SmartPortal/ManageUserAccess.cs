/*
 * Builds and handles the admin page that sets one user's access to each object of the current
 * program. Draw matches the request against BaseUrl to get an action type. Save, clear and delete
 * go to their handlers, and any other value renders the page. Rendering loads a page of the
 * program's objects and widens each row through ObjectAccess, which reads the user's stored
 * CanView/CanInsert/CanEdit/CanDelete flags and calls ShowRules for the rule checkboxes.
 * AccessGrid then lays the rows out inside a form. The field names it produces (CanView_n,
 * Rule_user_rule) are the keys SaveAccess parses when a row's Save button posts back.
 */
using System;
using Smart;
using Microsoft.AspNetCore.Http;

namespace SmartPortal
{
    public static class ManageUserAccess
    {
        /// <summary>
        /// Base path shared by two methods. Draw matches the request against it to pick the action
        /// type. AccessGrid sets it as the grid Url and puts it before the Delete and Clear button
        /// URLs.
        /// </summary>
        static string BaseUrl = "/admin/user/access/";        
        /// <summary>
        /// Entry point for one target user, passed as UserId, while ProgramId comes from the
        /// caller's current program. Returns the handler's reply for save, clear or delete, and
        /// otherwise the compiled form with the access grid.
        /// </summary>
        internal static ActionResult Draw(AdvUser User,RunOption RunOption,Parameters BaseDetail,int UserId)
        {         
           // ProgramId is taken from the signed-in user's current program, not from the request.
           // The grid and all three handlers receive this value.
           int ProgramId=User.Program(RunOption).ProgramId;
       
            // The action type is derived from the request parameters relative to BaseUrl. Values
            // other than save, clear and delete fall to the default branch and render the page.
            string ActionType=Code.GetActionType(User,RunOption,BaseDetail.GetList(),BaseUrl);
            switch(ActionType)
            {
                case "save":
                                  return SaveAccess(User, RunOption, BaseDetail,ProgramId,UserId);
                case "clear":
                                  return ClearAccess(User, RunOption, BaseDetail,ProgramId,UserId);
                case "delete":
                                  return DeleteAccess(User, RunOption, BaseDetail,ProgramId,UserId);
                default:
                     AdvObjectConditions objectConditions= new AdvObjectConditions();                       
                     // Restricts the object list to the current program. ProgramId is an int, so
                     // the condition text holds only its digits.
                     objectConditions.Add("(ProgramId="+ProgramId.ToString()+")");     
                                          
                     // Loads the page of objects chosen by the request's page index. The set stays
                     // open until the grid has been compiled from it, because Compile runs inside
                     // this using block.
                     using(AdvData objects= ObjectHandler.Loads(User,RunOption,objectConditions,Code.GetPageIndex(BaseDetail.GetList())))
                     {                                                                                             
                            // Each object row is widened in place with the columns ObjectAccess
                            // builds (access flags, rules, icon and translated title), so the grid
                            // binds to one row per object. An object without ObjectId gets an
                            // empty row back, and the null checks let that row pass unchanged.
                            foreach(AdvDataRow dataRow in objects)
                            {                        
                                AdvDataRow resultRow=ObjectAccess(User,RunOption,dataRow,UserId,ProgramId,BaseDetail);  
                                if(resultRow!=null && resultRow.Columns!=null)                      
                                {
                                    foreach(string column in resultRow.Columns)
                                    {
                                        dataRow.Add(column,resultRow[column]);
                                    }
                                }
                            }

                        // The form wraps the grid together with hidden required fields that carry
                        // ProgramId, UserId and the number of object rows loaded.
                        using(AdvObjectItem objectItem=new AdvObjectItem("Access",ComponentType.Form))
                        {                                      
                            objectItem.Items=new AdvObjectItems();
                                          
                            AdvObjectItem programIdItem=objectItem.Items.Add("ProgramId",ComponentType.Hidden);
                            programIdItem.Value=new ActionResult(ProgramId.ToString());
                            programIdItem.ItemIsRequired=true;

                            AdvObjectItem userIdItem=objectItem.Items.Add("UserId",ComponentType.Hidden);
                            userIdItem.Value=new ActionResult(UserId.ToString());
                            userIdItem.ItemIsRequired=true;
                            
                            AdvObjectItem objectCount=objectItem.Items.Add("ObjectCount",ComponentType.Hidden);
                            // ObjectCount is the count of loaded rows, for example 20 for a page
                            // holding 20 objects.
                            objectCount.Value=new ActionResult(objects.Count.ToString());
                            objectCount.ItemIsRequired=true;
                            
                            // The pager receives Application.MaxRowCount, a search URL carrying
                            // UserId, and objects.DataCount. AccessGrid reads its IsPaging,
                            // PagingUrl and PageIndex to set the grid's paging attributes. The
                            // pager is disposed once the grid item has been added.
                            using(UltraPaging paging= new UltraPaging(true,Application.MaxRowCount,"/admin/access/search/?UserId="+UserId.ToString(),"","",objects.DataCount))
                            {                                       
                                // Passing true makes AccessGrid show the ObjectTitle column
                                // instead of the RoleTitle column.
                                objectItem.Items.Add(AccessGrid(User,RunOption,paging,objects,ProgramId,true));
                            }

                            // Compiles the whole form with the current draw option and request
                            // parameters. This is the reply for the default branch.
                            return ElementCompiler.Compile(User,RunOption,objectItem,RunOption.DrawOption,BaseDetail.GetList());
                      } 
                     }
            }            
        }

        static ActionResult DeleteAccess(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId,int userId)
        {
             return new ActionResult(ResultType.Successful);
            
        }

        static ActionResult ClearAccess(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId,int userId)
        {
            return new ActionResult(ResultType.Successful);   
        }
        
        /// <summary>
        /// Saves one grid row: first the access flags for the object at the posted Index, then
        /// every posted rule checkbox for UserId. Only callers with the admin role get past the
        /// first check. A denied call is logged with the caller's UserId and answered with a
        /// message plus an error notice.
        /// </summary>
        static ActionResult SaveAccess(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId, int UserId)
        {       
            if(!RunOption.CheckAccess(User,AccessRole.Admin))
            {
                Application.Savelog(User,RunOption,LogType.Error,ResultType.UnSuccessful,"SaveAccess",Application.Message(Messages.UserAccessDenied,null),"User:"+User.UserId.ToString());
                return new ActionResult(User.Message(Messages.UserAccessDenied)+ JavaScript.ShowNotice(LogType.Error,User.Title(Titles.Access),User.Message(Messages.UserAccessDenied),""));
            }

            int index;
            // Index is the grid row number sent by the Save button (Index=[_index]). It selects
            // which CanView_n, CanInsert_n, CanEdit_n, CanDelete_n and ObjectId_n fields belong to
            // this row. A non-numeric Index leads to the invalid-data warning at the end.
            if(int.TryParse((BaseDetail["Index"]).ToString(),out index))                        
            {                
                // -1 means no object was given. ObjectId from the button URL takes priority, and
                // the row's ObjectId_n is the fallback. Example: Index 3 with no ObjectId reads
                // ObjectId_3.
                int objectId=-1;                
                if(!BaseDetail.IsNullOrEmpty("ObjectId"))
                {                    
                    int.TryParse(BaseDetail["ObjectId"].ToString(),out objectId);
                }                
                else if(BaseDetail["ObjectId_"+index.ToString()]!=null)
                {                     
                    int.TryParse(BaseDetail["ObjectId_"+index.ToString()].ToString(),out objectId);
                }  
                  
                // Without a user or an object the access record has no key. In that case a
                // not-completed notice is returned and nothing is written.
                if(UserId==-1 ||objectId==-1)
                {                    
                    return JavaScript.ShowNotice(LogType.Error,User.Title(Titles.Access),User.Message(Messages.NotComplated),"").Append(User.Message(Messages.NotComplated));
                }                
                ActionItem actionItem=Application.Actions.GetByObjectId(objectId); 
                // Objects whose action item includes the Report type and has ActProgram 0 have
                // their access stored under ProgramId 0 instead of the current program. Objects
                // with any other action item, or with none, keep the current ProgramId.
                if(actionItem!=null && actionItem.ActType!=null && Array.IndexOf(actionItem.ActType,ActionType.Report)!=-1 && actionItem.ActProgram==0)
                {
                    ProgramId=0;
                }        
                using(UserAccess access=new UserAccess())                
                {                                 
                    access.UserId =UserId;
                    access.ObjectId=objectId;                 
                    access.ProgramId = ProgramId;                   
                    // Each flag is read from the row-indexed checkbox field that AccessGrid names
                    // CanView_[_index] (and likewise for the others), then passed through
                    // Code.CheckBoolean.
                    access.CanView=Code.CheckBoolean(BaseDetail["CanView_"+index.ToString()].ToString())           ;                   
                    access.CanInsert=Code.CheckBoolean(BaseDetail["CanInsert_"+index.ToString()].ToString())     ;                   
                    access.CanEdit=Code.CheckBoolean(BaseDetail["CanEdit_"+index.ToString()].ToString())    ;                   
                    access.CanDelete=Code.CheckBoolean(BaseDetail["CanDelete_"+index.ToString()].ToString())           ;                   
                    // The rule loop below runs only when this access save succeeds. Otherwise the
                    // failed result goes straight to the error reply.
                    SqlResult sqlResult = UserAccessHandler.SaveAccess(User,RunOption,access);
                     
                    if(sqlResult.ResultType==ResultType.Successful)
                    {
                        // Every rule is saved, and the first failed rule save is kept in
                        // sqlResult so it decides the reply below.
                        for(int i=0;i<BaseDetail.Count;i++)
                        {
                            if(BaseDetail[i].Name.StartsWith("Rule"))
                            {
                                // The rule id is the field name with the prefix Rule_{UserId}_
                                // removed, matching the checkbox names ShowRules builds. Example:
                                // UserId 7 and field Rule_7_15 give rule id 15, which is saved
                                // with that field's value.
                                SqlResult ruleResult=UserAccessHandler.SaveRules(User,RunOption,UserId,BaseDetail[i].Name.Replace("Rule_"+UserId.ToString()+"_",""),BaseDetail[i].ToString(),BaseDetail.GetList());
                                if(sqlResult.ResultType==ResultType.Successful)
                                    sqlResult=ruleResult;
                            
                            }
                        }
                    }
                   
                    // The reply reports success only when the access save and every rule save
                    // succeeded. Otherwise it shows the message for the first failing result, with
                    // an error notice built from that SqlResult.
                    if(sqlResult.ResultType==ResultType.Successful)
                        {
                            return new ActionResult(User.Message(Messages.Successful)+JavaScript.ShowNotice(User,LogType.Update,Titles.UserAccess,Messages.Successful,"",""));
                        } 
                    else                       
                       return new ActionResult(User.Message(Code.Message(sqlResult.ResultType))+JavaScript.ShowNotice(User,RunOption,LogType.Error,Titles.Access,sqlResult));
                }
            }
            else
            {
                // Reached when Index is not an integer; nothing is saved.
                return new ActionResult(User.Message(Messages.InvalidData)+JavaScript.ShowNotice(LogType.Warning,User.Title(Titles.NotDelete),User.Message(Messages.InvalidData),""));
                
            }     

        }
      
        /// <summary>
        /// Builds the extra columns for one object row: the stored access flags for UserId and
        /// ProgramId, the icon, the title in the user's language and the rendered rule checkboxes.
        /// Returns an empty row when the object has no ObjectId, so the caller adds nothing to it.
        /// </summary>
        public static AdvDataRow ObjectAccess(AdvUser User,RunOption RunOption,AdvDataRow Object,int UserId,int ProgramId,Parameters BaseDetail)
        {
              // Each flag is three-valued text: "1" for a true value, "0" for a stored value equal
              // to false, and "" when there is no access record or the value is neither.
              string canView="";string canInsert="";string canEdit="";string canDelete="";
              if(Object["ObjectId"]==null || string.IsNullOrEmpty(Object["ObjectId"].ToString()))
              {
                  return new AdvDataRow();
              }
              // Only the first record returned is read. If there is none, all four flags stay
              // empty.
              using (AdvData advData=UserAccessHandler.Load(User,RunOption,ProgramId,UserId,Object["ObjectId"].ToString()))
              {
                  if(advData.Read())
                  {
                        // The else-if sets "0" only for text equal to false, ignoring case. An
                        // empty or other value that is not true therefore stays "" rather than
                        // becoming unchecked.
                        if(Code.CheckBoolean(advData["CanView"].ToString()))  
                        {
                            canView="1";
                        }
                        else if(string.Equals(advData["CanView"].ToString(),"false",StringComparison.OrdinalIgnoreCase))
                        {
                            canView="0";
                        }  
                        if(Code.CheckBoolean(advData["CanInsert"].ToString()))  
                        {
                            canInsert="1";
                        }
                        else if(string.Equals(advData["CanInsert"].ToString(),"false",StringComparison.OrdinalIgnoreCase))
                        {
                            canInsert="0";
                        }
                        if(Code.CheckBoolean(advData["CanEdit"].ToString()))  
                        {
                            canEdit="1";
                        }
                        else if(string.Equals(advData["CanEdit"].ToString(),"false",StringComparison.OrdinalIgnoreCase))
                        {
                            canEdit="0";
                        }
                        if(Code.CheckBoolean(advData["CanDelete"].ToString()))  
                        {
                            canDelete="1";
                        }
                        else if(string.Equals(advData["CanDelete"].ToString(),"false",StringComparison.OrdinalIgnoreCase))
                        {
                            canDelete="0";
                        }  
                        
                  }
              }
               string imgSrc="";
                // The object's own ObjectImg is used when it is set. Application.DefaultIcon then
                // receives that path, or the empty one, together with the object name, and its
                // return value becomes ImgSrc.
                if(Object["ObjectImg"]!=null && Object["ObjectImg"].ToString()!="")
                {
                    imgSrc=Object["ObjectImg"].ToString();
                }
                 imgSrc=Application.DefaultIcon(User,RunOption,imgSrc,Object["ObjectName"].ToString(),"");
                 AdvDataRow Data=new AdvDataRow();
                                Data.Add("ObjectId",Object["ObjectId"].ToString());
                                Data.Add("ObjectName",Object["ObjectName"].ToString()); 
                                Data.Add("ObjectTitle",User.Language.GetString(Object["ObjectTitle"].ToString()));
                                Data.Add("ImgSrc",imgSrc);  
                                // Rules holds the compiled rule checkbox markup, which the grid's
                                // divRules_ column shows through its [Rules] value. IsRules is
                                // false only when that text is empty.
                                ActionResult rules=ShowRules(User,RunOption,BaseDetail,ProgramId,Object["ObjectId"].ToString(),UserId);
                                string ruleString=rules.ToString();
                                Data.Add("Rules",ruleString);
                                if(string.IsNullOrEmpty(ruleString))                                  
                                    Data.Add("IsRules",false);                                
                                else
                                    Data.Add("IsRules",true);
                                  
                
                // Each flag is added twice, as CanX and CheckX, with the same three-valued text.
                // The grid's checkbox columns bind to the CanX names through FieldName.
                Data.Add("CanView",canView); 
                Data.Add("CheckView",canView); 
                Data.Add("CanInsert",canInsert); 
                Data.Add("CheckInsert",canInsert); 
                Data.Add("CanEdit",canEdit); 
                Data.Add("CheckEdit",canEdit); 
                Data.Add("CanDelete",canDelete);
                Data.Add("CheckDelete",canDelete); 
                return Data;
        }
     
        
        /// <summary>
        /// Renders one checkbox per rule of the object that has Deleted=0. Each checkbox is checked
        /// from the user's stored CanUse value for UserId and ProgramId. The result starts with the
        /// page header, and each rule appends its own compiled list item.
        /// </summary>
        public static ActionResult ShowRules(AdvUser User,RunOption RunOption,Parameters BaseDetail,int ProgramId,string ObjectId,int UserId)
        {
             int objectIdValue;
             // The object id is parsed to an int and written back as digits, so only a number or
             // -1 enters the SQL text. Example: "12" stays "12", and a non-numeric "abc" becomes
             // "-1".
             string safeObjectId=int.TryParse(ObjectId,out objectIdValue) ? objectIdValue.ToString() : "-1";
             // Both queries run on the local database through one SqlOption, which is disposed
             // after the loop.
             using (SqlOption option=new SqlOption(SqlSource.LocalDb))    
            {
                using (AdvData advData=User.Business(RunOption).Query().ExecSQL(User,RunOption,option,"Select ObjectRuleId,RuleTitle from ObjectRules where (ObjectId="+safeObjectId+")and(Deleted=0)"))
                {  
                      ActionResult result=UltraPage.PageHeader(User,RunOption,BaseDetail.GetList())                ;         
                      if(advData.Count>0)         
                      {                                                                       
                          foreach(AdvDataRow Object in advData)
                          {     
                              string ObjectRuleId=Object["ObjectRuleId"].ToString();
                              // Reads the CanUse value for this rule, user and program as a single
                              // scalar.
                              SqlResult result1 = User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,option,"Select CanUse From UserRules where (ObjectRuleId=" +ObjectRuleId+ 
                                                ")and(UserId=" +UserId.ToString()+ 
                                                ")and(ProgramId=" +ProgramId.ToString()+ ")","CanUse");
                              // checkString is "1" for a true value, "0" for the text false, ""
                              // for an unrecognised value or no record (NotFound), and "Error" for
                              // any other failed result.
                              string checkString="";
                              if(result1.ResultType==ResultType.Successful)
                              {
                                  if(Code.CheckBoolean(result1.ToString()))
                                      checkString="1";
                                  else if(result1.ToString().ToLower()=="false")  
                                      checkString="0";
                              }   
                              else if(result1.ResultType!=ResultType.NotFound)    
                                      checkString="Error";
                              
                              // The value is added to the current rule row so the checkbox item,
                              // bound through FieldName CanUse, can show it.
                              Object.Add("CanUse",checkString); 
                              
                              // A list item is built and compiled for each rule, with the whole
                              // rule result set as its data.
                              using (AdvObjectItem MainObject=new AdvObjectItem("Rule",ComponentType.List))
                              {                                                                                                  
                                  MainObject.Items = new AdvObjectItems();
                                  MainObject.Data=advData;
                                                                         
                                  // The input name Rule_{UserId}_{ObjectRuleId} is what SaveAccess
                                  // later strips back to the rule id, so the two formats must
                                  // change together.
                                  AdvObjectItem objectNameItem=MainObject.Items.AddByDivision("Rule_"+UserId.ToString()+"_"+ObjectRuleId,ComponentType.Input                                                            
                                                            ,"sp-c-2");
                                  objectNameItem.AddAttribute(ItemAttribute.Type,HtmlCheckBoxType.Checkbox.ToString());
                                  objectNameItem.Class.Append("sp-c-2 sp-center sp-p-2 sp-border sp-m-2 sp-bg-white");
                                  objectNameItem.ItemMode=InputMode.View;
                                  objectNameItem.FieldName="CanUse";
                                  result.Append(ElementCompiler.Compile(User,RunOption,MainObject,RunOption.DrawOption,BaseDetail.GetList()));                                                       
                              }                         
                          }
                      }
                      return result;  
                }             
            }
        }
        
        /// <summary>
        /// Builds the grid definition for the access page; the caller adds it to a form and
        /// compiles it. Bracketed names such as [ObjectId], [Rules] and [_index] in item names,
        /// values and URLs refer to row columns and to the row index. IsObject picks ObjectTitle or
        /// RoleTitle as the title column.
        /// </summary>
        public static AdvObjectItem AccessGrid(AdvUser User,RunOption RunOption,UltraPaging Paging,AdvData Data,int ProgramId,bool IsObject)
        {                    
            AdvObjectItem dataGrid=new AdvObjectItem("Grid",ComponentType.Grid);
            dataGrid.Items =new AdvObjectItems();    
            dataGrid.Data=Data;
            
            dataGrid.AddAttribute(ItemAttribute.Columns,"sp-c-12");
            dataGrid.ItemMode=InputMode.View;
            dataGrid.AddAttribute(ItemAttribute.Url,BaseUrl);
             
            // With paging on, the grid gets the pager URL and the page size, and on pages after
            // the first also the start row. Example: MaxRowCount 20 and PageIndex 3 give StartRow
            // 40, while page 1 sets no StartRow.
            if(Paging.IsPaging)
            {
                dataGrid.AddEvent(ItemEvent.OnPaging,Paging.PagingUrl);  
                dataGrid.AddAttribute(ItemAttribute.MaxDataCount,Application.MaxRowCount);                              
                if(Paging.PageIndex>1)
                {
                    dataGrid.AddAttribute(ItemAttribute.StartRow,Application.MaxRowCount*(Paging.PageIndex-1));
                }
            }
            
            AdvObjectItem column=dataGrid.Items.Add("Row",ComponentType.String);                  
            column.Title = new AdvObjectPart(User.Title(Titles.Row));                    
            // The row number column shows a counter built from _index rather than a data field.
            column.Value=new ActionResult("[inc(_index)]");
            column.Class.Append("sp-center");
            column.ItemWidth = 35;
                column=dataGrid.Items.Add("Image",ComponentType.Image);                              
                column.Title = new AdvObjectPart(User.Title(Titles.Icon));              
                column.ItemWidth = 35;
            if(IsObject)
            {
                column=dataGrid.Items.Add("ObjectTitle",ComponentType.String);             
                column.Title = new AdvObjectPart(User.Title(Titles.ObjectTitle));     
                column.ItemWidth = 100;
            }
            else
            {
                column=dataGrid.Items.Add("RoleTitle",ComponentType.String);             
                column.Title = new AdvObjectPart(User.Title(Titles.UserRole));     
                column.ItemWidth = 100;
            }

            
        
                // Each permission column is a checkbox named with the row index, for example
                // CanView_2, bound to the row's CanView value. Its header holds a label plus a
                // header checkbox. These names are the fields SaveAccess reads for that Index.
                column=dataGrid.Items.Add("CanView_[_index]",ComponentType.Input,HtmlCheckBoxType.Checkbox);
                           
                    column.FieldName="CanView";            
                    column.ItemMode=InputMode.View;
                    column.ItemWidth = 70;
                    column.Class.Append("sp-center");  
                    column.Title = new AdvObjectPart();
                    column.Title.Items=new AdvObjectItems();
                    ObjectItem item=column.Title.Items.Add("Label",ComponentType.String);
                    item.Value=new ActionResult(User.Title(Titles.View));
                    ObjectItem checkHead=column.Title.Items.Add("CanViewHeader",ComponentType.Input);
                    checkHead.AddAttribute(ItemAttribute.Type,HtmlCheckBoxType.Checkbox.ToString());

                column=dataGrid.Items.Add("CanInsert_[_index]",ComponentType.Input,HtmlCheckBoxType.Checkbox);                          
                    column.FieldName="CanInsert";            
                    column.ItemMode=InputMode.View;
                    column.ItemWidth = 70;    
                    column.Class.Append("sp-center");      
                    column.Title = new AdvObjectPart();
                    column.Title.Items=new AdvObjectItems();
                    item=column.Title.Items.Add("Label",ComponentType.String);
                    item.Value=new ActionResult(User.Title(Titles.InsertText));
                    checkHead=column.Title.Items.Add("CanInsertHeader",ComponentType.Input,HtmlCheckBoxType.Checkbox);


                column=dataGrid.Items.Add("CanEdit_[_index]",ComponentType.Input,HtmlCheckBoxType.Checkbox);                        
                    column.FieldName="CanEdit";     
                    column.ItemMode=InputMode.View;
                    column.ItemWidth = 70; 
                    column.Class.Append("sp-center");      
                    column.Title = new AdvObjectPart();
                    column.Title.Items=new AdvObjectItems();
                     item=column.Title.Items.Add("Label",ComponentType.String);
                    item.Value=new ActionResult(User.Title(Titles.EditText));
                    checkHead=column.Title.Items.Add("CanEditHeader",ComponentType.Input,HtmlCheckBoxType.Checkbox);

       
                column=dataGrid.Items.Add("CanDelete_[_index]",ComponentType.Input);
                    column.FieldName="CanDelete";            
                    column.ItemMode=InputMode.View;
                    column.AddAttribute(ItemAttribute.Type,HtmlCheckBoxType.Checkbox.ToString());
                    column.ItemWidth = 70;     
                    column.Class.Append("sp-center");      
                    column.Title = new AdvObjectPart();
                    column.Title.Items=new AdvObjectItems();
                    item=column.Title.Items.Add("Label",ComponentType.String);
                    item.Value=new ActionResult(User.Title(Titles.DeleteText));
                    checkHead=column.Title.Items.Add("CanDeleteHeader",ComponentType.Input,HtmlCheckBoxType.Checkbox);

         
                // The toggle button points at divRules_[_Index], the hidden div below that holds
                // this row's rule checkboxes.
                column=dataGrid.Items.Add("div_[_Index]",ComponentType.Button,HtmlButtonType.Button);
                    column.Title = new AdvObjectPart(User.Title(Titles.RuleManage));                               
                    column.Image = new AdvObjectImage(User.GetIcon(RunOption,"/object/DownArrow.png"));                    
                    column.AddAttribute(ItemAttribute.DataToggle,"toggle");
                    column.AddAttribute(ItemAttribute.Data,"divRules_[_Index]");
                    column.ItemWidth = 35;     

                
                // Save calls the API with this row's Index, ObjectId and UserId plus the current
                // ProgramId written in as a number. It names the row's divSave_ div as its data
                // target.
                column=dataGrid.Items.Add("Save",ComponentType.Button,HtmlButtonType.Save);
                    column.Title = new AdvObjectPart(User.Title(Titles.Save));                    
                    column.Image = new AdvObjectImage(User.GetIcon(RunOption,"/object/save.png"));
                    column.Action=new ActionResult("/save/?Index=[_index]&ObjectId=[ObjectId]&ProgramId="+ProgramId.ToString()+"&UserId=[UserId]");                    
                    column.AddAttribute(ItemAttribute.Data,"divSave_[_Index]");
                    column.AddAttribute(ItemAttribute.OnClick,Ultra_Type.Api);
                    column.ItemWidth = 35;    

                
                // Delete appears only when the current access allows deletion. Clear also requires
                // the caller to be in the admin group, while Detail requires only the admin group.
                if(RunOption.Access.CanDelete==true)
                {
                    column=dataGrid.Items.Add("Delete",ComponentType.Button,HtmlButtonType.Button);
                    column.Title = new AdvObjectPart(User.Title(Titles.DataDelete));                    
                    column.Image = new AdvObjectImage(User.GetIcon(RunOption,"/object/Delete.png"));
                    column.Action=User.CreateUrl(RunOption,BaseUrl,"/delete/?Index=[_index]&ObjectId=[ObjectId]&ProgramId="+ProgramId.ToString()+"&UserId=[UserId]");                    
                    column.AddAttribute(ItemAttribute.Data,"divSave_[_index]");
                    column.AddAttribute(ItemAttribute.OnClick,Ultra_Type.Api);
                    column.ItemWidth = 35;   
                }
                if(User.IsAdminGroup)
                {
                    if(RunOption.Access.CanDelete==true)
                    {
                        column=dataGrid.Items.Add("Clear",ComponentType.Button,HtmlButtonType.Button);
                        column.Title = new AdvObjectPart(User.Title(Titles.DataClear));                    
                        column.Image = new AdvObjectImage(User.GetIcon(RunOption,"/object/Delete.png"));
                        column.Action=User.CreateUrl(RunOption,BaseUrl,"/clear/?ObjectId=[ObjectId]&ProgramId="+ProgramId.ToString()+"&UserId=[UserId]");                    
                        column.AddAttribute(ItemAttribute.Data,"divSave_[_index]");
                        column.AddAttribute(ItemAttribute.OnClick,Ultra_Type.Api);
                        column.ItemWidth = 35;   
                    }
                    column=dataGrid.Items.Add("Detail",ComponentType.Button,HtmlButtonType.Button);                              
                    column.Title = new AdvObjectPart(User.Title(Titles.Details));                    
                    column.Image = new AdvObjectImage(User.GetIcon(RunOption,"/object/detail.png"));
                    column.Action=User.CreateUrl(RunOption,"/admin/access/detail/?ObjectId=[ObjectId]");                                        
                    column.AddAttribute(ItemAttribute.OnClick,Ultra_Type.Url.ToString());
                    column.ItemWidth = 35;      
                }

                // Refresh is shown to every caller and sends ObjectId and ObjectName to the
                // refresh API.
                column=dataGrid.Items.Add("refresh",ComponentType.Button,HtmlButtonType.Button);
                    column.Title = new AdvObjectPart(User.Title(Titles.Update));                    
                    column.Image = new AdvObjectImage(User.GetIcon(RunOption,"/object/refresh.png"));                               
                    column.Action=User.CreateUrl(RunOption,"/admin/access/refresh/?ObjectId=[ObjectId]&ObjectName=[ObjectName]");
                    column.AddAttribute(ItemAttribute.Data,"divSave_[_index]");  
                    column.AddAttribute(ItemAttribute.OnClick,Ultra_Type.Api);
                    column.ItemWidth = 35;  
                // Two hidden (sp-none) divs close each row. divRules_ shows the row's Rules
                // markup, and divSave_ is the data target named by the Save, Delete, Clear and
                // Refresh buttons.
                column=dataGrid.Items.Add("divRules_[_Index]",ComponentType.Div); 
                column.Value=new ActionResult("[Rules]");
                column.Class.Append("sp-none");                                                     
                      
                column=dataGrid.Items.Add("divSave_[_index]",ComponentType.Div);                    
                column.Class.Append("sp-none");
            
                

            return dataGrid;
        }
    }
}
