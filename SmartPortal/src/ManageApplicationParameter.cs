/*
 * Serves the admin pages for application parameters: listing, creating, editing, saving, deleting
 * and exporting them as JSON. Draw checks the Edit role and routes by the path segment after
 * BaseUrl; actions that work on one parameter also need a numeric ApplicationParameterId. Show
 * frames the grid from Search with Back, Export and Insert links. Enter draws one form that serves
 * both insert and edit, and that form posts to Save, which reloads BaseUrl on success. Delete
 * works in two steps, and Export and ExportAll wrap parameter JSON under a "Parameters" array.
 */
using SmartPlatform;
using System;
using System.Linq;
using System.Text;

/// <summary>
/// سند پارامتر نرم افزار
/// </summary>
public static class ManageApplicationParameter
{
    /// <summary>
    /// Prefix used for routing, for form targets, and for the row and page links built in Search
    /// and Show.
    /// </summary>
    private static string BaseUrl = "/admin/Application/parameter/";

    /// <summary>
    /// ترسیم پارامتر نرم افزار       
    /// /admin/application/parameter/
    /// /admin/application/parameter/export/?ApplicationParameterId=5
    /// /admin/application/parameter/insert/
    /// /admin/application/parameter/Search/
    /// /admin/application/parameter/Save/?ApplicationParameterId=5
    /// /admin/application/parameter/edit/?ApplicationParameterId=5
    /// /admin/application/parameter/delete/?ApplicationParameterId=5
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // دسترسی
        if (RunOption.CheckAccess(User, AccessRole.Edit) == false)
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Warning, "SaveObject", User.Title(Titles.Select), User.Message(Messages.AccessRoleIsNoRead));

        int ApplicationParameterId;
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // Actions that need no parameter id are matched first. Every other value falls to the
        // default branch.
        switch (ActionType)
        {
            // An empty action, as for a bare /admin/application/parameter/ request, shows the
            // framed list.
            case "":
                return Show(User, RunOption, BaseDetail);
            case "search":
                return Search(User, RunOption, BaseDetail);
            case "insert":
                return Enter(User, RunOption, BaseDetail);
            case "save":
                return Save(User, RunOption, BaseDetail);
            case "exportall":
                return ExportAll(User, RunOption, BaseDetail);
            default:
                // The id must be present and parse as an int. For example,
                // ?ApplicationParameterId=5 on /edit/ calls Edit with 5, while
                // ?ApplicationParameterId=abc falls through to the ResourceIsNotFound notice
                // below.
                if (BaseDetail.IsNull(nameof(ApplicationParameterId)) == false && int.TryParse(BaseDetail[nameof(ApplicationParameterId)].ToString(), out ApplicationParameterId))
                    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                    {
                        case "export":
                            return Export(User, RunOption, BaseDetail, ApplicationParameterId);
                        case "edit":
                            return Edit(User, RunOption, BaseDetail, ApplicationParameterId);
                        case "delete":
                            return Delete(User, RunOption, BaseDetail, ApplicationParameterId);
                        // A valid id with an action other than export, edit or delete returns only
                        // the PageIsNotFound message text.
                        default:
                            return new(User.Message(Messages.PageIsNotFound));
                    }
                // Reached when the id is missing or is not an integer, whatever the action.
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Select), User.Message(Messages.ResourceIsNotFound), "");
        }
    }

    /// <summary>
    /// نمایش پارامتر نرم افزار
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // محیط کاربری
        using (AdvObjectItem PageLinks = new(nameof(PageLinks), ComponentType.UltraObject))
        {
            PageLinks.Items = new();

            // بازگشت به برگه قبل
            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Reset);
            // Back goes to the parent's /Detail/ page when _Source is detail in any letter case;
            // otherwise it goes to the parent URL.
            if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/");
            else
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            Back.Title = new(User.Language.GetString("Back"));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");

            // صدور
            AdvObjectItem Insert = PageLinks.Items.Add("Export", ComponentType.Button, HtmlButtonType.Reset);
            Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/ExportAll/");
            Insert.Title = new(User.Language.GetString("Export"));
            Insert.Image = User.CreateIcon(RunOption, "/object/Export.png");

            // ایجاد
            Insert = PageLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Reset);
            Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/");
            Insert.Title = new(User.Language.GetString("Insert"));
            Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");
            // Opens the insert form in full Ultra mode, with the given column fractions for medium
            // and small layouts.
            Insert.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Full.ToString());
            Insert.AddAttribute(ItemAttribute.ColumnMD, "0.8");
            Insert.AddAttribute(ItemAttribute.ColumnSM, "0.7");
            // The Insert button is bound to the Add role, separately from the Edit role that Draw
            // checks.
            Insert.SetAccess(User, RunOption, AccessRole.Add);
            // The grid from Search becomes the page body, so an empty parameter list shows the
            // not-found note inside this frame.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Parameters), Search(User, RunOption, BaseDetail), "Parameter", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// جستجو در پارامترهای نرم افزار
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // اطلاعات
        using (AdvData Data = ApplicationParameterHandler.Loads(User, RunOption))
        {
            // نتایج دارای عناصر است
            if (Data.Empty() == false)
            {
                // طراحی بیدنگ
                using (AdvObjectItem Page = new(nameof(Page), ComponentType.Page, HtmlDivisionType.Division))
                {

                    Page.Items = new();
                    #region Tbl
                    AdvObjectItem Tbl = Page.Items.Add("Grid", ComponentType.Grid);
                    Tbl.Items = new();
                    // The grid reads its rows from Data, so compiling must finish before the using
                    // block disposes Data.
                    Tbl.Data = Data;
                    // شماره ردیف
                    AdvObjectItem RowNum = Tbl.Items.Add("Row", ComponentType.Label);
                    RowNum.Title = new(User.Title(Titles.Ranking));
                    RowNum.Value = new("[inc(_index)]");
                    RowNum.Class.Append("sp-center");
                    RowNum.ItemWidth = 35M;

                    // کد پارامتر
                    AdvObjectItem ParameterName = Tbl.Items.Add("ParameterName", ComponentType.Label);
                    ParameterName.Title = new(User.Title(Titles.Name));
                    ParameterName.ItemWidth = 100M;

                    // مقدار
                    AdvObjectItem ParameterValue = Tbl.Items.Add("ParameterValue", ComponentType.Label);
                    ParameterValue.Title = new(User.Title(Titles.Value));
                    ParameterValue.ItemWidth = 100M;

                    // نوع داده 

                    AdvObjectItem ParameterType = Tbl.Items.Add("ParameterType", ComponentType.DropDownLabel);
                    ParameterType.Title = new(User.Title(Titles.Type));
                    // The stored type is shown through a label dropdown whose options Code.ToData
                    // builds from the FieldType enum, so each row displays the title matching its
                    // stored value.
                    ParameterType.Data = Code.ToData(User, RunOption, typeof(FieldType));
                    ParameterType.ItemWidth = 50M;
                    // ویرایش
                    AdvObjectItem Edit = Tbl.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Reset);
                    Edit.ItemWidth = 35M;
                    // [ApplicationParameterId] takes each row's id, producing URLs such as
                    // .../edit/?ApplicationParameterId=5, which Draw routes to Edit.
                    Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ApplicationParameterId=[ApplicationParameterId]");
                    Edit.Title = new(User.Language.GetString("Edit"));
                    Edit.Image = User.CreateIcon(RunOption, "/object/edit.png");
                    Edit.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Full.ToString());
                    Edit.AddAttribute(ItemAttribute.ColumnMD, "0.8");
                    Edit.AddAttribute(ItemAttribute.ColumnSM, "0.7");
                    // The Edit and Delete buttons are each bound to their own role through
                    // SetAccess.
                    Edit.SetAccess(User, RunOption, AccessRole.Edit);

                    // حذف
                    AdvObjectItem Delete = Tbl.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Reset);
                    Delete.ItemWidth = 35M;
                    Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ApplicationParameterId=[ApplicationParameterId]");
                    Delete.Title = new(User.Language.GetString("Delete"));
                    Delete.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                    Delete.SetAccess(User, RunOption, AccessRole.Delete);
                    Delete.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Full);
                    Delete.AddAttribute(ItemAttribute.ColumnMD, 0.6);
                    Delete.AddAttribute(ItemAttribute.ColumnSM, 0.6);

                    #endregion Tbl

                    // ترسیم بیدنگ و نمایش
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
            // Also reached when the load returns no rows. The note text comes from the SQL result
            // of that load.
            return UltraPage.ShowNote(User, RunOption, ResultType.Notice, "Parameter", User.Message(Messages.ResourceIsNotFound), Data.SqlResult.Note, "", "");
        }
    }

    /// <summary>
    /// ورود اطلاعات پارامتر نرم افزار جدید
    /// </summary>
    public static ActionResult Enter(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Form
        using (AdvObjectItem Form = new(nameof(Form), ComponentType.Form))
        {
            // The form posts back to BaseUrl, and the Save button's /save/ action makes Draw route
            // the post to Save.
            Form.Action = User.CreateUrl(RunOption, BaseUrl);

            #region Control

            Form.Items = new();
            Form.Class.Append(PlatformClass.Form);

            // ApplicationParameterId
            AdvObjectItem ApplicationParameterId = Form.Items.Add(nameof(ApplicationParameterId), ComponentType.FormInput);
            // Filled only when editing: Edit passes the loaded row, so the hidden id travels with
            // the post. An insert leaves it empty.
            if (BaseDetail[nameof(ApplicationParameterId)] != null)
                ApplicationParameterId.Value = new(BaseDetail[nameof(ApplicationParameterId)].ToString());

            // ApplicationId
            AdvObjectItem ProgramId = Form.Items.Add("ProgramId", ComponentType.FormInput);
            // The owning program id always comes from the running application, never from the
            // request.
            ProgramId.Value = new(Application.ApplicationProgram.ProgramId.ToString());

            // کد
            AdvObjectItem ParameterCode = Form.Items.Add(nameof(ParameterCode), ComponentType.TextBox);
            ParameterCode.Title = new(User.Title(Titles.Code));
            if (BaseDetail[nameof(ParameterCode)] != null)
                ParameterCode.Value = new(BaseDetail[nameof(ParameterCode)].ToString());
            ParameterCode.ItemIsCompiled = false;
            ParameterCode.Items = new();
            ParameterCode.AddAttribute(ItemAttribute.CodeType, 6);
            // CodeGen
            AdvObjectItem CodeGen = ParameterCode.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Reset);
            CodeGen.Title = new("...");
            // Opens a dialog at /platform/guid/ with result=ParameterCode. The Parent attribute
            // names the same text box, which ties the generated value to the code field.
            CodeGen.Action = new("/platform/guid/?result=ParameterCode");
            CodeGen.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Dialog);
            CodeGen.AddAttribute(ItemAttribute.Parent,"ParameterCode");

            // نوع داده 
            AdvObjectItem ParameterType = Form.Items.Add(nameof(ParameterType), ComponentType.DropDown);
            ParameterType.Title = new(User.Title(Titles.Type));
            ParameterType.Data = new();
            // Each FieldType member becomes an option whose Value is the member name and whose
            // Title is the member itself.
            foreach (object Item in Enum.GetValues(typeof(FieldType)))
            {
                AdvDataRow Row = new();
                Row.Add("Value",Item.ToString());
                Row.Add("Title",Item);
                ParameterType.Data.Table.Add(Row);
            }
            // On edit the stored type preselects its option; on insert no option is chosen.
            if (BaseDetail[nameof(ParameterType)] != null)
                ParameterType.Value = new(BaseDetail[nameof(ParameterType)].ToString());
            ParameterType.AddAttribute(ItemAttribute.CodeType, 6);

            // ParameterName
            AdvObjectItem ParameterName = Form.Items.Add(nameof(ParameterName), ComponentType.TextBox);
            ParameterName.Title = new(User.Title(Titles.Name));
            if (BaseDetail[nameof(ParameterName)] != null)
                ParameterName.Value = new(BaseDetail[nameof(ParameterName)].ToString());
            // Name is the only field marked required.
            ParameterName.ItemIsRequired = true;
            ParameterName.ItemIsCompiled = false;

             // Business(RunOption) is checked for null before its HtmlEditor option is read. With
             // the option on, the value uses a basic HTML editor; otherwise it uses a plain text
             // area.
             if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
            {
                // مقدار
                AdvObjectItem ParameterValue = Form.Items.Add(nameof(ParameterValue), ComponentType.HtmlTextBox, HtmlEditorType.Basic);
                ParameterValue.Title = new(User.Title(Titles.Value));
                if (BaseDetail[nameof(ParameterValue)] != null)
                    ParameterValue.Value = new(BaseDetail[nameof(ParameterValue)].ToString());
                ParameterValue.ItemIsCompiled = false;
                ParameterValue.Class.Append("sp-html");
                ParameterValue.Class.Append("sp-hn-2"); 
            }
             else
            {
                // مقدار
                AdvObjectItem ParameterValue = Form.Items.Add(nameof(ParameterValue), ComponentType.TextArea);
                ParameterValue.Title = new(User.Title(Titles.Value));
                if (BaseDetail[nameof(ParameterValue)] != null)
                    ParameterValue.Value = new(BaseDetail[nameof(ParameterValue)].ToString());
                ParameterValue.ItemIsCompiled = false;
                ParameterValue.Class.Append("sp-html");
                ParameterValue.Class.Append("sp-hn-2"); 
            }

            // ذخیره
            AdvObjectItem Save = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            // Posts to /save/ in dialog mode, with the response placed in the divMessage container
            // below.
            Save.Action = new("/save/");
            Save.Title = new(User.Title(Titles.Save));
            Save.Class.Append(PlatformClass.Command);
            Save.Class.Append(PlatformClass.Okay);
            Save.AddAttribute(ItemAttribute.Parent,"divMessage");
            Save.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Dialog);

            // پیغام
            AdvObjectItem Message = Form.Items.Add("divMessage", ComponentType.DivisionContainer);

            #endregion Control

            // PageLinks
            using (AdvObjectItem PageLinks = new(nameof(PageLinks), ComponentType.UltraObject))
            {
                PageLinks.Items = new();
                AdvObjectItem Close = PageLinks.Items.Add("Close", ComponentType.Button, HtmlButtonType.Reset);
                // Cancel closes all open dialogs instead of navigating.
                Close.Ultra = ElementUltra.ClickCloseDialog("all");
                Close.Title = new(User.Title(Titles.Cancel));
                Close.Image = User.CreateIcon(RunOption, "/object/Close.png");

                // ترسیم
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Parameters), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "Parameter", "", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// ویرایش اطلاعات پارامتر نرم افزار به شماره
    /// </summary>
    public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationParameterId)
    {
        // Access		
        if (RunOption.CheckAccess(User, AccessRole.Edit) == false)
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Warning, "DeleteObject", User.Title(Titles.Select), User.Message(Messages.AccessRoleIsNoSave));

        // اطلاعات پارامتر نرم افزار
        using (AdvData Data = ApplicationParameterHandler.Load(User, RunOption, ApplicationParameterId))
        {
            // A found row is turned into a detail and passed to Enter, so editing reuses the
            // insert form pre-filled with the stored values.
            if (Data.Read())
                return Enter(User, RunOption, new(Data.RowToDetail()));

            // When no row has that id, the reply is a not-found warning with a back-and-fix
            // suggestion and an empty link set.
            using (AdvObjectItem LinkBuilder = new("PageLinks", ComponentType.UltraObject))
                return UltraPage.ShowWarning(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), "", Titles.NotFound, Messages.DataIsNotFound, 
                    new Enum[]{ Suggestions.BackAndFix},"","", LinkBuilder, BaseDetail);
        }
    }

    /// <summary>
    /// ذخیره سازی
    /// </summary>
    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // پارامتر نرم افزار
        using (ApplicationParameter Obj = new(BaseDetail.GetList()))
        {
            //قواعد نداده و ورودی
            SqlResult Result = ApplicationParameterHandler.Save(User, RunOption, Obj);
            if (Result.ResultType == ResultType.Successful)
                return JavaScript.ShowNotice(User, LogType.Success, Titles.Select, Messages.SaveWasSuccessful, "", "").Append(JavaScript.CloseDialog("-1")).Append(JavaScript.ShowPage(BaseUrl));

            // پیغام
            return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, Result);
        }
    }

    /// <summary>
    /// حذف
    /// </summary>
    /// <param name="ApplicationParameterId">شماره پارامتر نرم افزار</param>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationParameterId)
    {
        // Access
        if (RunOption.CheckAccess(User, AccessRole.Delete) == false)
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Warning, "DeleteObject", User.Title(Titles.Select), User.Message(Messages.AccessRoleIsNoSave));

        // تایید
        if (BaseDetail["Confirm"] != null)
        {
            // Any non-empty value confirms the delete; the form below sends true.
            if (BaseDetail["Confirm"].ToString() != "")
            {
                SqlResult Result = ApplicationParameterHandler.Delete(User, RunOption, ApplicationParameterId);
                if (Result.ResultType == ResultType.Successful)
                {
                    // When a ReturnURL is posted the reply is just 1; otherwise BaseUrl is shown
                    // again.
                    if (BaseDetail["ReturnURL"] != null)
                        return new("1");
                    else
                        return JavaScript.ShowPage(BaseUrl);
                }
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, Result);
            }
            else
                return new(User.Message(Messages.PleaseEnterYourConfirmation));
        }
        else
        {
            // طراحی بیدنگ
            using (AdvObjectItem Page = new(nameof(Page), ComponentType.Page))
            {
                Page.Items = new();
                AdvObjectItem Form = Page.Items.Add(nameof(Form), ComponentType.Form);
                Form.Items = new();
                Form.Action = User.CreateUrl(RunOption, BaseUrl);
                // Hidden inputs carry Confirm=true and the id. Submitting them re-enters Draw,
                // takes the delete action with a valid id, and reaches the confirmed branch.
                AdvObjectItem Confirm = Form.Items.Add("Confirm", ComponentType.FormInput);
                Confirm.Value = new("true");
                AdvObjectItem ObjectId = Form.Items.Add("ApplicationParameterId", ComponentType.FormInput);
                ObjectId.Value = new(ApplicationParameterId.ToString());
                AdvObjectItem Delete = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                Delete.Title = new(User.Title(Titles.Delete));
                Delete.Action = new("/delete/");
                Delete.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Dialog);
                // The reply to the submitted delete appears in dialog mode inside the Message
                // container.
                Delete.AddAttribute(ItemAttribute.Parent, "Message");

                AdvObjectItem Message = Page.Items.Add("Message", ComponentType.DivisionContainer);

                // ترسیم بیدنگ و نمایش
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// صدور اطلاعات پارامتر نرم افزار به شماره
    /// </summary>
    /// <param name="BaseDetail">مقادیر پیشین</param>
    /// <param name="ApplicationParameterId">شماره پارامتر نرم افزار</param>
    static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationParameterId)
    {
        // When Open yields null, the method skips to the warning at the bottom.
        using (ApplicationParameter Obj = ApplicationParameterHandler.Open(User, RunOption, ApplicationParameterId))
        if (Obj != null)
        {
            // SaveToJson returns null on failure and reports the reason through Message, which is
            // then shown as an error.
            Json Json = ApplicationParameterHandler.SaveToJson(User, RunOption, Obj, out ActionMessage Message);
            if (Json == null)
                return UltraPage.ShowError(User, RunOption, Message);
            try
            {
                // Builds a document of the form {"Parameters": [ { ...fields... } ]}, the same
                // shape ExportAll builds, here with a single element.
                Json Data = new();
                JsonItem Rows = Data.Add("Parameters", "");
                Rows.Type = DataType.Objects;
                Rows.Items = new JsonArray();
                JsonItem Row = Rows.Items.Add("", "");
                Row.Type = DataType.Object;
                Row.Items = Json.ToArray();

                if (Data != null)
                    return PortalPage.ShowJson(User, RunOption, Data.ToString(), Titles.Parameters, BaseUrl, BaseUrl, BaseDetail);
                else
                    return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Warning, "ExportParameter", User.Message(Messages.ExportWasNotSuccessful), "");
            }
            finally
            {
                // The per-parameter Json is disposed whether or not the page is produced.
                Json?.Dispose();
            }
        }
        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Warning, "ExportParameter", User.Message(Messages.ExportWasNotSuccessful), "");
    }

    /// <summary>
    /// صدور
    /// </summary>
    /// <param name="BaseDetail"></param>
    static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Loads every parameter and writes each one as an object in the Parameters array.
        using (ApplicationParameters Objects = ApplicationParameterHandler.Opens(User, RunOption))
        {
            Json Data = new();
            JsonItem Rows = Data.Add("Parameters", "");
            Rows.Type = DataType.Objects;
            Rows.Items = new JsonArray();
            foreach (ApplicationParameter Obj in Objects)
            {
                using Json Json = ApplicationParameterHandler.SaveToJson(User, RunOption, Obj, out ActionMessage Message);
                if (Json != null)
                {
                    JsonItem Row = Rows.Items.Add("",null);
                    Row.Type = DataType.Object;
                    Row.Items = new JsonObject(Json.ToArray());
                }
                else
                    return UltraPage.ShowError(User, RunOption, Message);
            }

            if (Data != null)
                return PortalPage.ShowJson(User, RunOption, Data.ToString(), Titles.Parameters, BaseUrl, BaseUrl, BaseDetail);
            else
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Warning, "ExportParameter", User.Message(Messages.ExportWasNotSuccessful), "");
        }
    }
}
