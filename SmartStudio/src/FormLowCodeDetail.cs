/// <summary>
/// Renders an editable grid of one low-code object's stored fields, followed by an Edit button that
/// links to its edit page. Show opens the object by ObjectId and returns a not-found note when Open
/// yields null. Otherwise it adds one grid child per field and compiles the tree through
/// ElementCompiler. The compile runs inside both using blocks, so the opened object and the item
/// tree still exist when the result is produced, because the return expression is evaluated before
/// either Dispose runs.
/// </summary>
internal class FormLowCodeDetail
{
    private static string BaseUrl = "/admin/studio/lowcode/object/";
    public static ActionResult Show(AdvUser User, RunOption RunOption, int ObjectId, int ProgramId)
    {
        using (AdvObject ObjectInfo = ObjectHandler.Open(User, RunOption, ObjectId, false, false))
        {
            // A missing object goes straight to a note page that suggests changing the search, and
            // no grid is built or compiled in that case.
            if (ObjectInfo == null) return UltraPage.ShowNote(User, RunOption, ResultType.Nothing, Titles.Object, Messages.ObjectNotFound, new Enum[] { Suggestions.ModifySearch }, "", "");
            using (AdvObjectItem Output = new AdvObjectItem("Page", ComponentType.Grid))
            {
                Output.Items = new AdvObjectItems();
                Output.Class.Append("sp-p-flat");
                //Name
                AdvObjectItem ObjectName = Output.Items.Add("ObjectName", ComponentType.Edit);
                ObjectName.Title = new AdvObjectPart(User.Language.GetString("Name"));
                ObjectName.Class.Append("sp-html");
                // Name is assigned without a null check, unlike Title below.
                ObjectName.Value = new ActionResult(ObjectInfo.ObjectName);
                ObjectName.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Large);
                //Title
                AdvObjectItem ObjectTitle = Output.Items.Add("ObjectTitle", ComponentType.Edit);
                ObjectTitle.Title = new AdvObjectPart(User.Language.GetString("Title"));
                // Title is optional: when the stored title is null the item keeps no Value, so the
                // field renders empty and ToString is never called on null.
                if (ObjectInfo.ObjectTitle != null) ObjectTitle.Value = new ActionResult((ObjectInfo.ObjectTitle).ToString());
                ObjectTitle.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Large);
                //Url
                AdvObjectItem ObjectUrl = Output.Items.Add("ObjectUrl", ComponentType.Edit);
                ObjectUrl.Title = new AdvObjectPart(User.Language.GetString("Url"));
                ObjectUrl.Value = new ActionResult(ObjectInfo.ObjectUrl);
                ObjectUrl.Class.Append("sp-html");
                // The URL field spans ExtraLarge while the other fields span Large, which gives
                // the longer value more room in the grid.
                ObjectUrl.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.ExtraLarge);
                //Img
                AdvObjectItem ObjectImg = Output.Items.Add("ObjectImg", ComponentType.Icon, HtmlIconType.Text);
                ObjectImg.Title = new AdvObjectPart(User.Language.GetString("Image"));
                // The image uses an Icon component of text type, and the stored ObjectImg string
                // becomes its value.
                ObjectImg.Value = new ActionResult(ObjectInfo.ObjectImg);
                ObjectImg.Class.Append("sp-icon");
                ObjectImg.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Large);
                //Platform
                AdvObjectItem ObjectPlatform = Output.Items.Add("ObjectPlatform", ComponentType.Edit);
                ObjectPlatform.Title = new AdvObjectPart(User.Language.GetString("Platform"));
                ObjectPlatform.Value = new ActionResult(ObjectInfo.ObjectPlatform.ToString());
                ObjectPlatform.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Large);
                //Type
                AdvObjectItem ObjectType = Output.Items.Add("ObjectType", ComponentType.Combo);
                ObjectType.Title = new AdvObjectPart(User.Title(Titles.Type));
                // The type field shows the name resolved by ObjectHandler.GetObjectTypeName rather
                // than the raw ObjectType value.
                ObjectType.Value = new ActionResult(ObjectHandler.GetObjectTypeName(User, RunOption, ObjectInfo.ObjectType));
                ObjectType.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Large);
                //Structure
                AdvObjectItem ObjectStructure = Output.Items.Add("ObjectStructure", ComponentType.Edit);
                ObjectStructure.Title = new AdvObjectPart(User.Title(Titles.Type));
                ObjectStructure.Value = new ActionResult(ObjectInfo.ObjectStructure);
                ObjectStructure.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Large);
                //Security
                AdvObjectItem ObjectSecurity = Output.Items.Add("ObjectSecurity", ComponentType.Combo);
                ObjectSecurity.Title = new AdvObjectPart(User.Language.GetString("Security"));
                // The combo's choices come from the SecurityType enum via Code.ToData, and its
                // Value is the member's integer as text, so a member with value 2 yields "2"
                // rather than its name.
                ObjectSecurity.Data = Code.ToData(User, RunOption, typeof(SecurityType));
                ObjectSecurity.Value = new ActionResult(((int)ObjectInfo.ObjectSecurity).ToString());
                ObjectSecurity.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Large);
                //Edit
                AdvObjectItem Edit = Output.Items.Add("Edit", ComponentType.Button);
                Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                // The URL is built from BaseUrl plus a suffix carrying the id; for ObjectId 42 the
                // suffix is "/edit/?ObjectId=42".
                Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString());
                Edit.Class.Append("sp-btn sp-btn-edit");
                Edit.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Large);
                // Rendering follows RunOption.DrawOption, and null is passed in the last argument
                // where the other forms pass a new JsonArray.
                return ElementCompiler.Compile(User, RunOption, Output, RunOption.DrawOption, null);
            }
        }
    }
}
