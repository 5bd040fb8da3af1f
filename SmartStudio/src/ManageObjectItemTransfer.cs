/*
 * Exports an object detail item as JSON and imports such JSON as a new detail item. Export opens
 * the item named by ObjectDetailId and shows its serialized JSON. Import shows an editor form when
 * no Import value is posted, and on submit it parses the text, places the item under the target
 * object, parent and position, and saves it. Both sides use "Detail" as the item name given to
 * ToJson and to the AdvObjectItem constructor.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;

internal class ManageObjectItemTransfer
{
    internal static ActionResult Export(AdvUser User, RunOption RunOption, StudioType studioType, Parameters BaseDetail, int objectId, int parentId, DrawPosition position)
    {
        using (var WorkBench = new AdvObjectItem("Page", ComponentType.WorkBench))
        {
            WorkBench.Items = new AdvObjectItems();
            // ObjectDetailId must be present in the request, because it is read and converted to a
            // string without a check.
            using (var Item = ObjectItemHandler.Open(User, RunOption, BaseDetail["ObjectDetailId"].ToString()))
            {
                var JsonList = ObjectItemHandler.ToJson(User, RunOption, Item, ObjectItemType.Detail, "Detail", "ObjectDetailId", "ObjectId");
                // A null JSON list is reported as an access-denied warning instead of showing the
                // JSON.
                if (JsonList != null) return BaseStudio.ShowJson(User, RunOption, DetailCompiler.SaveToJson(JsonList, DataType.Datetime), Titles.Export, BaseUrl, BaseUrl, BaseDetail.GetList());
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.AccessDenied, "ExportPermission", "Can not Find Object");
            }
        }
    }
    internal static ActionResult Import(AdvUser User, RunOption RunOption, StudioType studioType, Parameters BaseDetail, int ObjectId, int ParentId, DrawPosition Position)
    {
        // The form is drawn only when Import is absent; any posted Import value goes to the
        // parsing branch.
        if (BaseDetail.IsNull("Import"))
        {
            using (var WorkBench = new AdvObjectItem("Form", ComponentType.Form))
            {
                WorkBench.Items = new AdvObjectItems();
                // The form posts back to BaseUrl. The hidden fields carry ObjectId, ParentId and
                // Position so the submit keeps the target place.
                WorkBench.Action = User.CreateUrl(RunOption, BaseUrl);
                WorkBench.Class.Append(PlatformClass.WorkBench);
                var ObjectIdItem = WorkBench.Items.Add("ObjectId", ComponentType.HiddenBox);
                ObjectIdItem.Value = new ActionResult(ObjectId.ToString());
                var ParentIdItem = WorkBench.Items.Add("ParentId", ComponentType.HiddenBox);
                ParentIdItem.Value = new ActionResult(ParentId.ToString());
                var PositionItem = WorkBench.Items.Add("Position", ComponentType.HiddenBox);
                // Position is written out by its enum name through ToString.
                PositionItem.Value = new ActionResult(Position.ToString());
                var Import = WorkBench.Items.Add("Import", ComponentType.TextArea, HtmlEditorType.Ace);
                Import.Title = new AdvObjectPart(User.Title(Titles.Import));
                Import.Class.Append("sp-hp-12");
                Import.Class.Append("sp-html");
                var Replace = WorkBench.Items.Add("Replace", ComponentType.CheckBox);
                Replace.Title = new AdvObjectPart(User.Title(Titles.Ignore));
                var Preview = WorkBench.Items.Add("Preview", ComponentType.CheckBox);
                Preview.Title = new AdvObjectPart(User.Title(Titles.Preview));
                var History = WorkBench.Items.Add("History", ComponentType.CheckBox);
                History.Title = new AdvObjectPart(User.Title(Titles.History));
                var Save = WorkBench.Items.Add("Save", ComponentType.Button, HtmlButtonType.Link);
                Save.Title = new AdvObjectPart(User.Title(Titles.Save));
                // Save posts to "/import/" and shows the result in divSaveMessage, while the
                // Preview button posts to "/preview/" as a dialog.
                Save.Action = new ActionResult("/import/");
                Save.Class.Append(PlatformClass.Theme);
                Save.Class.Append("sp-btn-save");
                Save.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.MessageBox);
                Save.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");
                var Preview2 = WorkBench.Items.Add("Preview", ComponentType.Button, HtmlButtonType.Link);
                Preview2.Title = new AdvObjectPart(User.Title(Titles.Preview));
                Preview2.Action = new ActionResult("/preview/");
                Preview2.Class.Append(PlatformClass.Theme);
                Preview2.Class.Append("sp-btn-preview");
                Preview2.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.ShowDialog);
                Preview2.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");
                var divSaveMessage = WorkBench.Items.Add("divSaveMessage", ComponentType.WorkBench);

                using (var WorkBench2 = new AdvObjectItem("PageLinks", ComponentType.ObjectLink))
                {
                    WorkBench2.Items = new AdvObjectItems();
                    var Back = WorkBench2.Items.Add("Back", ComponentType.Button, HtmlButtonType.HyperLink);
                    Back.Action = User.CreateUrl(RunOption, "/admin/studio/");
                    Back.Title = new AdvObjectPart(User.Title(Titles.Manage));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // The import form is shown with an empty page URL, and the link bar's Back
                    // button returns to the studio root.
                    return UltraPage.ShowPage(User, RunOption, "", "ShowImport", ElementCompiler.Compile(User, RunOption, WorkBench, RunOption.DrawOption, BaseDetail.GetList()), "", "ShowImport", "", WorkBench2, BaseDetail);
                }
            }
        }
        else
        {
            ActionMessage ActMessage;
            // Parse problems are written to ActMessage, and whatever Json is produced is still
            // used to build the item.
            using (var Json = JsonParser.Parser(BaseDetail["Import"].ToString(), User.NumberFormat(RunOption), out ActMessage))
            {
                using (var Item = new AdvObjectItem(User, RunOption, Json, "Detail"))
                {
                    // An item without a name counts as empty data and is not saved.
                    if (!string.IsNullOrEmpty(Item.ItemName))
                    {
                        // The same rebinding as a paste: Id is cleared, the item is placed under
                        // the target object, parent and position, and it gets a new GUID code.
                        Item.Id = 0;
                        Item.ObjectId = ObjectId;
                        Item.ParentId = ParentId;
                        Item.ItemLocation = Position;
                        Item.ItemCode = Code.GetGuid();
                        // Child items are passed through ResetCode and ResetObject with the target
                        // ObjectId only when the item has children.
                        if (Item.Items != null)
                        {
                            ObjectItemHandler.ResetCode(Item.Items);
                            ObjectItemHandler.ResetObject(Item.Items, ObjectId);
                        }
                        // The item is saved with the same table and key names that the paste path
                        // uses.
                        var Result = ObjectItemHandler.SaveObjectItem(User, RunOption, Item, "Detail", "ObjectDetails", "ObjectDetailId", "ObjectId");
                        if (Result.ResultType == ResultType.Success) return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Copy), User.Message(Messages.TransferSuccess));
                        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Invalid), User.Message(Messages.TransferFail));
                    }
                    else return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Invalid), User.Message(Messages.EmptyData));
                }
            }
        }
    }
    private static string BaseUrl = "/admin/object/detail/transfer/";
}
