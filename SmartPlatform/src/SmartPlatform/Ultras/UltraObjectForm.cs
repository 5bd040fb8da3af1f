/*
 * Serves object form pages. Draw builds the request's AdvObject and chooses a layout from
 * ObjectStructure: empty or "detail" goes to _EnterDetail, "master/detail" goes to
 * UltraObjectFormMaster, and anything else goes to _EnterDetailList. _EnterDetail branches on the
 * event returned by UltraObjectHandler.LoadAndAction. Insert and edit prepare field data through
 * ObjectDetailCompiler and then render; save returns SaveForm's result directly; delete and cancel
 * are handed to UltraObjectFormDetail. Rendering either builds a form element from the object's
 * items or compiles the object's value as an Ultra template.
 */
using SmartPlatform.Object;
using System;

namespace SmartPlatform.Ultras
{
    public class UltraObjectForm : UltraObject
    {

        /// <summary>
        /// Registers the Form object type with four structure choices (the first is empty), no
        /// attributes, the OnLoad and OnLoadError events, and the six base actions below.
        /// </summary>
        public UltraObjectForm()
        {
            UltraObjectItem Item = Application.Objects.Add(UltraObjectType.Form, new BaseOnPage(Draw), "0CCF6512-BA22-4150-9ECB-78D914F98557", 2);
            Item.Add("", "");
            Item.Add("Detail", "");
            Item.Add("Master/Detail", "");
            Item.Add("Detail/List", "");
            Item.Attributes = Array.Empty<ObjectAttribute>();
            Item.Events = new ObjectEvent[] { ObjectEvent.OnLoad, ObjectEvent.OnLoadError };
            // Of the six base actions, only "insert" is registered with true.
            BaseActions.Add("insert", true);
            BaseActions.Add("edit", false);
            BaseActions.Add("save", false);
            BaseActions.Add("delete", false);
            BaseActions.Add("cancel", false);
            BaseActions.Add("catch", false);
            IsUpdateVariable = true;
            IsOnExit = false;
        }

        public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            AdvObject Object;
            // RunOption.Object holds this AdvObject until the using block ends, and every branch
            // below reads it from there, so the chosen handler must return before disposal.
            using (Object = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
            {
                if (RunOption.Object is null)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.NoContent, Titles.Object, Messages.ErrorEmptyData, new Enum[] { Suggestions.PleaseControlData });
                }
                // With no structure set, _EnterDetail runs with CreateForm false, so the items are
                // rendered through ElementCompiler.Compiles instead of being wrapped in an
                // ObjectForm element.
                if (string.IsNullOrEmpty(RunOption.Object.ObjectStructure))
                {
                    return _EnterDetail(User, RunOption, BaseDetail, false);
                }
                // The structure is lowercased before matching, so "Master/Detail" as registered in
                // the constructor matches. Any unrecognised value takes the detail/list path.
                switch (RunOption.Object.ObjectStructure.ToLower())
                {
                    case "detail":
                        return _EnterDetail(User, RunOption, BaseDetail, true);
                    case "master/detail":
                        return UltraObjectFormMaster._EnterMasterDetail(User, RunOption, BaseDetail, this);
                    case "detail/list":
                    default:
                        return _EnterDetailList(User, RunOption, BaseDetail);
                }
            }
        }

        /// <summary>
        /// CreateForm only matters when ObjectValue is empty: true wraps the items in an ObjectForm
        /// that posts back to the object URL, and false renders the items on their own.
        /// </summary>
        public ActionResult _EnterDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail, bool CreateForm)
        {
            string Event, Query = "";
            // LoadAndAction sets Event. A non-null result from it ends the request here.
            ActionResult App = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out Event);
            if (App != null)
            {
                return App;
            }
            // An empty event is treated as insert: Event becomes "insert", and that value later
            // reaches LocalDrawOption.Event. Any event without a case below, "insert" itself
            // included, goes straight on to rendering.
            switch (Event)
            {
                case "":
                    {
                        Event = "insert";
                        using (AdvObjectItem ObjectForm = new AdvObjectItem("ObjectDetail", OrganismType.ObjectDetail))
                        {
                            ObjectForm.Items = new AdvObjectItems(RunOption.Object.Items);
                            JsonList Detail = new JsonObject(BaseDetail.GetList());
                            // If InsertForm fails, a server-error note titled with the object's
                            // title and carrying InsertForm's message is returned, and nothing is
                            // rendered.
                            if (!ObjectDetailCompiler.InsertForm(User, RunOption, ObjectForm, RunOption.Object.ObjectQuery, ref Detail, out string Message))
                            {
                                string Title = RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList());
                                return UltraPage.ShowNote(User, RunOption, ResultType.InternalServerError, Title, Message, "", "", "");
                            }
                        }
                        break;
                    }
                case "edit":
                    {
                        using (AdvObjectItem ObjectForm = new AdvObjectItem("ObjectDetail", OrganismType.ObjectDetail))
                        {
                            ObjectForm.Items = new AdvObjectItems(RunOption.Object.Items);
                            JsonList Detail = new JsonObject(BaseDetail.GetList());
                            try
                            {
                                // When EditForm fails, the note's title is built from the Detail
                                // that EditForm may have replaced through ref, not from
                                // BaseDetail.
                                if (!ObjectDetailCompiler.EditForm(User, RunOption, ObjectForm, RunOption.Object.Options, RunOption.Object.ObjectQuery, ref Detail, out string Message))
                                {
                                    string Title = RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, Detail);
                                    return UltraPage.ShowNote(User, RunOption, ResultType.InternalServerError, Title, Message, "", "", "");
                                }
                                // Merging Detail into BaseDetail as Program-sourced data lets the
                                // rendering below see whatever EditForm put into Detail.
                                BaseDetail.Append(Detail, DataSource.Program);
                            }
                            finally
                            {
                                // The finally block disposes Detail on both the success path and
                                // the early return from a failed edit.
                                Detail.Dispose();
                            }
                        }
                        break;
                    }
                case "save":
                    {
                        using (AdvObjectItem ObjectForm = new AdvObjectItem("ObjectDetail", OrganismType.ObjectDetail))
                        {
                            ObjectForm.Items = new AdvObjectItems(RunOption.Object.Items);
                            // Save returns SaveForm's result as the whole response, so no page
                            // header or page is built for this event.
                            return ObjectDetailCompiler.SaveForm(User, RunOption, ObjectForm, RunOption.Object.Options, RunOption.Object.ObjectQuery, BaseDetail.GetList());
                        }
                    }
                case "delete":
                    {
                        return UltraObjectFormDetail.DeleteEnterData(User, RunOption, BaseDetail, this);
                    }
                case "cancel":
                    {
                        return UltraObjectFormDetail.CancelEnterData(User, RunOption, BaseDetail);
                    }
            }
            // PageHeader starts the response body, and every rendering path below appends to it
            // before UltraPage.Show wraps it.
            using (ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
            {
                if (Code.IsNullOrEmpty(RunOption.Object.ObjectValue))
                {
                    if (CreateForm)
                    {
                        using (JsonList TmpDetail = new JsonObject(BaseDetail.GetList()))
                        {
                            if (RunOption.Object is not null && RunOption.Object.ObjectValue.IsNullOrEmpty())
                            {
                                using (AdvObjectItem ObjectForm = new AdvObjectItem(RunOption.Object.ObjectName, OrganismType.ObjectForm))
                                {
                                    if (RunOption.CheckAttribute(ObjectAttribute.Class))
                                    {
                                        ObjectForm.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));
                                    }
                                    if (RunOption.CheckAttribute(ItemAttribute.ClassContainer))
                                    {
                                        ObjectForm.AddAttribute(ItemAttribute.ClassContainer, RunOption.GetAttribute(ItemAttribute.ClassContainer));
                                    }
                                    ObjectForm.Items = RunOption.Object.Items;
                                    // The form posts back to this object's own URL, built by
                                    // User.CreateUrl, so a submission returns to Draw with a new
                                    // event.
                                    ObjectForm.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));
                                    using (DrawOption LocalDrawOption = new DrawOption(DrawType.Default))
                                    {
                                        // Passing the current event through a local DrawOption
                                        // lets the form render for insert or edit without changing
                                        // RunOption.DrawOption.
                                        LocalDrawOption.Event = Event;
                                        Result.Append(ElementCompiler.Compile(User, RunOption, ObjectForm, LocalDrawOption, TmpDetail));
                                    }
                                }
                            }
                            else
                            {
                                Result.Append(ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectValue, null, TmpDetail));
                            }
                        }
                    }
                    else
                    {
                        Result.Append(ElementCompiler.Compiles(User, RunOption, RunOption.Object.Items, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(Query))
                    {
                        using (SqlOption Option = new SqlOption(SqlSource.Program))
                        {
                            using (AdvData Data = User.Query(RunOption).ExecSQL(User, RunOption, Option, Query))
                            {
                                if (Data.Read())
                                {
                                    foreach (JsonItem Item in Data.RowToDetail())
                                    {
                                        BaseDetail.Append(Item);
                                    }
                                }
                            }
                        }
                    }
                    // The object's value is compiled as an Ultra template against BaseDetail,
                    // which on the edit path already holds the values EditForm merged in.
                    using (Ultra ObjectUltra = new Ultra(RunOption.Object.ObjectValue.ToString(), RunOption.Object, 1, 1, 0, 0))
                    {
                        Result.Append(ObjectUltra.Compile(User, RunOption, null, null, BaseDetail.GetList()));
                    }
                    // Outside edit, any "[FieldName]" placeholders left in the output are removed,
                    // so fields without values show nothing. For example, an item with FieldName
                    // "Title" has "[Title]" replaced by "". During edit the placeholders are left
                    // in the output.
                    if (!string.Equals(Event, "edit", StringComparison.OrdinalIgnoreCase) && (RunOption.Object is not null && RunOption.Object.Items is not null))
                    {
                        foreach (AdvObjectItem item in RunOption.Object.Items)
                        {
                            Result.Replace("[" + item.FieldName + "]", "");
                        }
                    }
                }
                return UltraPage.Show(User, RunOption, this, Result, BaseDetail);
            }
        }

        /// <summary>
        /// Returns an empty Ok body wrapped by UltraPage.Show. The using declaration disposes
        /// Result when the method exits, after Show has used it.
        /// </summary>
        public ActionResult _EnterDetailList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using ActionResult Result = new ActionResult(ResultType.Ok);
            return UltraPage.Show(User, RunOption, this, Result, BaseDetail);
        }

        /// <summary>
        /// Setting always answers with the Error title text.
        /// </summary>
        public override ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(User.Title(Titles.Error));
        }

        #region IDisposable Support
        /// <summary>
        /// Sets disposed on the first call only, and always passes true to the base Dispose,
        /// whatever value disposing has.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }

            base.Dispose(true);
        }
        #endregion
    }

}
