/*
 * Copies one object detail item into the user's notes, and pastes it back as a new detail item.
 * CopyDetail reads the action from the request against BaseUrl. "paste" rebuilds an item from the
 * stored ObjectDetail note and saves it under the given object, parent and position, while any
 * other action serializes the detail named by ObjectDetailId into a note. A paste finds something
 * only after a copy has stored a note, and both paths report back through JavaScript notices.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;

internal static class ManageObjectItemCopy
{
    public static ActionResult CopyDetail(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId, int ParentId, DrawPosition Position)
    {
        // Any action other than "paste", including an empty one, is treated as a copy.
        var ActType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActType)
        {
            case "paste":
            return PasteDetail(User, RunOption, BaseDetail, ObjectId, ParentId, Position);
            default:
            return Copy(User, RunOption, BaseDetail, ObjectId, ParentId, Position);
        }
    }
    private static ActionResult Copy(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ParentId, DrawPosition Position)
    {
        // A missing or empty ObjectDetailId returns a warning before any item is opened.
        if (BaseDetail.IsNullOrEmpty("ObjectDetailId")) return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Invalid), User.Message(Messages.CanNotConnect));
        using (var Item = ObjectItemHandler.Open(User, RunOption, BaseDetail["ObjectDetailId"].ToString()))
        {
            // The item is turned into JSON with DataType.Datetime formatting and stored as an
            // ObjectDetail note titled with the item's name.
            var Result = UserNoteHandler.SaveNote(User, RunOption, UserNoteType.ObjectDetail, "ObjectDetail", Item.ItemName, DetailCompiler.SaveToJson(ObjectItemHandler.ToJson(User, RunOption, Item, ObjectItemType.Detail, "Detail", "ObjectDetailId", "ObjectId"), DataType.Datetime), "");
            if (Result.ResultType == ResultType.Success) return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Copy), User.Message(Messages.TransferSuccess));
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Invalid), User.Message(Messages.TransferFail));
        }
    }
    private static ActionResult PasteDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ParentId, DrawPosition Position)
    {
        // The notes are requested as page 1 with up to MaxRowCount rows, and only the first note
        // read is pasted.
        using (var Data = new SqlPaging(1, Application.MaxRowCount))
        using (var NoteData = UserHandler.Notes(User, RunOption, Data, UserNoteType.ObjectDetail, "ObjectDetail"))
        {
            // When no ObjectDetail note exists, control falls through to the CopyError notice.
            if (NoteData.Read())
            {
                ActionMessage ActMessage;
                using (var Json = JsonParser.Parser(NoteData["NoteText"].ToString(), User.NumberFormat(RunOption), out ActMessage))
                {
                    using (var Item = new AdvObjectItem(User, RunOption, Json, "Detail"))
                    {
                        if (Item.Items != null)
                        {
                            // Child items are passed through ResetCode and through ResetObject
                            // with the target ObjectId before the parent item is saved.
                            ObjectItemHandler.ResetCode(Item.Items);
                            ObjectItemHandler.ResetObject(Item.Items, ObjectId);
                        }
                        // An item rebuilt with no name is reported as empty data and is not saved.
                        if (!string.IsNullOrEmpty(Item.ItemName))
                        {
                            // Id is cleared to 0 and a new GUID becomes the item code, so the
                            // pasted item does not keep the copied item's identity. It is then
                            // placed under the target object, parent and position.
                            Item.Id = 0;
                            Item.ObjectId = ObjectId;
                            Item.ParentId = ParentId;
                            Item.ItemLocation = Position;
                            Item.ItemCode = Code.GetGuid();
                            var Result = ObjectItemHandler.SaveObjectItem(User, RunOption, Item, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");
                            if (Result.ResultType == ResultType.Success) return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Copy), User.Message(Messages.TransferSuccess));
                            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Invalid), User.Message(Messages.TransferFail));
                        }
                        else return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Invalid), User.Message(Messages.EmptyData));
                    }
                }
            }
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Invalid), User.Message(Messages.CopyError));
        }
    }
    private static string BaseUrl = "/admin/object/detail/copy/";
}
