/*
 * Routes requests for the events attached to one object detail item. Draw reads the action from
 * the URL under BaseUrl. The actions "", save, search, show and enter need no event id, while edit
 * and delete need ObjectItemEventId to parse as an integer. Listing, searching and form rendering
 * are handed to FormObjectItemEvent, and this class handles saving, loading an event for editing
 * and the two-step delete. After a successful save or delete, it refreshes the studio notice for
 * the object and reruns the search into the SearchResult target.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Linq;

internal static class ManageObjectItemEvent
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ParentId, DrawPosition Position, int ObjectDetailId)
    {
        var ActType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActType)
        {
            // An empty action renders the full event page.
            case "":
            return Show(User, RunOption, BaseDetail, ObjectId, ObjectDetailId);
            case "save":
            return SaveDetailEvent(User, RunOption, BaseDetail, ObjectId, ObjectDetailId);
            case "search":
            return FormObjectItemEvent.Search(User, RunOption, BaseDetail, ObjectId, ObjectDetailId);
            case "show":
            return FormObjectItemEvent.Show(User, RunOption, BaseDetail, ObjectId, ObjectDetailId);
            case "enter":
            return FormObjectItemEvent.ShowForm(User, RunOption, BaseDetail, ObjectId, ObjectDetailId);
        }
        int ObjectItemEventId;
        // Only actions not matched above reach this point, and they are checked only once a valid
        // event id is present.
        if (!BaseDetail.IsNullOrEmpty("ObjectItemEventId") && int.TryParse(BaseDetail["ObjectItemEventId"].ToString(), out ObjectItemEventId))
        {
            switch (ActType)
            {
                case "edit":
                return Edit(User, RunOption, BaseDetail, ObjectId, ObjectDetailId, ObjectItemEventId);
                case "delete":
                return Delete(User, RunOption, BaseDetail, ObjectId, ObjectDetailId, ObjectItemEventId);
                default:
                // An unknown action with a valid event id returns a plain invalid-URL message
                // instead of a page.
                return new ActionResult(User.Message(Messages.ContentUrlIsInvalid));
            }
        }
        // Reached when ObjectItemEventId is missing or not an integer, whatever the action.
        return UltraPage.ShowNote(User, RunOption, ResultType.ObjectNotFound, Titles.Warning, Messages.CanNotConnect, new Enum[] { Suggestions.RenewCacheAndTryAgain });
    }
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectDetailId)
    {
        using (var WorkBench = new AdvObjectItem("PageLinks", ComponentType.ObjectLink))
        {
            WorkBench.Items = new AdvObjectItems();
            var Back = WorkBench.Items.Add("Back", ComponentType.Button, HtmlButtonType.HyperLink);
            // Inside a dialog, Back closes all dialogs; otherwise it links to the parent of
            // BaseUrl.
            if (RunOption.ActType == ActType.Dialog) Back.Ultra = ElementUltra.ClickCloseDialog("all");
            else Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            Back.Title = new AdvObjectPart(User.Title(Titles.Manage));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, User.GetUrl(RunOption, BaseUrl), "ObjectDetailEvent", FormObjectItemEvent.Show(User, RunOption, BaseDetail, ObjectId, ObjectDetailId), "", "", "", WorkBench, BaseDetail);
        }
    }
    public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectDetailId, int ObjectItemEventId)
    {
        using (var Data = ObjectItemEventHandler.Load(User, RunOption, ObjectItemEventId))
        {
            // Only the first loaded row is used. Its columns become the form's Parameters, so the
            // form opens filled with the stored event.
            if (Data.Read()) return FormObjectItemEvent.ShowForm(User, RunOption, new Parameters(Data.RowToDetail()), ObjectId, ObjectDetailId);
            return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.QuietFail), User.Message(Messages.DataNotFound));
        }
    }

    public static ActionResult SaveDetailEvent(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectDetailId)
    {
        // The event is built from the posted values, and ObjectItemId is then overwritten with
        // ObjectDetailId from the route.
        using (var ObjectItemEvent = new AdvObjectItemEvent(User, RunOption, BaseDetail.GetList()))
        {
            ObjectItemEvent.ObjectItemId = ObjectDetailId;
            var Result = ObjectItemEventHandler.Save(User, RunOption, ObjectItemEvent);
            // On failure, the handler's note is returned as text together with a warning notice
            // script.
            if (Result.ResultType != ResultType.Success) return new ActionResult(Result.Note + JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.QuietFail), Result.Note));
            // A reported success with no positive ResultId is still treated as a failed transfer.
            if (Result.ResultId <= 0) return new ActionResult(User.Message(Messages.TransferFail) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Invalid), User.Message(Messages.TransferFail)));
            // The search script is built from both ids, so ObjectId 5 and ObjectDetailId 9 combine
            // BaseUrl with "/search/?ObjectId=5&ObjectDetailId=9".
            return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.TransferSuccess)).Append(JavaScript.ShowRun(UltraUrl.Combine(BaseUrl, "/search/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=" + ObjectDetailId.ToString()), "SearchResult"));
        }
    }
    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectDetailId, int ObjectItemEventId)
    {
        // The delete access check runs first, so a user without that right never sees the
        // confirmation form.
        if (!RunOption.CheckAccess(User, AccessRole.Deleted)) return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.AccessDenied, "DeleteObject", User.Title(Titles.AccessDenied), User.Message(Messages.AccessDeniedNotice));
        // Without a true Confirm value, the confirmation form is shown instead, and it posts back
        // with Confirm set to "True".
        if (Code.CheckBoolean(BaseDetail.Get("Confirm")))
        {
            var Result = ObjectItemEventHandler.Delete(User, RunOption, ObjectItemEventId);
            if (Result.ResultType == ResultType.Success)
            {
                // When a ReturnURL is posted, the reply is just "1", without the refresh, search
                // or dialog-closing scripts.
                if (BaseDetail["ReturnURL"] != null) return new ActionResult("1");
                return BaseStudio.RenewNotice(User, RunOption, ObjectId, User.Message(Messages.DeleteSuccess)).Append(JavaScript.ShowRun(UltraUrl.Combine(BaseUrl, "/search/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=" + ObjectDetailId.ToString()), "SearchResult")).Append(JavaScript.CloseDialog("-1"));
            }
            return JavaScript.ShowNotice(LogType.Error, User.Message(Messages.DeleteFail), User.Message(Code.Message(Result.ResultType)));
        }
        // The confirmation form posts the object, detail and event ids back to BaseUrl, so the
        // second request can reach the delete branch.
        using (var Disclaimer = new AdvObjectItem("Page", ComponentType.WorkBench))
        {
            Disclaimer.Items = new AdvObjectItems();
            var Form = Disclaimer.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            var ObjectIdItem = Form.Items.Add("ObjectId", ComponentType.HiddenBox);
            ObjectIdItem.Value = new ActionResult(ObjectId.ToString());
            var ObjectDetailIdItem = Form.Items.Add("ObjectDetailId", ComponentType.HiddenBox);
            ObjectDetailIdItem.Value = new ActionResult(ObjectDetailId.ToString());
            var ObjectItemEventIdItem = Form.Items.Add("ObjectItemEventId", ComponentType.HiddenBox);
            ObjectItemEventIdItem.Value = new ActionResult(ObjectItemEventId.ToString());
            var Confirm = Form.Items.Add("Confirm", ComponentType.HiddenBox);
            Confirm.Value = new ActionResult("True");
            var Delete = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Link);
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            // The "/Delete/" action is given relative to the form, and its response is shown in
            // the red Message area.
            Delete.Action = new ActionResult("/Delete/");
            Delete.Class.Append(PlatformClass.Theme);
            Delete.Class.Append(PlatformClass.Round);
            Delete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.MessageBox);
            Delete.AddAttribute(ItemAttribute.Ultra_Target, "Message");
            var Message = Form.Items.Add("Message", ComponentType.WorkBench);
            Message.Class.Append(PlatformClass.Red);
            return ElementCompiler.Compile(User, RunOption, Disclaimer, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    private static string BaseUrl = "/admin/object/detail/event/";
}
