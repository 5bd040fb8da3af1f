/*
 * Renders a form component and builds the page for a web-app data entry form. Draw resolves the
 * form type to a tag name and sets action and submit attributes unless the form is read-only. It
 * then fills an inner div with header scripts, hidden fields, objects, a result area and footer
 * scripts, all drawn with a form-typed copy of the draw options. The form tag is wrapped in an
 * app-form element unless the type is NoContainer or the options ask for no container.
 * CreateWebAppForm resolves each item's value first, then draws the app and merges it into the
 * Enter.htm template.
 */
using System;
using System.Data;
using System.Web;
using System.Data.Odbc;

public class HtmlForm : ComponentElement
{
    public HtmlForm()
    {
        _Id = (int)ComponentType.Form;
        _Name = ComponentType.Form.ToString();
        _Category = ComponentCategory.Form;
        _Types = new string[] { HtmlFormType.Form.ToString(), HtmlFormType.NoContainer.ToString(), HtmlFormType.Ultra_Form.ToString(), HtmlFormType.Division.ToString() }; ;
        _Icon = Application.DefaultThemesBaseUrl + "/components/Form.png";
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }

    #region Draw

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlFormType _Type = HtmlFormType.Form;
        string _FormTag = "form";
        // The raw _TagType attribute sets the type first; a Type attribute, compiled against the
        // current row, overrides it when both are present.
        if (Item.CheckAttribute(ItemAttribute._TagType))
        {
            _Type = Code.ToEnum<HtmlFormType>(Item.GetAttribute(ItemAttribute._TagType), HtmlFormType.Form);
        }
        if (Item.CheckAttribute(ItemAttribute.Type)) { _Type = Code.ToEnum<HtmlFormType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlFormType.Form); }
        // Form and NoContainer both render a form tag; Ultra_Form renders ultra-form and Division
        // renders a plain div.
        switch (_Type)
        {
            case HtmlFormType.Form: _FormTag = "form"; break;
            case HtmlFormType.NoContainer: _FormTag = "form"; break;
            case HtmlFormType.Ultra_Form: _FormTag = "ultra-form"; break;
            case HtmlFormType.Division: _FormTag = "div"; break;
        }
        // The item's action is turned into a URL for this user; an empty result leaves the form
        // without action, method or form-action.
        string _Action = User.GetUrl(RunOption, Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail));
        string ItemName = Item.GetName(User, RunOption, DataRow, BaseDetail);
        using HtmlTag R = new HtmlTag(Item.Id.ToString(), _FormTag);
        R.Id = ItemName;
        R.AddAttribute("name", ItemName);
        // A read-only form gets Disabled set and then skips every submit-related attribute below,
        // including form-level.
        R.Disabled = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        R.Class.Append("sp-f-container");
        if (Item.CheckAttribute(ItemAttribute.ClassContainer)) { R.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail)); }
        if (!R.Disabled)
        {
            if (!string.IsNullOrEmpty(_Action))
            {
                // The same URL goes into both form-action and action, with POST as the method.
                R.AddAttribute("form-action", _Action); R.AddAttribute("action", _Action); R.AddAttribute("method", "POST");
            }
            if (Item.CheckAttribute(ItemAttribute.Ultra_Submit))
            {
                R.AddAttribute("form-submit", Item.GetAttribute(ItemAttribute.Ultra_Submit));
                // form-target is written whenever Ultra_Submit is set, whether or not Ultra_Target
                // exists; form-type is written only when Ultra_Type exists.
                R.AddAttribute("form-target", Item.GetAttribute(ItemAttribute.Ultra_Target));
                if (Item.CheckAttribute(ItemAttribute.Ultra_Type)) { R.AddAttribute("form-type", Item.GetAttribute(ItemAttribute.Ultra_Type)); }
            }
            // A page level of -1 leaves out the form-level attribute.
            if (RunOption.Page.PageLevel != -1) { R.AddAttribute("form-level", RunOption.Page.PageLevel.ToString()); }
        }
        HtmlTag RI = R.Add(Item.Id.ToString(), "div");
        RI.Class.Append("sp-f");
        RI.Class.Append("sm-f-flat");
        if (!Item.Class.IsNullOrEmpty()) { RI.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
        if (!Item.Style.IsNullOrEmpty()) { RI.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail)); }
        // These attributes go on the outer form tag, while the item's Class and Style above went
        // on the inner div.
        R.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
        if (Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            // With AutoTabIndex true, children are numbered in list order and each gets the same
            // number as tab and data index: three children get 0, 1 and 2.
            if (Item.CheckAttribute(ItemAttribute.AutoTabIndex) && Code.CheckBoolean(Item.GetAttribute(ItemAttribute.AutoTabIndex)))
            {
                int TabNo = 0;
                foreach (ObjectItem Control in Item.GetItems()) { Control.ItemTabIndex = TabNo; Control.ItemDataIndex = TabNo++; }
            }
            // The copy is typed as Form and names this item as Container, so the children draw in
            // form mode under this form.
            using (DrawOption NewDrawOption = new DrawOption(DrawOption, DrawType.Form))
            {
                NewDrawOption.Type = DrawType.Form;
                NewDrawOption.Container = Item;
                // The append order fixes the markup order: header scripts, hidden inputs, objects,
                // result area, then footer scripts.
                RI.InnerHtml.Append(ElementCompiler.DrawFromScript(User, RunOption, Item, NewDrawOption, DataRow, BaseDetail, HtmlJavaScriptType.Header));
                RI.InnerHtml.Append(ElementCompiler.DrawFromHidden(User, RunOption, Item, NewDrawOption, DataRow, BaseDetail));
                RI.InnerHtml.Append(ElementCompiler.DrawFromObject(User, RunOption, Item, NewDrawOption, DataRow, BaseDetail));
                using (HtmlTag Tb = new HtmlTag(Item.Id.ToString(), "div"))
                {
                    // The result area is an empty div whose id is divResult plus the form name,
                    // e.g. divResultOrder for a form named Order.
                    Tb.Id = "divResult" + ItemName;
                    Tb.Class.Append("sp-f-row");
                    Tb.Class.Append("sp-f-result");
                    RI.InnerHtml.Append(Tb.Draw(User, RunOption, NewDrawOption, DataRow, BaseDetail));
                }
                RI.InnerHtml.Append(ElementCompiler.DrawFromScript(User, RunOption, Item, NewDrawOption, DataRow, BaseDetail, HtmlJavaScriptType.Footer));
            }
        }
        // NoContainer skips the app-form wrapper even when the draw options call for a container.
        if (_Type != HtmlFormType.NoContainer && DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            using (HtmlTag Div = new HtmlTag(Item.Id.ToString(), "app-form"))
            {
                Div.Class.Append("sp-d-form");
                // ClassContainer is applied here as well as on the form tag itself.
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                { Div.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail)); }
                Div.Id = "div" + ItemName;
                Div.InnerHtml.Append(R.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                return new ActionResult(Div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        else
        {
            return new ActionResult(R.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Resolves the value of every item of the current object, draws the app form and places it
    /// into the Enter.htm page template.
    /// </summary>
    public ActionResult CreateWebAppForm(AdvUser User, RunOption RunOption, Parameters BaseDetail, AdvDataRow DataRow, Parameters ValueDetail)
    {
        ActionResult R = new ActionResult(ResultType.Success);
        if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
        {
            foreach (ObjectItem Item in RunOption.Object.Items)
            {
                string ItemValue = string.Empty;
                if (Item.Value != null) { ItemValue = Item.Value.ToString(); }
                string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail.GetList());
                // SelectVariable gets the field name, current row, base detail, the item's
                // existing value and its trimmed default; its result replaces Item.Value.
                Item.Value = new ActionResult(RunOption.SelectVariable(FieldName, DataRow, BaseDetail.GetList(), ItemValue, Item.ItemDefault.Trim()));
                // Shortcode compilation runs only when the value contains both an opening and a
                // closing bracket.
                if (Item.Value.Contains('[') && Item.Value.Contains(']')) { Item.Value = ShortCodes.Compile(User, RunOption, Item.Value, DataRow, BaseDetail.GetList()); }
                // In edit mode a value present in ValueDetail under the field name overrides the
                // resolved one; custom components then compile against ValueDetail instead of the
                // base detail.
                if (RunOption.FormMode == FormMode.Edit)
                {
                    if (ValueDetail[FieldName] != null) { Item.Value = new ActionResult(ValueDetail[FieldName].ToString()); }
                    if (Item.ElementId == (int)ComponentType.Custom) { Item.Value = ShortCodes.Compile(User, RunOption, Item.Value, DataRow, ValueDetail.GetList()); }
                }
            }
        }
        // DrawApp is called with no item and the run's own draw options, after the loop has
        // updated every item's Value.
        R = DrawApp(User, RunOption, null, RunOption.DrawOption, DataRow, BaseDetail.GetList());
        // The drawn output is compiled again only when it contains [Action.
        if (R.Contains("[Action")) { R = ShortCodes.Compile(User, RunOption, R, DataRow, BaseDetail.GetList()); }
        // The template is loaded with full memory caching; its shortcodes are compiled without a
        // data row before the ObjectUrl and EnterData placeholders are handled.
        ActionResult PageText = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Enter.htm", ActionCache.Full_Memory, out ActionMessage Message);
        PageText = ShortCodes.Compile(User, RunOption, PageText, default(AdvDataRow), BaseDetail.GetList());
        PageText.Replace("[ObjectUrl]", RunOption.Object.GetObjectUrl(RunOption, false));
        PageText.Replace("[EnterData]", R.ToString());
        return PageText;
    }

    #endregion

    public override JsonList Options()
    {
        // Option hints shown for the form: ColCount and Ultra_Submit.
        JsonList LattributeId = new JsonArray();
        LattributeId.Add("ColCount", "Column Count in Draw Website and PWA");
        LattributeId.Add("Ultra_Submit", "Ultra_Submit:=;");
        return LattributeId;
    }

    #region Dispose

    /// <summary>
    /// Sets the disposed flag once and always calls the base Dispose with true.
    /// </summary>
    protected override void Dispose(bool Disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

    #endregion
}
