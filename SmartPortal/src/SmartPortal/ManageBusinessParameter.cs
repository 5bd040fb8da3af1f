/*
 * Serves the admin pages for the parameters of one business: a list, an insert and edit form,
 * saving, a two-step delete and a JSON export, each returned as an ActionResult. Draw is the entry
 * point. It checks the Modify right, reads the requested action, and sends actions that need no
 * record id straight to their handler. Edit, delete and export run only when BusinessParameterId
 * parses as an int. The form built by Enter is shared by insert and edit, and a successful Save
 * closes the dialog and reloads the list. Every link and form target is built from the shared
 * BaseUrl.
 */
using System;
using SmartPortal;
namespace SmartPortal
{
    public static class ManageBusinessParameter
    {
        /// <summary>
        /// Built once when the class is first used. Every link, form action and reload target below
        /// is relative to this path, and the Back links use its parent.
        /// </summary>
        private static string BaseUrl = Application.DefaultAdminUrl + "business/parameter/";
        /// <summary>
        /// Checks the Modify right before routing, so every action here, including insert, delete
        /// and export, needs it. Delete then also needs the Delete right.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            // Test Role Right/Mode
            if (RunOption.CheckAccess(User, AccessRole.Modify) == false)
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Access, "SaveObject", User.Title(Titles.Business), User.Message(Messages.InsertObject));
            }
            // Detect Action - import,insert,save
            int id;
            // An empty action, such as a plain request to BaseUrl, shows the full page. "show"
            // returns only the grid, with no page around it. Any other action falls through to the
            // id check below.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "":
                    return Show(User, RunOption, BaseDetail, BusinessId);
                case "show":
                    return Search(User, RunOption, BaseDetail, BusinessId);
                case "insert":
                    return Enter(User, RunOption, BaseDetail, BusinessId);
                case "save":
                    return Save(User, RunOption, BaseDetail, BusinessId);
                case "import":
                    return Import(User, RunOption, BaseDetail);
            }

            // The id must be present and parse as an int. A value such as "12" continues with id
            // 12, while a missing or non-numeric value reaches the NoId note at the end.
            if (BaseDetail.IsNull("BusinessParameterId") == false && int.TryParse((BaseDetail["BusinessParameterId"] as object).ToString(), out id) == true)
            {
                switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                {
                    case "edit":
                        return Edit(User, RunOption, BaseDetail, BusinessId, id);
                    case "delete":
                        return Delete(User, RunOption, BaseDetail, BusinessId, id);
                    case "export":
                        return Export(User, RunOption, BaseDetail, id);
                }
                // Reached when the id is valid but the action is not edit, delete or export.
                return new ActionResult(User.Message(Messages.Operation));
            }
            return UltraPage.ShowNote(User, RunOption, ResultType.NoId, Titles.Warning, Messages.BusinessParameterNotId, new Enum[] { Suggestions.Id }, "", "");
        }
        public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            using (var page = new AdvObjectItem("PageLinks", ComponentType.Links))
            {
                page.Items = new AdvObjectItems();

                // Back
                var links = page.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                // A case-insensitive "detail" in _Source points Back at the parent's detail page.
                // Any other value or no value points it at the parent root. In both cases the
                // BusinessId is carried along.
                if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                {
                    links.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + "/detail/?BusinessId=" + BusinessId);
                }
                else
                {
                    links.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/?BusinessId=" + BusinessId);
                }
                links.Title = new AdvObjectPart(User.Language.GetString("Back"));
                links.Image = User.CreateIcon(RunOption, "/object/back.png");
                // Insert
                links = page.Items.Add("Insert", ComponentType.HtmlButton, HtmlButtonType.Button);
                links.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?BusinessId=" + BusinessId);
                links.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                links.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                links.AddAttribute(ItemAttribute.Cols, Ultra_Type.MD6.ToString());
                links.AddAttribute(ItemAttribute.Top, "0.8");
                links.AddAttribute(ItemAttribute.Left, "0.6");
                // Ties the Insert button to the Create right, separate from the Modify right
                // already checked by Draw.
                links.SetAccess(User, RunOption, AccessRole.Create);


                string _title = User.Title(Titles.Parameter) + ":" + Code.GetBusinessTitle(BusinessId);
                // Search builds the grid first and it is embedded as the page body. The title
                // joins the parameter caption and the business title with a colon.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, _title , Search(User, RunOption, BaseDetail, BusinessId), "Parameter","","", page, BaseDetail);
            }
        }
        public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            // The using disposes the loaded rows on both paths, whether the grid is built or the
            // empty note is shown.
            using (var data = BusinessParameterHandler.Loads(User, RunOption, BusinessId))
            {
                if (!data.Empty())
                {
                    using (var grid = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        grid.Items = new AdvObjectItems();
                        grid.Data = data;

                        // Row
                        var r = grid.Items.Add("Row", ComponentType.GridText);
                        r.Title = new AdvObjectPart(User.Title(Titles.No));
                        r.Value = new ActionResult("[inc(_index)]");
                        r.Class.Append("sp-center");
                        r.ItemWidth = 35;

                        // ParameterName
                        r = grid.Items.Add("ParameterName", ComponentType.GridText);
                        r.Title = new AdvObjectPart(User.Title(Titles.Name));
                        r.ItemWidth = 100;

                        // ParameterValue
                        r = grid.Items.Add("ParameterValue", ComponentType.GridText);
                        r.Title = new AdvObjectPart(User.Title(Titles.Value));
                        r.ItemWidth = 100;

                        // ParameterType
                        r = grid.Items.Add("ParameterType", ComponentType.GridText);
                        r.Title = new AdvObjectPart(User.Title(Titles.Type));
                        r.ItemWidth = 50;

                        // Edit
                        r = grid.Items.Add("Edit", ComponentType.HtmlButton, HtmlButtonType.Button);
                        r.ItemWidth = 35;
                        // The bracketed field is filled in for each row from the grid data. Each
                        // Edit button therefore targets its own record, and Draw's id parse
                        // succeeds when the button is followed.
                        r.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?BusinessId=" + BusinessId + "&BusinessParameterId=[BusinessParameterId]");
                        r.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                        r.Image = User.CreateIcon(RunOption, "/object/edit.png");
                        r.AddAttribute(ItemAttribute.Cols, Ultra_Type.MD6.ToString());
                        r.AddAttribute(ItemAttribute.Top, "0.8");
                        r.AddAttribute(ItemAttribute.Left, "0.6");
                        r.SetAccess(User, RunOption, AccessRole.Modify);

                        // Delete
                        r = grid.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Button);
                        r.ItemWidth = 35;
                        // Uses the same per-row id substitution as Edit, so it lands in Draw's id
                        // branch with the delete action.
                        r.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?BusinessId=" + BusinessId + "&BusinessParameterId=[BusinessParameterId]");
                        r.Title = new AdvObjectPart(User.Language.GetString("Delete"));
                        r.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                        r.AddAttribute(ItemAttribute.Cols, Ultra_Type.MD1);
                        r.SetAccess(User, RunOption, AccessRole.Delete);
                        r.AddAttribute(ItemAttribute.Cols, Ultra_Type.MD6);
                        r.AddAttribute(ItemAttribute.Top, 0.5);
                        r.AddAttribute(ItemAttribute.Left, 0.5);

                        // The request values are passed to the compiler together with the grid
                        // definition.
                        return ElementCompiler.Compile(User, RunOption, grid, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
                // An empty result shows an information note in place of the grid.
                return UltraPage.ShowNote(User, RunOption, ResultType.Information, "Parameter", User.Message(Messages.ListIsEmpty), "", "", "");
            }
        }
        /// <summary>
        /// Used for inserting, where the values come from the request, and by Edit, where they come
        /// from a loaded row. Because of this, each field is prefilled only when its key is
        /// non-null.
        /// </summary>
        public static ActionResult Enter(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            using (var form = new AdvObjectItem("Form", ComponentType.Form))
            {
                form.Items = new AdvObjectItems();
                form.Action = User.CreateUrl(RunOption, BaseUrl);
                form.Class.Append(PlatformClass.MD13);

                // BusinessParameterId
                var item = form.Items.Add("BusinessParameterId", ComponentType.HiddenField);
                // On insert this hidden field stays empty. On edit it carries the loaded id
                // through the post, so Save receives it with the other fields.
                if (BaseDetail["BusinessParameterId"] != null)
                {
                    item.Value = new ActionResult((BaseDetail["BusinessParameterId"] as object).ToString());
                }

                // BusinessId
                item = form.Items.Add("BusinessId", ComponentType.HiddenField);
                // BusinessId is always written from the argument, not from BaseDetail. A post
                // therefore stays tied to the business that opened the form.
                item.Value = new ActionResult(BusinessId.ToString());

                // ParameterCode
                item = form.Items.Add("ParameterCode", ComponentType.Text);
                item.Title = new AdvObjectPart(User.Title(Titles.Code));
                if (BaseDetail["ParameterCode"] != null)
                {
                    item.Value = new ActionResult((BaseDetail["ParameterCode"] as object).ToString());
                }
                item.ItemIsCompiled = false;

                // CodeGen
                item.Items = new AdvObjectItems();
                var codeGen = item.Items.Add("CodeGen", ComponentType.HtmlButton, HtmlButtonType.Button);
                codeGen.Title = new AdvObjectPart("...");
                // The result query value and the Config attribute both name ParameterCode, which
                // is the field this button sits in.
                codeGen.Action = new ActionResult("/platform/guid/?result=ParameterCode");
                codeGen.AddAttribute(ItemAttribute.Cols, Ultra_Type.MD1);
                codeGen.AddAttribute(ItemAttribute.Config, "ParameterCode");

                // ParameterType
                item = form.Items.Add("ParameterType", ComponentType.Select);
                item.Title = new AdvObjectPart(User.Title(Titles.Type));
                item.Data = new AdvData();
                // Builds one option for each FieldType member. Value is the member name as a
                // string and Title is the enum value itself. For example, a member named Text
                // gives the Value "Text".
                foreach (var i in Enum.GetValues(typeof(FieldType)))
                {
                    var row = new AdvDataRow();
                    row.Add("Value", i.ToString());
                    row.Add("Title", i);
                    item.Data.Table.Add(row);
                }
                // A stored type is matched by its string form against the option Values built
                // above.
                if (BaseDetail["ParameterType"] != null)
                {
                    item.Value = new ActionResult((BaseDetail["ParameterType"] as object).ToString());
                }

                // Name
                item = form.Items.Add("ParameterName", ComponentType.Text);
                item.Title = new AdvObjectPart(User.Title(Titles.Name));
                if (BaseDetail["ParameterName"] != null)
                {
                    item.Value = new ActionResult((BaseDetail["ParameterName"] as object).ToString());
                }
                // Name is the only field marked as required on this form.
                item.ItemIsRequired = true;
                item.ItemIsCompiled = false;

                // ParameterValue
                if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                {
                    item = form.Items.Add("ParameterValue", ComponentType.HtmlEditor, HtmlEditorType.Quill);
                }
                else
                {
                    item = form.Items.Add("ParameterValue", ComponentType.LongText);
                }
                item.Title = new AdvObjectPart(User.Title(Titles.Value));
                if (BaseDetail["ParameterValue"] != null)
                {
                    item.Value = new ActionResult((BaseDetail["ParameterValue"] as object).ToString());
                }
                item.ItemIsCompiled = false;
                item.Class.Append("sp-html");
                item.Class.Append("sp-hn-3");

                // Save
                var save = form.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Submit);
                // The "/save/" action makes the post come back through Draw as the save action.
                // The Config value names the divMessage component added next, which shares that
                // name.
                save.Action = new ActionResult("/save/");
                save.Title = new AdvObjectPart(User.Title(Titles.Save));
                save.Class.Append(PlatformClass.Submit);
                save.Class.Append(PlatformClass.Primary);
                save.AddAttribute(ItemAttribute.Config, "divMessage");
                save.AddAttribute(ItemAttribute.Cols, Ultra_Type.MD1);

                // Message
                var message = form.Items.Add("divMessage", ComponentType.Message);

                // Close
                using (var page = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                    page.Items = new AdvObjectItems();
                    var links = page.Items.Add("Close", ComponentType.HtmlButton, HtmlButtonType.Button);
                    // Closes all open dialogs rather than only the current one.
                    links.Ultra = ElementUltra.ClickCloseDialog("all");
                    links.Title = new AdvObjectPart(User.Title(Titles.Close));
                    links.Image = User.CreateIcon(RunOption, "/object/Close.png");

                    // The compiled form is the page body, and the Close link is the only page
                    // link.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Parameter), ElementCompiler.Compile(User, RunOption, form, RunOption.DrawOption, BaseDetail.GetList()), "Parameter","","", page, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Repeats the Modify check made in Draw, so the check still holds if this method is called
        /// directly. The record is loaded by the BusinessParameterId value in BaseDetail, read as a
        /// string.
        /// </summary>
        public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessParameterId)
        {
            // Test Role Right/Mode
            if (RunOption.CheckAccess(User, AccessRole.Modify) == false)
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Access, "DeleteObject", User.Title(Titles.Business), User.Message(Messages.UpdateObject));
            }
            // Load
            using (var data = BusinessParameterHandler.Load(User, RunOption, (BaseDetail["BusinessParameterId"] as object).ToString()))
            {
                if (data.Read())
                {
                    // Turns the loaded row into Parameters so that Enter prefills every field from
                    // the stored record.
                    return Enter(User, RunOption, new Parameters(data.RowToDetail()), BusinessId);
                }
                using (var page = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                    page.Items = new AdvObjectItems();
                    // Back
                    var links = page.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                    // When the record is not found, Back points at the parent page filtered by
                    // BusinessId.
                    links.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + "?BusinessId=" + BusinessId);
                    links.Title = new AdvObjectPart(User.Language.GetString("Back"));
                    links.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowWarning(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), "", Titles.Edit, Messages.NotFound, new Enum[] { Suggestions.IdLen }, "", "", page, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Builds the entity from every value posted by the Enter form, including the hidden ids.
        /// Apart from Draw's Modify check, it does no access check of its own.
        /// </summary>
        public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            // Save
            using (var data = new BusinessParameter(BaseDetail.GetList()))
            {
                var result = BusinessParameterHandler.Save(User, RunOption, data);
                if (result.ResultType == ResultType.Successfully)
                {
                    // Closes the dialog with "-1" and then appends a script that reloads the list
                    // for this business. The null-conditional allows ShowPage to return null.
                    return JavaScript.CloseDialog("-1").Append(JavaScript.ShowPage(BaseUrl + "?BusinessId=" + BusinessId)?.ToString());
                }
                // On failure the handler's result is shown as an error notice and the dialog stays
                // open.
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, result);
            }
        }
        /// <summary>
        /// Deleting takes two requests. The first renders a confirmation form. That form posts
        /// Confirm=true with both ids, so the second request reaches the branch below.
        /// </summary>
        public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessParameterId)
        {
            // Test Role Right/Mode
            if (RunOption.CheckAccess(User, AccessRole.Delete) == false)
            {
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Access, "DeleteObject", User.Title(Titles.Business), User.Message(Messages.UpdateObject));
            }
            // Delete
            if (BaseDetail["Confirm"] != null)
            {
                // Any non-empty Confirm value counts as confirmed. A present but empty Confirm
                // only returns the NoConfirm message.
                if ((BaseDetail["Confirm"] as object).ToString() != "")
                {
                    var result = BusinessParameterHandler.Delete(User, RunOption, BusinessParameterId);
                    if (result.ResultType == ResultType.Successfully)
                    {
                        // When a ReturnURL is present, a bare "1" is returned instead of a script
                        // that reloads the list.
                        if (BaseDetail["ReturnURL"] != null)
                        {
                            return new ActionResult("1");
                        }
                        return JavaScript.ShowPage(BaseUrl);
                    }
                    return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, result);
                }
                else
                {
                    return new ActionResult(User.Message(Messages.NoConfirm));
                }
            }
            // Delete Warning
            using (var page = new AdvObjectItem("Page", ComponentType.Message))
            {
                page.Items = new AdvObjectItems();
                var form = page.Items.Add("Form", ComponentType.Form);
                form.Items = new AdvObjectItems();
                form.Action = User.CreateUrl(RunOption, BaseUrl);
                var confirm = form.Items.Add("Confirm", ComponentType.HiddenField);
                confirm.Value = new ActionResult("true");
                var businessId = form.Items.Add("BusinessId", ComponentType.HiddenField);
                businessId.Value = new ActionResult((BusinessId as object).ToString());
                var businessParameterId = form.Items.Add("BusinessParameterId", ComponentType.HiddenField);
                businessParameterId.Value = new ActionResult((BusinessParameterId as object).ToString());
                var b = form.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Submit);
                b.Title = new AdvObjectPart(User.Title(Titles.Delete));
                b.Action = new ActionResult("/delete/");
                b.AddAttribute(ItemAttribute.Cols, Ultra_Type.MD1);
                // The Config value names the Message component added below, which shares that
                // name.
                b.AddAttribute(ItemAttribute.Config, "Message");
                var message = page.Items.Add("Message", ComponentType.Message);

                return ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
        /// <summary>
        /// Loads the record and serializes it with SaveToJson. The array is then wrapped as one
        /// unnamed collection inside a "BusinessParameters" record and shown as JSON.
        /// </summary>
        private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessParameterId)
        {
            using (var p = BusinessParameterHandler.LoadById(User, RunOption, BusinessParameterId.ToString()))
            {
                var json = BusinessParameterHandler.SaveToJson(User, RunOption, p, out var message);
                try
                {
                    var result = new Json();
                    var item = result.Add("BusinessParameters", "");
                    item.Type = DataType.Record;
                    item.Items = new JsonArray();

                    // Business
                    var business = item.Items.Add("", "");
                    business.Type = DataType.Collection;
                    // The serialized array becomes the items of the inner collection.
                    business.Items = json.ToArray();

                    if (result != null)
                    {
                        return PortalPage.ShowJson(User, RunOption, result.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail);
                    }
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Access, "ExportBusinessParameter", User.Message(Messages.ExportError), "");
                }
                finally
                {
                    // The serialized JSON is disposed here even if building or showing the result
                    // throws. The loaded record is disposed by the surrounding using.
                    if (json != null) { ((IDisposable)json).Dispose(); }
                }
            }
        }

        private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Returns the ImportNotAllowed message for every request and ignores BaseDetail.
            return new ActionResult(User.Message(Messages.ImportNotAllowed));
        }
    }
}
