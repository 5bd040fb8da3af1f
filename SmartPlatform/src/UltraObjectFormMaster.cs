/*
 * Handles a master-detail object form: it either draws the form or, on save, stores one master
 * record followed by a numbered set of detail rows. _EnterMasterDetail resolves the requested
 * action and either hands off to SaveData, DeleteData or CancelData, or renders the form for
 * insert or edit. SaveData first saves the master through ObjectDetailCompiler.SaveForm. It then
 * opens the child object as its own RunOption. Each detail row is soft-deleted, normalised,
 * validated, and then updated or inserted, and a success or error notice is built from the last
 * SqlResult.
 */
using Microsoft.Data.SqlClient;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public static class UltraObjectFormMaster
{

    #region _EnterMasterDetail 
    
    /// <summary>
    /// The action type decides the branch. An empty type becomes "insert", and "edit" stays as it
    /// is. Both of these fall through to render the form, while every other type returns directly
    /// from the switch.
    /// </summary>
    public static ActionResult _EnterMasterDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail, UltraObject Object)
    {
        Object.IsOnExit = false;
        string _ActionType = ObjectCompiler.RunActionType(User, RunOption, Object.BaseActions, BaseDetail.GetList(), true);
        switch (_ActionType)
        {
            case "":
                _ActionType = "insert";
                break;
            case "edit":
                _ActionType = "edit";
                break;
            case "save":
                return SaveData(User, RunOption, BaseDetail);
            case "delete":
                return DeleteData(User, RunOption, BaseDetail);
            case "cancel":
                return CancelData(User, RunOption, BaseDetail);
            default:
                return ObjectCompiler.RunAction(User, RunOption, _ActionType, null, BaseDetail.GetList());
        }

        // The page header collects every rendered piece, and UltraPage.Show wraps it together with
        // the object at the end.
        using (ActionResult _ActionResult = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
        {
            //Replace BaseData is Null
            if (RunOption.Object != null)
            {
                // An object with no ObjectValue gets a generated form built from its Items.
                // Otherwise its ObjectValue is treated as shortcode markup and compiled in place
                // of the form.
                if (RunOption.Object.ObjectValue.IsNullOrEmpty())
                {

                    using (AdvObjectItem _Item = new AdvObjectItem(RunOption.Object.ObjectName, OrganismType.ObjectForm))
                    {
                        _Item.Items = RunOption.Object.Items;
                        // The form posts back to the object's own URL, so a submit comes back
                        // through this method with a "save" action.
                        _Item.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));

                        if (RunOption.CheckAttribute(ObjectAttribute.Class))
                            _Item.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));

                        if (RunOption.CheckAttribute(ItemAttribute.ClassContainer))
                            _Item.AddAttribute(ItemAttribute.ClassContainer, RunOption.GetAttribute(ItemAttribute.ClassContainer));


                        // A copy of the shared DrawOption is used so that setting Event to the
                        // action type affects only this compile.
                        using (DrawOption _DrawOption = new DrawOption(RunOption.DrawOption))
                        {
                            _DrawOption.Event = _ActionType;
                            _ActionResult.Append(ElementCompiler.Compile(User, RunOption, _Item, _DrawOption, BaseDetail.GetList()));
                        }
                    }

                }
                else
                {
                    _ActionResult.Append(ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectValue, null, BaseDetail.GetList()));
                }

            }
            else
            {
                _ActionResult.Append(UltraPage.ShowNote(User, RunOption, ResultType.NotFound, User.Title(Titles.Object), User.Message(Messages.ObjectNotFound)));
            }
            
            return UltraPage.Show(User, RunOption, Object, _ActionResult, BaseDetail);
        }


    }

    #endregion


    #region Save Data
    /// <summary>
    /// The detail object is found as the first object whose ObjectParent equals the master object's
    /// id. Without one, nothing is saved and an error result is returned at once.
    /// </summary>
    public static ActionResult SaveData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        //Find Detail Object Name

        string DetailObjectName = "";

        using (SqlOption _SqlOption = new SqlOption(SqlSource.Platform))
        {
            DetailObjectName = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, _SqlOption, "Select top 1 ObjectName from Objects where ObjectParent=" + RunOption.Object.ObjectId, "ObjectName").Result.ToString();
            if (string.IsNullOrEmpty(DetailObjectName))
                return new ActionResult("Error Not Fount Detail Object");
        }

        ActionResult Result = new ActionResult(ResultType.Succeed);

        //Find RowCount
        int RowCount = 0;
        // RowCount is read from the posted data and tells how many numbered detail rows were sent.
        // A missing field aborts with a logged error. A value that does not parse leaves RowCount
        // at 0, so the master is saved but no detail rows are touched.
        JsonItem _JsonItem = RunOption.SelectDetail("RowCount", null, BaseDetail.GetList());
        if (_JsonItem != null)
        {
            int.TryParse(_JsonItem.ToString(), out RowCount);
        }
        else
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Error, "OnSave", "RowCount", "Can Not RowCount Field");
        }

        // Output=true is added before the master save, so it is part of the list passed to
        // SaveForm.
        BaseDetail.Add("Output", "true");

        //Save Or UpDate Master Detail
        string UpdateMaster = "";
        using (AdvObjectItem Items = new AdvObjectItem("ObjectDetail", OrganismType.ObjectDetail))
        {

            Items.Items = new AdvObjectItems(RunOption.Object.Items);

            if (RunOption.CheckAttribute(ObjectAttribute.Class))
                Items.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));

            if (RunOption.CheckAttribute(ItemAttribute.ClassContainer))
                Items.AddAttribute(ItemAttribute.ClassContainer, RunOption.GetAttribute(ItemAttribute.ClassContainer));

            // SaveForm works on a copy of the object's Items and returns the master record's id as
            // text. That id links the detail rows below.
            UpdateMaster = ObjectDetailCompiler.SaveForm(User, RunOption, Items, RunOption.Object.Options, RunOption.Object.ObjectQuery, BaseDetail.GetList()).ToString();
        }

        //Set MasterFieldId
        long _Master;
        long.TryParse(UpdateMaster, out _Master);
        // This starting result is always Succeed. When no detail row is saved, it alone decides
        // the final notice.
        SqlResult _SqlResult = new SqlResult(_Master, ResultType.Succeed);


        // Detail rows are processed only when the master id parses as an int and is not -1.
        if (int.TryParse(UpdateMaster, out int MasterFieldId) && (MasterFieldId != -1))
        {
            int ProgramId = Code.UserProgram;
            if (User.Program(RunOption) != null)
                ProgramId = User.Program(RunOption).ProgramId;

            // The child object runs under the user's current program when there is one, and under
            // Code.UserProgram otherwise.
            using (RunOption Run = new RunOption(RunOption, ProgramId, DetailObjectName, ActType.dynamic))
            {
                Run.Object = new AdvObject(User, Run, BaseDetail.GetList()); ;
                AdvObjectItems _Items = ObjectItemHandler.ToFlat(Run.Object.Items);

                string DetailTable = Run.Object.ObjectQuery;
                // The rule is positional: the first flattened item of the detail object holds the
                // detail row id, and the second holds the foreign key to the master.
                string DetailIdName = _Items[0].FieldName;
                string MasterIdName = _Items[1].FieldName;

                // When the posted data already carries a master id, every existing detail row for
                // that master is marked Deleted = 1 first. Rows that are posted again are set back
                // to Deleted = false by the update or insert below, so rows left out of the post
                // stay deleted.
                if (!BaseDetail.IsNullOrEmpty(MasterIdName))
                {
                    if (long.TryParse(BaseDetail[MasterIdName].ToString(), out long MasterIdValue))
                    {
                        using (SqlOption _SqlOption = new SqlOption(SqlSource.Program))
                            User.Query(RunOption).RunSQL(User, RunOption, _SqlOption, "Update " + DetailTable + " Set Deleted = 1 where " + MasterIdName + "=" + MasterIdValue.ToString());
                    }
                }

                // For a new master, the id returned by SaveForm is put into the posted data so
                // that each inserted detail row picks it up.
                if (BaseDetail.IsNullOrEmpty(MasterIdName))
                {
                    BaseDetail.AddReplace(MasterIdName, MasterFieldId.ToString());
                }


                for (int RowNo = 0; RowNo < RowCount; RowNo++)
                {
                    //Find Insert and Update command
                    for (int ItemNo = 0; ItemNo < _Items.Count; ItemNo++)
                    {
                        // Row fields carry a 1-based row suffix. For example, with RowCount 3 an
                        // item named Qty is read as Qty1, Qty2 and Qty3.
                        string DetailItemName = _Items[ItemNo].ItemName + (RowNo + 1).ToString();

                        //Replace Security
                        if (_Items[ItemNo].ElementId == (int)DrawType.Captcha)
                        {
                            ActionMessage _ActionMessage;
                            // A passed captcha just moves on to the next item. A failed one stops
                            // the whole save and returns a warning, even if earlier rows were
                            // already written.
                            if (UserHandler.CheckCaptcha(User, RunOption, _Items[ItemNo].FieldName, BaseDetail.GetList(), out _ActionMessage))
                            {
                                continue;
                            }
                            else
                            {
                                return new ActionResult(_ActionMessage + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), _ActionMessage.ToString())?.ToString());
                            }

                        }

                        //Replace Calendar
                        if (_Items[ItemNo].ElementId == (int)DrawType.Calendar)
                        {
                            if (_Items[ItemNo].FieldType == FieldType.Date || _Items[ItemNo].FieldType == FieldType.DateTime)
                            {
                                if (BaseDetail[DetailItemName] == null)
                                    continue;

                                ActionMessage _ActionMessage;
                                // The posted date is read in the user's calendar and rewritten in
                                // the en calendar, in the user's zone. The ActionMessage from
                                // parsing is not checked here, and missing fields are skipped.
                                BaseDetail[DetailItemName].Value = AdvDate.ToString(User.Zone, CalendarType.en, AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail[DetailItemName].ToString(), out _ActionMessage), false);
                                continue;
                            }
                        }

                        //Replace ShortCode
                        if (_Items[ItemNo].ElementId == (int)DrawType.ShortCode)
                        {
                            // Shortcode items get their value by compiling the item's own Value.
                            // The result then replaces or adds the posted field for this row.
                            string item_value = ShortCodes.Compile(User, RunOption, _Items[ItemNo].Value, null, BaseDetail.GetList()).ToString();

                            if (BaseDetail[DetailItemName] == null)
                                BaseDetail.Add(DetailItemName, item_value);
                            else
                                BaseDetail[DetailItemName].Value = item_value;

                            continue;
                        }
                    }


                    // Only items whose ItemMatter is Data are validated. Each result is added to
                    // _Validate, which also supplies the field list for the update or insert.
                    using (Validate _Validate = new Validate())
                    {
                        foreach (AdvObjectItem Item in _Items)
                        {
                            if (Item.ItemMatter == (int)InputMatter.Data)
                                _Validate.Add(ElementCompiler.Validate(User, RunOption, Item, RunOption.DrawOption, default, BaseDetail.GetList()));
                        }

                        if (_Validate.IsValidate)
                        {
                            // If the detail object defines an OnSave event, that event does the
                            // saving. It needs either insert or edit access, and its output is
                            // parsed as the row id.
                            if (Run.CheckEvent(ObjectEvent.OnSave))
                            {
                                //Check Is Access Update or Insert
                                if ((RunOption.Access != null && !RunOption.CheckAccess(User, AccessRole.CanInsert) && !RunOption.CheckAccess(User, AccessRole.CanEdit)))
                                {
                                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Error, Titles.OnSave, Messages.ErrorNotEditAccess, User.Message(Messages.ErrorNotEditAccess));
                                }

                                long DetailFieldId;
                                long.TryParse(ObjectCompiler.RunAction(User, Run, ObjectEvent.OnSave, null, _Validate.ToDetail()).ToString(), out DetailFieldId);
                                // This result is always marked Succeed, whatever OnSave returned.
                                // A value that does not parse gives an id of 0.
                                _SqlResult = new SqlResult(DetailFieldId, ResultType.Succeed);
                            }
                            else
                            {
                                //Check Is Update or Insert
                                if (!BaseDetail.IsNullOrEmpty(DetailIdName + (RowNo + 1).ToString()))
                                {
                                    //Check Is Access Edit
                                    if ((RunOption.Access != null && !RunOption.CheckAccess(User, AccessRole.CanEdit)))
                                    {
                                        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Error, Titles.OnSave, Messages.ErrorNotEditAccess, User.Message(Messages.ErrorNotEditAccess));
                                    }

                                    _Validate.Add(new ValidateItem("Deleted", "false", FieldType.Bool));

                                    using (SqlOption _SqlOption = new SqlOption(SqlSource.Program))
                                        _SqlResult = User.Query(RunOption).ProUpdate(User, RunOption, _SqlOption, DetailTable, _Validate.ToDetail(), DetailIdName);

                                }
                                else
                                {
                                    //Check Is Access Insert
                                    if ((RunOption.Access != null && !RunOption.CheckAccess(User, AccessRole.CanInsert)))
                                    {
                                        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Error, "Onsave", User.Message(Messages.ErrorNotInsertAccess), User.Message(Messages.ErrorNotInsertAccess));
                                    }

                                    _Validate.Add(new ValidateItem("Deleted", "false", FieldType.Bool));

                                    using (SqlOption _SqlOption = new SqlOption(SqlSource.Program))
                                        _SqlResult = User.Query(RunOption).ProInsert(User, RunOption, _SqlOption, DetailTable, _Validate.ToDetail(), DetailIdName);
                                    // After a successful insert, the new id replaces the detail id
                                    // in this row's validated values.
                                    if (_SqlResult.ResultType == ResultType.Success)
                                        _Validate.Replace(DetailIdName, _SqlResult.ToString(), FieldType.None);
                                }
                            }
                        }
                        else
                        {
                            // An invalid row is not saved. Its hints are collected in Result and
                            // the loop goes on with the next row.
                            Result.Append(_Validate.Hint);
                        }
                    }
                }
            }
        }


        if (RunOption.Object != null)
        {
            // _SqlResult is overwritten for each saved row, so this check reflects the last row
            // written, or the master-only result when no row was saved.
            if (_SqlResult.ResultType != ResultType.Succeed && _SqlResult.ResultType != ResultType.Success)
            {
                // The collected validation hints in Result go into this error log entry.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Application.Message(Messages.ErrorInSave), User.Title(Titles.Result) + ":" + _SqlResult.ToString(), Result.ToString());

                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnError))
                {
                    return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnError, null, BaseDetail.GetList());
                }
                else
                {
                    // Without an OnError event, the caller gets the error message, an error notice
                    // script and a script that clears the form.
                    return new ActionResult(User.Message(Messages.ErrorInSave) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave))?.ToString() + JavaScript.ShowScript("ClearForm(_('" + RunOption.Object.ObjectName + "'));")?.ToString());
                }
            }
            else
            {
                // A successful save runs the OnExit event when it is configured. Otherwise it
                // returns a success notice, a form-clearing script and the success message.
                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit))
                    return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList());
                else
                    return JavaScript.ShowNotice(LogType.Succeed, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append(JavaScript.ShowScript("ClearForm(_('" + RunOption.Object.ObjectName + "'));")).Append(User.Message(Messages.SuccessSave));
            }
        }
        else
        {
            // When there is no master object, the reply is only an error notice and its message.
            return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.ErrorInSave), User.Message(Messages.ErrorInSave), "").Append(User.Message(Messages.ErrorInSave));
        }

    }


    public static ActionResult DeleteData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Succeed);
    }

    public static ActionResult CancelData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Succeed);
    }
    #endregion





}
