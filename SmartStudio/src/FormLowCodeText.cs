/// <summary>
/// Builds the edit form for a low-code object's text content, with one tab for its value markup and
/// one for its database query. Show opens the object and returns a not-found note if Open yields
/// null. Otherwise it lays out hidden ProgramId and ObjectId fields, a button bar, and the two
/// tabs, each pairing a hidden wizard pane with an editor. The form and the Save button name
/// divSaveObjects as their action element, and each Wizard header item names its wizard pane by
/// element id. Those string ids must stay in step with the element names they point at.
/// </summary>
internal class FormLowCodeText
{
    private static string BaseUrl = "/admin/studio/lowcode/object/";

    /// <summary>
    /// Show takes ProgramId before ObjectId, the reverse order of the Show methods in
    /// FormLowCodeDetail and FormLowCodeObject, so callers must pass the arguments in this order.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId)
    {
        using (AdvObject ObjectInfo = ObjectHandler.Open(User, RunOption, ObjectId, false, false))
        {
            if (ObjectInfo == null) return UltraPage.ShowNote(User, RunOption, ResultType.Nothing, Titles.Object, Messages.ObjectNotFound, new Enum[] { Suggestions.ModifySearch }, "", "");
            using (AdvObjectItem Output = new AdvObjectItem("Form", ComponentType.Form))
            {
                Output.Items = new AdvObjectItems();
                // The form's action is the bare BaseUrl, and its ActionElementId names
                // divSaveObjects, the element added to the button bar below, with a Launch
                // subtype.
                Output.Action = new ActionResult(BaseUrl);
                Output.AddAttribute(ItemAttribute.ActionElementId, "divSaveObjects");
                Output.AddAttribute(ItemAttribute.ActionSubType, Ultra_Type.Launch);
                // Hidden fields carry both ids inside the form, so they are sent with each
                // submission alongside the edited text.
                AdvObjectItem ProgramIdItem = Output.Items.Add("ProgramId", ComponentType.Hidden);
                ProgramIdItem.Value = new ActionResult(ProgramId.ToString());
                AdvObjectItem ObjectIdItem = Output.Items.Add("ObjectId", ComponentType.Hidden);
                ObjectIdItem.Value = new ActionResult(ObjectId.ToString());

                #region Buttons
                AdvObjectItem Buttons = Output.Items.Add("Buttons", ComponentType.Target);
                Buttons.Items = new AdvObjectItems();

                AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Action);
                Save.Title = new AdvObjectPart(User.Language.GetString("[Language.Save]"));
                // Save uses the relative action "/save/" with Back=false, and repeats the form's
                // divSaveObjects element id and Launch subtype on the button itself.
                Save.Action = new ActionResult("/save/?Back=false");
                Save.Class.Append(PlatformClass.RightPaddingNone);
                Save.Class.Append("sp-btn-save");
                Save.AddAttribute(ItemAttribute.ActionElementId, "divSaveObjects");
                Save.AddAttribute(ItemAttribute.ActionSubType, Ultra_Type.Launch);

                // The second button is named refresh and titled with the Load language string; no
                // Action is set on it here.
                AdvObjectItem Cancel = Buttons.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Action);
                Cancel.Title = new AdvObjectPart(User.Language.GetString("[Language.Load]"));
                Cancel.Class.Append(PlatformClass.RightPaddingNone);
                Cancel.Class.Append("sp-btn-refresh");

                // divSaveObjects is an empty division whose name matches the ActionElementId set
                // on both the form and Save.
                AdvObjectItem divSaveObjects = Buttons.Items.Add("divSaveObjects", ComponentType.Page, HtmlDivisionType.Default);

                #endregion

                #region TabList

                AdvObjectItem Items = Output.Items.Add("FormTablist", ComponentType.Tab);
                Items.Items = new AdvObjectItems();
                AdvObjectItem ValueTab = Items.Items.Add("ValueTab", ComponentType.Link);
                ValueTab.Items = new AdvObjectItems();
                ValueTab.Title = new AdvObjectPart("Value");

                AdvObjectItem HeaderValue = ValueTab.Items.Add("HeaderValue", ComponentType.Page);
                HeaderValue.Items = new AdvObjectItems();
                HeaderValue.Class.Append("sp-header");

                // Each header item is added with division class sp-c-4, and its own class,
                // sp-left, sp-center or sp-right, sets where it sits.
                AdvObjectItem ValueWizardLink = HeaderValue.Items.AddByDivision("Wizard", ComponentType.Edit, "sp-c-4");
                ValueWizardLink.Title = new AdvObjectPart("Wizard");
                ValueWizardLink.Value = new ActionResult("Wizard");
                ValueWizardLink.Class.Append("sp-left");
                ValueWizardLink.AddAttribute(ItemAttribute.Role, Ultra_Role.Status);
                // The id "ValueWizard" matches the name of the wizard pane added to OptionRow
                // below, so renaming either one breaks the link between them.
                ValueWizardLink.AddAttribute(ItemAttribute.ActionElementId, "ValueWizard");
                ValueWizardLink.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Small);

                AdvObjectItem ValueCheckLink = HeaderValue.Items.AddByDivision("Check", ComponentType.Edit, "sp-c-4");
                ValueCheckLink.Title = new AdvObjectPart("Check");
                ValueCheckLink.Value = new ActionResult("Check");
                ValueCheckLink.Class.Append("sp-center");
                ValueCheckLink.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Small);

                AdvObjectItem ValueTemplateLink = HeaderValue.Items.AddByDivision("Template", ComponentType.Edit, "sp-c-4");
                ValueTemplateLink.Title = new AdvObjectPart("Template");
                ValueTemplateLink.Value = new ActionResult("Template");
                // Of the three header items, only Template gets an Action, set to "/".
                ValueTemplateLink.Action = new ActionResult("/");
                ValueTemplateLink.Class.Append("sp-right");
                ValueTemplateLink.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Small);

                AdvObjectItem OptionRow = ValueTab.Items.AddByDivision("OptionRow", ComponentType.Page, "sp-c-12");
                OptionRow.Items = new AdvObjectItems();
                OptionRow.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Default);

                AdvObjectItem ValueWizard = OptionRow.Items.Add("ValueWizard", ComponentType.Page, HtmlDivisionType.Default);
                // The pane's Value is output already produced by BaseStudio.ShowWizard; it starts
                // with class sp-none, and ItemIsCompiled is set false on it as on the editors
                // below.
                ValueWizard.Value = BaseStudio.ShowWizard(User, RunOption, new JsonArray());
                ValueWizard.Class.Append("sp-c-2 sp-none");
                ValueWizard.ItemIsCompiled = false;
                AdvObjectItem ValueBody = OptionRow.Items.Add("ValueBody", ComponentType.Page, HtmlDivisionType.Default);
                ValueBody.Class.Append("sp-auto sp-border");
                ValueBody.Items = new AdvObjectItems();
                AdvObjectItem ObjectValue;
                // The editor depends on the business option. When User.Business returns a non-null
                // entry with HtmlEditor set, an Editor of ActionButton type is used; with no
                // business entry or the option off, a plain Memo is used.
                if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor) ObjectValue = ValueBody.Items.Add("ObjectValue", ComponentType.Editor, HtmlEditorType.ActionButton); else ObjectValue = ValueBody.Items.Add("ObjectValue", ComponentType.Memo);
                ObjectValue.Class.Append("sp-html");
                ObjectValue.Class.Append("sp-ht-5");
                // A null ObjectValue leaves the editor without a Value instead of calling ToString
                // on null; ObjectQuery below is assigned without such a check.
                if (ObjectInfo.ObjectValue != null) ObjectValue.Value = new ActionResult((ObjectInfo.ObjectValue).ToString());
                ObjectValue.ItemIsCompiled = false;

                AdvObjectItem Database = Items.Items.Add("DatabaseTab", ComponentType.Link);
                Database.Items = new AdvObjectItems();
                Database.Title = new AdvObjectPart("Database");

                AdvObjectItem DatabaseFrame = Database.Items.Add("DatabaseFrame", ComponentType.Page);
                DatabaseFrame.Items = new AdvObjectItems();

                AdvObjectItem HeaderDatabase = DatabaseFrame.Items.Add("HeaderValue", ComponentType.Page);
                HeaderDatabase.Items = new AdvObjectItems();
                HeaderDatabase.Class.Append("sp-header");

                AdvObjectItem DatabaseWizard = HeaderDatabase.Items.Add("", ComponentType.Edit);
                DatabaseWizard.Title = new AdvObjectPart("Wizard");
                DatabaseWizard.Value = new ActionResult("Wizard");
                DatabaseWizard.AddAttribute(ItemAttribute.Role, Ultra_Role.Status);
                // The database header's Wizard names "QueryWizard", the pane added to the query
                // row below, in the same way the value tab's Wizard names ValueWizard.
                DatabaseWizard.AddAttribute(ItemAttribute.ActionElementId, "QueryWizard");
                DatabaseWizard.AddAttribute(ItemAttribute.ColumnSpan, (int)Ultra_Column.Small);

                // This row is added to the Database tab directly, beside DatabaseFrame, with the
                // same OptionRow name and sp-c-12 division as the value tab's row.
                AdvObjectItem ValueTemplate = Database.Items.AddByDivision("OptionRow", ComponentType.Page, "sp-c-12");
                ValueTemplate.Items = new AdvObjectItems();
                ValueTemplate.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Default);

                AdvObjectItem QueryWizard = ValueTemplate.Items.Add("QueryWizard", ComponentType.Page, HtmlDivisionType.Default);
                QueryWizard.Value = BaseStudio.ShowWizard(User, RunOption, new JsonArray());
                QueryWizard.Class.Append("sp-c-2 sp-none");
                QueryWizard.ItemIsCompiled = false;
                AdvObjectItem QueryBody = ValueTemplate.Items.Add("QueryBody", ComponentType.Page, HtmlDivisionType.Default);
                QueryBody.Class.Append("sp-auto sp-border");
                QueryBody.Items = new AdvObjectItems();
                AdvObjectItem ObjectQuery;
                // The query editor follows the same business-option choice as the value editor but
                // uses the TextEditor type instead of ActionButton.
                if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor) ObjectQuery = QueryBody.Items.Add("ObjectQuery", ComponentType.Editor, HtmlEditorType.TextEditor); else ObjectQuery = QueryBody.Items.Add("ObjectQuery", ComponentType.Memo);
                ObjectQuery.Title = new AdvObjectPart(User.Language.GetString("Database"));
                ObjectQuery.Value = new ActionResult(ObjectInfo.ObjectQuery);
                ObjectQuery.ItemIsCompiled = false;
                ObjectQuery.Class.Append("sp-html");
                ObjectQuery.Class.Append("sp-ht-5");
                #endregion

                // Compiling inside both using blocks keeps the opened object and the form tree
                // alive until the result has been produced.
                return ElementCompiler.Compile(User, RunOption, Output, RunOption.DrawOption, new JsonArray());
            }
        }
    }


}
