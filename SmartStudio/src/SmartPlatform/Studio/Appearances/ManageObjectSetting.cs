/*
 * Serves the settings pages of one web object under /admin/object/setting/. Draw first checks
 * write access, then routes the request's action to a grid listing, an insert or edit form, a
 * save, or a two-step delete. Show wraps the Search grid in a page with the object's link bar, and
 * Insert and Edit reuse that link bar with a back button and hand the form to FormObjectSetting.
 * Save and Delete write through ObjectSettingHandler and answer with chained script results that
 * refresh the notice and reload the list page. Edit and delete need an ObjectSettingId in the
 * request; the other actions use only the ObjectId passed in.
 */
using System;



namespace SmartPlatform.Studio.Appearances
{
    /// <summary>
    /// ManageObject => ObjectSetting
    /// </summary>
    internal static class ManageObjectSetting
    {
        /// <summary>
        /// آدرس صفحه
        /// </summary>
        private static string BaseUrl = "/admin/object/setting/";

        /// <summary>
        /// نمایش
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
        {
            // دسترسی کاربر بررسی می شود
            if (RunOption.CheckAccess(User, AccessRole.Write) == false)
            {
                // صفحه نمایش داده می شود
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Failed, "SaveObject", User.Title(Titles.Information), User.Message(Messages.AccessDenied));
            }

            // Actions that need no setting id are resolved first. An empty action, as on a bare
            // visit to the base address, goes to Show, which builds the full page.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "": // پیش فرض
                    return Show(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);

                case "show": // نمایش لیست
                    // show returns only the compiled grid from Search, without the link bar and
                    // header title that Show adds around it.
                    return Search(User, RunOption, BaseDetail, ObjectId);

                case "insert": // درج جدید
                    // insert gets an empty-or-posted form, not a stored row, so it needs no
                    // ObjectSettingId either.
                    return Insert(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId);

                case "save":
                    // save needs no ObjectSettingId to parse here; the posted fields go straight
                    // to Save, where ObjectId is overwritten by this argument before the handler
                    // is called.
                    return Save(User, RunOption, BaseDetail, ObjectId);
            }

            {
                // اطلاعات شناسه در دسترس می باشد
                if (BaseDetail.IsNullOrEmpty("ObjectSettingId") == false && int.TryParse(BaseDetail["ObjectSettingId"].ToString(), out int ObjectSettingId))
                {
                    // Reached only when the first switch matched nothing and ObjectSettingId
                    // parsed as an int. The action is read again here and only edit and delete are
                    // accepted.
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "edit":
                            return Edit(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectId, ObjectSettingId);

                        case "delete":
                            return Delete(User, RunOption, BaseDetail, ObjectId, ObjectSettingId);
                    }

                    // A valid id with any other action ends here with the NotAccess message, not
                    // with the access-denied note below, which is for requests without a usable
                    // id.
                    return new ActionResult(User.Message(Messages.NotAccess));
                }
            }

            // یافتن اطلاعات شناسه امکان پذیر نمی باشد
            return UltraPage.ShowNote(User, RunOption, ResultType.NotAccess, Titles.Option, Messages.AccessDeniedForDo, new Enum[] { Suggestions.ChangeParameters }, "", "");
        }

        /// <summary>
        /// نمایش صفحه
        /// </summary>
        public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
        {
            // بازسازی منوهای صفحه
            using (AdvObjectItem LinkBox = ObjectBase.ShowPageLinks(User, RunOption, "setting", ProgramId, ObjectId, 0))
            {
                // فیلد ها بارگزاری می شوند
                LinkBox.Items = LinkBox.Items ?? new AdvObjectItems();

                // دکمه درج جدید
                AdvObjectItem LinkOption = LinkBox.Items.Add("Insert", ComponentType.HtmlButton, HtmlButtonType.ActionButton);
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.NewInfo));
                // The insert link points at this class's own base address, so clicking it comes
                // back through Draw and lands in the insert case.
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
                LinkOption.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                // The button carries its own Insert access attribute, separate from the Write
                // check Draw already made for the whole request.
                LinkOption.AddAttribute(ItemAttribute.CheckAccess, Ultra_Type.Insert);
                LinkOption.AddAttribute(ItemAttribute.PriorityWidth, 0.8);
                LinkOption.AddAttribute(ItemAttribute.PriorityHeight, 0.8);

                // نام شئ وب
                string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);

                // افزودن عنوان برای صفحه
                RunOption.Page.Header.SetTitle(User.Title(Titles.Option) + " " + ObjectName);

                // پازسازی صفحه نهایی
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "Setting " + ObjectName, Search(User, RunOption, BaseDetail, ObjectId), "ManageObject", "", "", LinkBox, BaseDetail);
            }
        }

        /// <summary>
        /// نمایش لیست
        /// </summary>
        private static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
        {
            // Builds a data grid of the setting rows ObjectSettingHandler.Loads returns for
            // ObjectId, with Application.MaxRowCount rows per page, and compiles it against the
            // request parameters.
            using (AdvObjectItem Box = new AdvObjectItem("Grid", ComponentType.DataGrid))
            {
                // تعداد نمایش رکورد در صفحه
                Box.AddAttribute(ItemAttribute.RowCount, Application.MaxRowCount);

                // فیلد ها بارگزاری می شوند
                Box.Items = new AdvObjectItems();

                // جدول داده های شئ وب
                Box.Data = ObjectSettingHandler.Loads(User, RunOption, ObjectId);

                // نام
                AdvObjectItem Item = Box.Items.Add("SettingName", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Language.GetString("Name"));
                Item.ItemWidth = 120;

                // عنوان
                Item = Box.Items.Add("SettingTitle", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Language.GetString("title"));
                Item.ItemWidth = 120;

                // یاداشت
                Item = Box.Items.Add("SettingNote", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Language.GetString("Note"));
                Item.ItemWidth = 240;

                // ویرایش
                Item = Box.Items.Add("Edit", ComponentType.HtmlButton, HtmlButtonType.ActionButton);
                Item.ItemWidth = 35;
                // ObjectId is written into the link when the grid is built, but ObjectSettingId
                // stays as the literal token [ObjectSettingId], the bracket form these grids use
                // for row fields. Draw reaches Edit only if that value arrives as a parseable int.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId + "&ObjectSettingId=" + "[ObjectSettingId]");
                Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                Item.AddAttribute(ItemAttribute.CheckAccess, Ultra_Type.Update);

                // حذف
                Item = Box.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.ActionButton);
                Item.ItemWidth = 35;
                // Same link pattern as edit. The URL carries no Confirm field, so following it
                // reaches Delete's confirmation form rather than deleting anything.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId + "&ObjectSettingId=" + "[ObjectSettingId]");
                Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                Item.AddAttribute(ItemAttribute.CheckAccess, Ultra_Type.Insert);
                Item.AddAttribute(ItemAttribute.PriorityWidth, 0.5);
                Item.AddAttribute(ItemAttribute.PriorityHeight, 0.5);

                // نمایش داده ها
                return ElementCompiler.Compile(User, RunOption, Box, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

        /// <summary>
        /// ذخیره
        /// </summary>
        private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
        {
            // بارگزاری اطلاعات
            using (AdvObjectSetting ObjectSetting = new AdvObjectSetting(BaseDetail.GetList()))
            {
                // شماره شئ وب
                ObjectSetting.ObjectId = ObjectId;

                // ذخیره اطلاعات شئ وب
                SqlResult Result = ObjectSettingHandler.SaveObjectSetting(User, RunOption, ObjectSetting);

                // بررسی وضعیت
                if (Result.ResultType == ResultType.Successful)
                {
                    // On success three script results are chained in this order: the refreshed
                    // notice for the object, CloseDialog with -1, then ShowPage reloading the list
                    // address for the same ObjectId.
                    return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.UpdateSuccessfully)).Append(JavaScript.CloseDialog("-1")).Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId, ""));
                }
                else
                {
                    // On failure the handler's own Result.Note is shown as the error text, unlike
                    // Delete, which shows a fixed DataExist message.
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), Result.Note, "");
                }
            }
        }

        /// <summary>
        /// افزودن
        /// </summary>
        private static ActionResult Insert(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId)
        {
            // بازسازی منوهای صفحه
            using (AdvObjectItem LinkBox = ObjectBase.ShowPageLinks(User, RunOption, "setting", ProgramId, ObjectId, 0))
            {
                // نام شئ وب
                string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);

                // دکمه بازگشت
                AdvObjectItem LinkOption = LinkBox.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.ActionButton);
                // The form below is filled from BaseDetail.GetList(), the current request's
                // fields, so an insert starts from whatever those fields hold rather than from a
                // stored row.
                LinkOption.Title = new AdvObjectPart(User.Title(Titles.Back));
                // Back returns to the base address with only ObjectId and no action segment, which
                // Draw routes to Show, the list page.
                LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId);
                LinkOption.Image = User.CreateIcon(RunOption, "/object/Back.png");
                LinkOption.AddAttribute(ItemAttribute.CheckAccess, Ultra_Type.Show);

                // بازسازی صفحه نهایی
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectSetting " + ObjectName, FormObjectSetting.Show(User, RunOption, StudioType, BaseDetail.GetList(), ObjectId), "Parameter", "", "", LinkBox, BaseDetail);
            }
        }

        /// <summary>
        /// ویرایش
        /// </summary>
        private static ActionResult Edit(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ProgramId, int ObjectId, int ObjectSettingId)
        {
            // The row is loaded by ObjectSettingId and the reader is disposed once the page is
            // built. Data.Read() decides whether FormObjectSetting gets the row's fields or the
            // page shows a RecordNotFound warning in its place.
            using (AdvData Data = ObjectSettingHandler.Load(User, RunOption, ObjectSettingId))
            {
                // Only the page building sits inside this try. Its exceptions are logged under
                // EditObjectOption with their message and turned into a RecordNotFound error
                // notice. An exception from the Load call above is not caught here.
                try
                {
                    // بازسازی منوهای صفحه
                    using (AdvObjectItem LinkBox = ObjectBase.ShowPageLinks(User, RunOption, "setting", ProgramId, ObjectId, 0))
                    {
                        // نام شئ وب
                        string ObjectName = ObjectHandler.GetName(User, RunOption, ObjectId);

                        // دکمه بازگشت
                        AdvObjectItem LinkOption = LinkBox.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.ActionButton);
                        LinkOption.Title = new AdvObjectPart(User.Title(Titles.Back));
                        LinkOption.Action = User.CreateUrl(RunOption, BaseUrl, "/?ObjectId=" + ObjectId);
                        LinkOption.Image = User.CreateIcon(RunOption, "/object/Back.png");
                        LinkOption.AddAttribute(ItemAttribute.CheckAccess, Ultra_Type.Show);

                        // اطلاعات دریافت شد
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, "ObjectSetting " + ObjectName, Data.Read() ? FormObjectSetting.Show(User, RunOption, StudioType, Data.RowToDetail(), ObjectId) : JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Access), User.Message(Messages.RecordNotFound), ""), "Parameter", "", "", LinkBox, BaseDetail);
                    }
                }
                catch (Exception ex)
                {
                    // وقایع سیستم
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.Failed, "EditObjectOption", User.Message(Messages.Failed), ex.Message);

                    // نمایش پیام
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.RecordNotFound), "");
                }
            }
        }

        /// <summary>
        /// حذف
        /// </summary>
        private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectSettingId)
        {
            // حذف اطلاعات
            if (BaseDetail["Confirm"] != null)
            {
                // تایید شده است
                if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()) == true)
                {
                    // ذخیره اطلاعات شئ
                    SqlResult Result = ObjectSettingHandler.DeleteObjectSetting(User, RunOption, ObjectSettingId);

                    // Deletion runs only when a Confirm field is present and CheckBoolean reads it
                    // as true. On success the script refreshes the notice, reloads the list and
                    // then closes the dialog, so the last two steps are the reverse of Save's
                    // order.
                    if (Result.ResultType == ResultType.Successful)
                    {
                        return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.DeleteSuccessfully)).Append(JavaScript.ShowPage(BaseUrl + "/?ObjectId=" + ObjectId, "")).Append(JavaScript.CloseDialog("-1"));
                    }
                    else
                    {
                        // Every failed delete reports DataExist, whatever the handler's result
                        // says.
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.DataExist), "");
                    }
                }
                else
                {
                    // A Confirm value that CheckBoolean does not accept as true cancels the delete
                    // with the Abort message and deletes nothing.
                    return new ActionResult(User.Message(Messages.Abort));
                }
            }

            // پرسش از حذف اطلاعات
            using (AdvObjectItem Question = new AdvObjectItem("Page", ComponentType.Division))
            {
                // Without any Confirm field nothing is deleted, and a confirmation form is
                // returned instead.
                Question.Items = new AdvObjectItems();

                AdvObjectItem Form = Question.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                // The form posts back to this class's base address, so its submit goes through
                // Draw again.
                Form.Action = new ActionResult(BaseUrl);

                // These inputs carry Confirm=true and both ids. Submitting therefore sends back
                // the ObjectSettingId that Draw parses and the Confirm value that Delete checks on
                // its second pass.
                AdvObjectItem ConfirmEdit = Form.Items.Add("Confirm", ComponentType.Input);
                ConfirmEdit.Value = new ActionResult("true");

                AdvObjectItem IdEdit = Form.Items.Add("ObjectId", ComponentType.Input);
                IdEdit.Value = new ActionResult(ObjectId.ToString());

                AdvObjectItem PageIdEdit = Form.Items.Add("ObjectSettingId", ComponentType.Input);
                PageIdEdit.Value = new ActionResult(ObjectSettingId.ToString());

                AdvObjectItem DeleteButton = Form.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.ActionSubmit);
                DeleteButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
                // The submit button's own action is the delete segment, so the post can reach the
                // delete case with Confirm set.
                DeleteButton.Action = new ActionResult("/delete/");
                DeleteButton.Class.Append(PlatformClass.field_high);
                DeleteButton.Class.Append(PlatformClass.boderradius_top);
                DeleteButton.AddAttribute(ItemAttribute.CheckAccess, Ultra_Type.Update);
                // DynamicAction names the Message division added below, the empty area that goes
                // with this submit button.
                DeleteButton.AddAttribute(ItemAttribute.DynamicAction, "Message");

                AdvObjectItem Message = Question.Items.Add("Message", ComponentType.Division);

                // پازسازی صفحه
                return ElementCompiler.Compile(User, RunOption, Question, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
}
