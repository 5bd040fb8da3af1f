/*
 * Builds the edit form for one object filter. A root form item gets hidden key controls, type,
 * kind and rule combos, a default radio, name, title, image and order fields, and a multi-line
 * filter value. A footer holds Save, New and Refresh buttons, and an empty division comes last.
 * Each field is prefilled from the BaseDetail entry of the same name only when that entry is not
 * null; otherwise its Value stays unset, except FilterOrder, which falls back to "0". The root
 * item sits in a using block, so it is disposed after ElementCompiler.Compile has produced the
 * returned result.
 */
using System.Data;

internal class FormClassicFilter
{
    /// <summary>
    /// Base path for the form's action; the Refresh URL is also built from it, so changing it moves
    /// both the form post and the reload link.
    /// </summary>
    private static string BaseUrl = "/admin/object/filter/";

    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, JsonList BaseDetail, int ObjectId)
    {
        using (var FormObject = new AdvObjectItem("Form", ComponentType.Form))
        {
            // Items must exist before any Add call below, since every field of the form hangs off
            // this collection.
            FormObject.Items = new AdvObjectItems();
            FormObject.Action = new ActionResult(BaseUrl);
            FormObject.Class.Append(PlatformClass.Page);
            // The "/save/" parameter matches the Save button's own action path further down.
            FormObject.AddAttribute(ItemAttribute.Parameters, "/save/");
            FormObject.AddAttribute(ItemAttribute.DivAttribute, "divObjectMenu");

            var ObjectId0 = FormObject.Items.Add("ObjectId", ComponentType.Control);
            // ObjectId comes from the caller, not from BaseDetail, so the form carries the owning
            // object even when BaseDetail has no entry for it.
            ObjectId0.Value = new ActionResult(ObjectId.ToString());

            var ObjectFilterId = FormObject.Items.Add("ObjectFilterId", ComponentType.Control);
            // The null check keeps ToString off a missing entry; without an ObjectFilterId in
            // BaseDetail the control is left with no value.
            if (BaseDetail["ObjectFilterId"] != null) ObjectFilterId.Value = new ActionResult(BaseDetail["ObjectFilterId"].ToString());

            var StudioType0 = FormObject.Items.Add("StudioType", ComponentType.Control);
            StudioType0.Value = new ActionResult(StudioType.ToString());

            var FilterType = FormObject.Items.Add("FilterType", ComponentType.Combo);
            FilterType.Title = new AdvObjectPart(User.Title(Titles.Type));
            // Options come from the FilterType enum through Code.ToData, and the preset is
            // BaseDetail's entry turned into text.
            FilterType.Data = Code.ToData(User, RunOption, typeof(FilterType));
            if (BaseDetail["FilterType"] != null) FilterType.Value = new ActionResult(BaseDetail["FilterType"].ToString());
            FilterType.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var FilterKind = FormObject.Items.Add("FilterKind", ComponentType.Combo);
            FilterKind.Title = new AdvObjectPart(User.Title(Titles.Kind));
            FilterKind.Data = Code.ToData(User, RunOption, typeof(FilterKind));
            if (BaseDetail["FilterKind"] != null) FilterKind.Value = new ActionResult(BaseDetail["FilterKind"].ToString());
            FilterKind.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var FilterRule = FormObject.Items.Add("FilterRule", ComponentType.Combo);
            FilterRule.Title = new AdvObjectPart(User.Title(Titles.Rule));
            if (BaseDetail["FilterRule"] != null) FilterRule.Value = new ActionResult(BaseDetail["FilterRule"].ToString());
            FilterRule.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var FilterDefault = FormObject.Items.Add("FilterDefault", ComponentType.Radio);
            FilterDefault.Title = new AdvObjectPart(User.Title(Titles.Default));
            if (BaseDetail["FilterDefault"] != null) FilterDefault.Value = new ActionResult(BaseDetail["FilterDefault"].ToString());
            FilterDefault.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var FilterName = FormObject.Items.Add("FilterName", ComponentType.Text);
            FilterName.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["FilterName"] != null) FilterName.Value = new ActionResult(BaseDetail["FilterName"].ToString());
            FilterName.AddAttribute(ItemAttribute.ColumnSpan, 6);
            // FilterName, FilterTitle, FilterImg and FilterValue all clear ItemIsCompiled, while
            // the combos, the radio and FilterOrder keep the default.
            FilterName.ItemIsCompiled = false;
            FilterName.Class.Append("sp-html");
            FilterName.AddAttribute(ItemAttribute.Lang, "English");

            var FilterTitle = FormObject.Items.Add("FilterTitle", ComponentType.Text);
            FilterTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            if (BaseDetail["FilterTitle"] != null) FilterTitle.Value = new ActionResult(BaseDetail["FilterTitle"].ToString());
            FilterTitle.AddAttribute(ItemAttribute.ColumnSpan, 6);
            FilterTitle.ItemIsCompiled = false;
            // FilterTitle gets its own child collection so the language button below is nested
            // inside the title field.
            FilterTitle.Items = new AdvObjectItems();

            var SelectLanguage = FilterTitle.Items.Add("SelectLanguage", ComponentType.Button, HtmlButtonType.Normal);
            SelectLanguage.Title = new AdvObjectPart("Lang");
            // Result=FilterTitle names the field this wizard targets, so it has to change together
            // with the field name above.
            SelectLanguage.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=FilterTitle");
            SelectLanguage.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Multi);
            SelectLanguage.AddAttribute(ItemAttribute.Top, 0.8);
            SelectLanguage.AddAttribute(ItemAttribute.Left, 0.8);

            var FilterImg = FormObject.Items.Add("FilterImg", ComponentType.Image);
            FilterImg.Title = new AdvObjectPart(User.Title(Titles.Image));
            if (BaseDetail["FilterImg"] != null) FilterImg.Value = new ActionResult(BaseDetail["FilterImg"].ToString());
            FilterImg.AddAttribute(ItemAttribute.ColumnSpan, 6);
            FilterImg.ItemIsCompiled = false;

            var FilterOrder = FormObject.Items.Add("FilterOrder", ComponentType.Text);
            FilterOrder.Title = new AdvObjectPart(User.Title(Titles.Order));
            if (BaseDetail["FilterOrder"] != null) FilterOrder.Value = new ActionResult(BaseDetail["FilterOrder"].ToString());
            else FilterOrder.Value = new ActionResult("0");
            FilterOrder.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var FilterValue = FormObject.Items.Add("FilterValue", ComponentType.MultiText);
            FilterValue.Title = new AdvObjectPart(User.Title(Titles.Value));
            if (BaseDetail["FilterValue"] != null) FilterValue.Value = new ActionResult(BaseDetail["FilterValue"].ToString());
            FilterValue.Class.Append("sp-html");
            FilterValue.Class.Append("sp-hp-4");
            FilterValue.Note = new AdvObjectPart();
            FilterValue.Note.Items = new AdvObjectItems();
            FilterValue.ItemIsCompiled = false;

            var Button = FormObject.Items.Add("InsertFilter", ComponentType.Label, HtmlLabelType.Normal);
            // Client script for the label: the append call names FilterValue as its target and
            // carries a JSON snippet holding one Filter entry with FieldName "0". The target name
            // must stay equal to the FilterValue field's name.
            Button.Ultra = new HtmlUltra("click(append('FilterValue','{\"Filter\":[{\"FieldName\":\"0\"}]}'));");
            Button.Title = new AdvObjectPart("Insert Filter");

            var FootMenu = FormObject.Items.Add("Buttons", ComponentType.Footer);
            FootMenu.Items = new AdvObjectItems();

            var Save = FootMenu.Items.Add("save", ComponentType.Button, HtmlButtonType.Save);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/save/");
            Save.Class.Append(PlatformClass.Button);
            Save.Class.Append("sp-btn-save");
            // Save and Refresh both point at divObjectFilter, the content division added last in
            // this form.
            Save.AddAttribute(ItemAttribute.DivAttribute, "divObjectFilter");
            Save.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Default);

            var New = FootMenu.Items.Add("New", ComponentType.Button, HtmlButtonType.Normal);
            New.Title = new AdvObjectPart(User.Title(Titles.New));
            New.Class.Append(PlatformClass.Button);
            New.Class.Append("sp-btn-new");

            var Refresh = FootMenu.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Normal);
            Refresh.Title = new AdvObjectPart(User.Title(Titles.Refresh));
            // The [ObjectId] token is left in the URL text as written; it shares its name with the
            // hidden ObjectId control.
            Refresh.Action = User.CreateUrl(RunOption, BaseUrl, "/Show/?ObjectId=[ObjectId]");
            Refresh.Class.Append(PlatformClass.Button);
            Refresh.Class.Append("sp-btn-refresh");
            Refresh.AddAttribute(ItemAttribute.DivAttribute, "divObjectFilter");
            Refresh.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Default);

            var divObjectFilter = FormObject.Items.Add("divObjectFilter", ComponentType.Division, HtmlDivisionType.Content);

            // BaseDetail is passed again as data for compiling, alongside the values already
            // copied into the items.
            return ElementCompiler.Compile(User, RunOption, FormObject, RunOption.DrawOption, BaseDetail);
        }
    }
}
