/*
 * Serves the object-type settings pages under the studio's type route. Draw asks
 * Code.GetActionType for the request's action and dispatches it. Listing, insert, save, order and
 * wizard actions need no id. Edit, delete, export and script are reached only when ObjectTypeId
 * parses as an integer. Page actions wrap their content in UltraPage.ShowPage with a link bar, and
 * the form and grid builders compile AdvObjectItem trees with ElementCompiler. Save, delete and
 * wizard call ObjectTypeHandler and answer with JavaScript notices, and on success a ShowPage call
 * returns to the type route.
 */
using SmartPlatform;
using System;
using System.Collections.Generic;
using System.Text;
static class ProgramObjectType
{

    /// <summary>
    /// A public static field that is not readonly, so assigning it changes the links, form actions
    /// and page changes of all later requests handled here.
    /// </summary>
    public static string BaseUrl = "/admin/studio/setting/type/";

    /// <summary>
    /// Example: action "edit" with ObjectTypeId "12" falls through the first switch, TryParse
    /// yields 12 and EditObjectType receives it. The same action with ObjectTypeId "abc" fails the
    /// parse and ends in the WrongManageAction note. An unmatched action such as "copy" with a
    /// valid id gets the NotFoundAction message.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        var ActionType = Code.GetActionType(User, RunOption, (JsonList)BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            // An empty action type renders the full management page, not the bare grid returned
            // for "show".
            case "":
                return Show(User, RunOption, BaseDetail);
            case "show":
                return ShowObjectType(User, RunOption, BaseDetail);
            case "insert":
                return InsertObjectType(User, RunOption, BaseDetail);
            case "save":
                return SaveObjectType(User, RunOption, BaseDetail);
            case "order":
                return OrderObjectType(User, RunOption, BaseDetail);
            case "wizard":
                return WizardType(User, RunOption, BaseDetail);
        }

        int ObjectTypeId = 0;
        // The && short-circuit keeps a missing or empty key from reaching the indexer's ToString.
        // TryParse leaves ObjectTypeId at 0 when the text is not an integer.
        var IsObjectTypeId = (BaseDetail.IsNullOrEmpty("ObjectTypeId") == false) && int.TryParse(BaseDetail["ObjectTypeId"].ToString(), out ObjectTypeId);
        if (IsObjectTypeId == true)
        {
            // Only actions that work on a single record are matched here, and any other action
            // with a valid id is answered with NotFoundAction.
            switch (Code.GetActionType(User, RunOption, (JsonList)BaseDetail.GetList(), BaseUrl))
            {
                case "edit":
                    return EditObjectType(User, RunOption, BaseDetail, ObjectTypeId);
                case "delete":
                    return DeleteObjectType(User, RunOption, BaseDetail, ObjectTypeId);
                case "export":
                    return Export(User, RunOption, BaseDetail, ObjectTypeId);
                case "script":
                    return Script(User, RunOption, BaseDetail, ObjectTypeId);
                default:
                    return new ActionResult(User.Message(Messages.NotFoundAction));
            }
        }

        // Reached when the action matched neither switch and ObjectTypeId is missing or not an
        // integer.
        return UltraPage.ShowNote
            (User, RunOption,
            ResultType.Incorrect, Titles.Type,
            Messages.WrongManageAction, new Enum[] { Suggestions.Back }, "", "");

    }

    /// <summary>
    /// The listing page is a link bar with Back to the object manager, Wizard and Insert, and the
    /// ShowObjectType grid is the page content, all wrapped by UltraPage.ShowPage with "ManageType"
    /// and "Type.png".
    /// </summary>
    static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (var LinkBar = new AdvObjectItem("PageLinks", ComponentType.LinkBar))
        {
            LinkBar.Items = new AdvObjectItems();

            var Back = LinkBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.None);
            Back.Action = User.CreateUrl(RunOption, "/admin/object/");
            Back.Title = new AdvObjectPart(User.Title(Titles.FileManager));
            Back.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));

            var Wizard = LinkBar.Items.Add("Wizard", ComponentType.Button, HtmlButtonType.None);
            Wizard.Title = new AdvObjectPart(User.Language.GetString("Wizard"));
            Wizard.Action = User.CreateUrl(RunOption, BaseUrl, "/Wizard/");
            Wizard.Image = User.CreateIcon(RunOption, "/object/Wizard.png");

            var Insert = LinkBar.Items.Add("Insert", ComponentType.Button, HtmlButtonType.None);
            Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
            Insert.Title = new AdvObjectPart(User.Title(Titles.InsertNewRecord));
            Insert.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
            Insert.AddAttribute(ItemAttribute.HtmlFormType, Ultra_Type.Insert);

            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageType", ShowObjectType(User, RunOption, BaseDetail), "Type.png", "", "", LinkBar, BaseDetail);
        }
    }

    /// <summary>
    /// Runs ObjectTypeHandler.Initial. A result that is not Successful becomes an error notice
    /// whose text Code.Message derives from the result type. Success shows the saved notice
    /// followed by a JavaScript.ShowPage call for BaseUrl.
    /// </summary>
    static ActionResult WizardType(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var Result = ObjectTypeHandler.Initial(User, RunOption);
        if (Result.ResultType != ResultType.Successful) return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.ErrorOccurred), User.Message(Code.Message(Result.ResultType)));
        return JavaScript.ShowNotice(LogType.Show, User.Title(Titles.Successful), User.Message(Messages.SavedSuccessful)).Append(JavaScript.ShowPage(BaseUrl));
    }

    /// <summary>
    /// Insert and edit share this form. Each field is prefilled from the JsonList only when its key
    /// is present and non-empty, so insert passes the request values and edit passes the loaded
    /// row. The form posts to BaseUrl.
    /// </summary>
    static ActionResult FromObjectType(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using (var Data = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Row))
        {
            Data.Items = new AdvObjectItems();
            var Form = Data.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(BaseUrl);
            Form.Class.Append(PlatformClass.MainForm);

            // The hidden ObjectTypeId stays empty unless the detail carries an id, as the loaded
            // row does on edit.
            var ObjectTypeIdItem = Form.Items.Add("ObjectTypeId", ComponentType.Hidden);
            if (BaseDetail.IsNullOrEmpty("ObjectTypeId") == false)
                ObjectTypeIdItem.Value = new ActionResult(BaseDetail["ObjectTypeId"].ToString());

            var ObjectPlatform = Form.Items.Add("ObjectPlatform", ComponentType.DropDown);
            ObjectPlatform.Title = new AdvObjectPart(User.Title(Titles.Platform));
            ObjectPlatform.ItemIsRequired = true;
            if (BaseDetail.IsNullOrEmpty("ObjectPlatform") == false)
                ObjectPlatform.Value = new ActionResult(BaseDetail["ObjectPlatform"].ToString());
            // The platform choices come from the ObjectPlatform type through Code.ToData, and the
            // same type supplies the grid's Platform column.
            ObjectPlatform.Data = Code.ToData(User, RunOption, typeof(ObjectPlatform));
            ObjectPlatform.AddAttribute(ItemAttribute.SecurityLevel, 6);


            var ObjectTypeCode = Form.Items.Add("ObjectTypeCode", ComponentType.Text);
            ObjectTypeCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            ObjectTypeCode.ItemIsRequired = true;
            if (BaseDetail.IsNullOrEmpty("ObjectTypeCode") == false)
                ObjectTypeCode.Value = new ActionResult(BaseDetail["ObjectTypeCode"].ToString());

            ObjectTypeCode.Items = new AdvObjectItems();
            ObjectTypeCode.AddAttribute(ItemAttribute.SecurityLevel, 6);

            // The "..." button nested in the code field posts asynchronously to the platform GUID
            // route and writes its answer into the ObjectTypeCode field.
            var GUID = ObjectTypeCode.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.None);
            GUID.Title = new AdvObjectPart("...");
            GUID.Action = new ActionResult("/platform/guid/?result=ObjectTypeCode");
            GUID.AddAttribute(ItemAttribute.HtmlFormType, Ultra_Type.AsyncPost);
            GUID.AddAttribute(ItemAttribute.ItemForResult, "ObjectTypeCode");


            var ObjectTypeName = Form.Items.Add("ObjectTypeName", ComponentType.Text);
            ObjectTypeName.Title = new AdvObjectPart(User.Title(Titles.Name));
            ObjectTypeName.ItemIsRequired = true;
            if (BaseDetail.IsNullOrEmpty("ObjectTypeName") == false)
                ObjectTypeName.Value = new ActionResult(BaseDetail["ObjectTypeName"].ToString());
            ObjectTypeName.AddAttribute(ItemAttribute.SecurityLevel, 6);
            // ItemIsCompiled is turned off for the name, as it is for the grid's name and option
            // columns. The field also gets the sp-html class and an "English" placeholder.
            ObjectTypeName.ItemIsCompiled = false;
            ObjectTypeName.Class.Append("sp-html");
            ObjectTypeName.AddAttribute(ItemAttribute.PlaceHolder, "English");


            var ObjectTypeOrder = Form.Items.Add("ObjectTypeOrder", ComponentType.Text, HtmlTextType.MultiLine);
            ObjectTypeOrder.Title = new AdvObjectPart(User.Title(Titles.List));
            if (BaseDetail.IsNullOrEmpty("ObjectTypeOrder") == false)
                ObjectTypeOrder.Value = new ActionResult(BaseDetail["ObjectTypeOrder"].ToString());
            ObjectTypeOrder.AddAttribute(ItemAttribute.SecurityLevel, 6);

            var ObjectTypeOption = Form.Items.Add("ObjectTypeOption", ComponentType.Text);
            ObjectTypeOption.Title = new AdvObjectPart(User.Title(Titles.Option));
            if (BaseDetail.IsNullOrEmpty("ObjectTypeOption") == false)
                ObjectTypeOption.Value = new ActionResult(BaseDetail["ObjectTypeOption"].ToString());

            // Save posts the form asynchronously to "/Save/" and puts the response in divMessage,
            // the empty division added right after it.
            var Save = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Primary);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/Save/");
            Save.Class.Append(PlatformClass.MainButton);
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.HtmlFormType, Ultra_Type.AsyncPost);
            Save.AddAttribute(ItemAttribute.ItemForResult, "divMessage");
            var Message = Form.Items.Add("divMessage", ComponentType.Division);

            return ElementCompiler.Compile(User, RunOption, Data, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// The grid lists the object types from ObjectTypeHandler.Loads with the row count set to
    /// Application.MaxRowCount. Its item names match the field names the edit form prefills from.
    /// </summary>
    static ActionResult ShowObjectType(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (var Data = new AdvObjectItem("Grid", ComponentType.DataGrid))
        {
            Data.Items = new AdvObjectItems();
            Data.AddAttribute(ItemAttribute.RowCount, Application.MaxRowCount);

            Data.Data = ObjectTypeHandler.Loads(User, RunOption);

            var Inc = Data.Items.Add("Row", ComponentType.TextBox);
            Inc.Title = new AdvObjectPart(User.Title(Titles.Row));
            // The Row column's value is the template expression "[inc(_Index)]", not a data field.
            Inc.Value = new ActionResult("[inc(_Index)]");
            Inc.ItemWidth = new decimal(35);

            var ObjectPlatform = Data.Items.Add("ObjectPlatform", ComponentType.ComboBox);
            ObjectPlatform.Title = new AdvObjectPart(User.Title(Titles.Platform));
            ObjectPlatform.Data = Code.ToData(User, RunOption, typeof(ObjectPlatform));
            ObjectPlatform.ItemWidth = new decimal(150);

            var ObjectTypeName = Data.Items.Add("ObjectTypeName", ComponentType.TextBox);
            ObjectTypeName.Title = new AdvObjectPart(User.Language.GetString("Name"));
            ObjectTypeName.ItemWidth = new decimal(150);
            ObjectTypeName.ItemIsCompiled = false;

            var ObjectTypeCode = Data.Items.Add("ObjectTypeCode", ComponentType.TextBox);
            ObjectTypeCode.Title = new AdvObjectPart(User.Language.GetString("Code"));
            ObjectTypeCode.ItemWidth = new decimal(150);

            var ObjectTypeOption = Data.Items.Add("ObjectTypeOption", ComponentType.TextBox);
            ObjectTypeOption.Title = new AdvObjectPart(User.Language.GetString("Option"));
            ObjectTypeOption.ItemWidth = new decimal(300);
            ObjectTypeOption.ItemIsCompiled = false;

            var Delete = Data.Items.Add("Delete", ComponentType.Button, HtmlButtonType.None);
            // The [ObjectTypeId] token sits in the URL template, so each row's Delete and Edit
            // links target that row's id through the ObjectTypeId parameter that Draw parses.
            // Delete also sets 0.6 window width and height rates.
            Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectTypeId=[ObjectTypeId]");
            Delete.ItemWidth = new decimal(50);
            Delete.Title = new AdvObjectPart(User.Title(Titles.RemoveRecord));
            Delete.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Delete.AddAttribute(ItemAttribute.HtmlFormType, Ultra_Type.Insert);
            Delete.AddAttribute(ItemAttribute.WindowsWidthRate, 0.6);
            Delete.AddAttribute(ItemAttribute.WindowsHeightRate, 0.6);

            var Edit = Data.Items.Add("Edit", ComponentType.Button, HtmlButtonType.None);
            Edit.ItemWidth = new decimal(50);
            Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectTypeId=[ObjectTypeId]");
            Edit.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            Edit.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            Edit.AddAttribute(ItemAttribute.HtmlFormType, Ultra_Type.Insert);

            return ElementCompiler.Compile(User, RunOption, Data, RunOption.DrawOption, (JsonList)BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Builds an AdvObjectType from the posted values and saves it. Success shows a notice followed
    /// by a page change to User.GetUrl for BaseUrl, and any other result type becomes an error
    /// notice.
    /// </summary>
    static ActionResult SaveObjectType(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        var Result = ObjectTypeHandler.Save(User, RunOption, new AdvObjectType((JsonList)BaseDetail.GetList()));
        if (Result.ResultType == ResultType.Successful)
        {
            return JavaScript.ShowNotice(LogType.Show, User.Title(Titles.Successful), User.Message(Messages.SavedSuccessful)).Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl)));
        }
        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.ErrorOccurred), User.Message(Code.Message(Result.ResultType)));
    }

    static ActionResult InsertObjectType(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (var LinkBar = new AdvObjectItem("PageLinks", ComponentType.LinkBar))
        {
            LinkBar.Items = new AdvObjectItems();

            var Back = LinkBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.None);
            Back.Action = new ActionResult(BaseUrl);
            Back.Title = new AdvObjectPart(User.Title(Titles.FileManager));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            // The form is prefilled from whatever values the insert request itself carries.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageType", FromObjectType(User, RunOption, BaseDetail.GetList()), "Type.png", "", "", LinkBar, BaseDetail);
        }
    }

    static ActionResult EditObjectType(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectTypeId)
    {
        using (var Data = ObjectTypeHandler.Load(User, RunOption, ObjectTypeId))
        {
            ActionResult Content;
            // Only the first row read is used. When Read finds none, the NotFoundRecord note
            // becomes the page content, and the link bar and page frame are still drawn.
            if (Data.Read())
                Content = FromObjectType(User, RunOption, Data.RowToDetail());
            else
                Content = UltraPage.ShowNote(User, RunOption,
                    ResultType.Incorrect, Titles.ErrorOccurred,
                    Messages.NotFoundRecord, new Enum[] { Suggestions.Back }, "", "");
            using (var LinkBar = new AdvObjectItem("PageLinks", ComponentType.LinkBar))
            {

                LinkBar.Items = new AdvObjectItems();

                var Back = LinkBar.Items.Add("Back", ComponentType.Button, HtmlButtonType.None);
                Back.Action = new ActionResult(BaseUrl);
                Back.Title = new AdvObjectPart(User.Title(Titles.FileManager));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageType", Content, "Type.png", "", "", LinkBar, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Delete runs in two steps. A type still used by Objects rows is refused with InValidRemove
    /// before anything else. Without a Confirm value, a confirmation form is returned. Posting that
    /// form sends Confirm=True and the id back, and only then is ObjectTypeHandler.Delete called.
    /// </summary>
    static ActionResult DeleteObjectType(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectTypeId)
    {
        using (var ROption = new SqlOption(SqlSource.Auto))
        {

            // ExistSQL runs a count over Objects rows whose ObjectType equals this id and reads
            // the ACount column.
            if (Application.Query.ExistSQL(User, RunOption, ROption, "Select Count(1)as ACount from Objects where ObjectType=" + ObjectTypeId.ToString(), "ACount") == true)
            {
                return JavaScript.ShowNotice(LogType.Show, User.Title(Titles.Successful), User.Message(Messages.InValidRemove));
            }

            // A Confirm value that CheckBoolean does not accept as true cancels with
            // OperationCanceled and deletes nothing.
            if (BaseDetail["Confirm"] != null)
            {
                if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()) == true)
                {
                    var Result = ObjectTypeHandler.Delete(User, RunOption, ObjectTypeId);
                    if (Result.ResultType == ResultType.Successful)
                        return JavaScript.ShowNotice(LogType.Show, User.Title(Titles.Successful), User.Message(Messages.SavedSuccessful)).Append(JavaScript.ShowPage(BaseUrl));

                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.ErrorOccurred), User.Message(Code.Message(Result.ResultType)));
                }
                return new ActionResult(User.Message(Messages.OperationCanceled));
            }

            // The confirmation form posts to BaseUrl, and its hidden fields carry the Confirm flag
            // and id that the second request needs.
            using (var Data = new AdvObjectItem("Page", ComponentType.Division))
            {
                Data.Items = new AdvObjectItems();

                var Form = Data.Items.Add("From", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                Form.Action = new ActionResult(BaseUrl);

                var Confirm = Form.Items.Add("Confirm", ComponentType.Hidden);
                Confirm.Value = new ActionResult("True");

                var Key = Form.Items.Add("ObjectTypeId", ComponentType.Hidden);
                Key.Value = new ActionResult(ObjectTypeId.ToString());

                var Delete = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Primary);
                Delete.Title = new AdvObjectPart(User.Title(Titles.RemoveRecord));
                Delete.Action = new ActionResult("/Delete/");
                Delete.AddAttribute(ItemAttribute.HtmlFormType, Ultra_Type.AsyncPost);
                // The Delete button posts asynchronously to "/Delete/" and shows the answer in the
                // Message division below it.
                Delete.AddAttribute(ItemAttribute.ItemForResult, "Message");
                var Message = Form.Items.Add("Message", ComponentType.Division);

                // An empty JsonObject is passed because every value here is set directly on the
                // items.
                return ElementCompiler.Compile(User, RunOption, Data, RunOption.DrawOption, new JsonObject());
            }
        }
    }

    /// <summary>
    /// The order, export and script actions each return a plain SuccessCommand result without
    /// reading their arguments.
    /// </summary>
    static ActionResult OrderObjectType(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.SuccessCommand);
    }
    static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectTypeId)
    {
        return new ActionResult(ResultType.SuccessCommand);
    }

    static ActionResult Script(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectTypeId)
    {
        return new ActionResult(ResultType.SuccessCommand);
    }
}
