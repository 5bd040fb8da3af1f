/*
 * Renders a boolean form component in one of several forms: a standard or switch checkbox with an
 * optional label, a three-state control backed by a hidden input, or a checked/unchecked icon.
 * DrawWeb parses the Type attribute into HtmlCheckBoxType, dispatches to CheckBox, Triple or
 * CheckIcon, and passes the markup to DrawAppend. DrawForm wraps Draw's output in a titled row
 * with an optional note and a required message. DrawList and DrawReport choose between the
 * editable control and the icon. Condition turns the same value into a filter fragment and a
 * readable title for searches.
 */
using System;
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    [Serializable()]
    public class HtmlCheckBox : ComponentElement
    {

        /// <summary>
        /// Describes the component: five HtmlCheckBoxType names as its types, its attribute list
        /// including Required, and "disabled" as the read-only attribute name.
        /// </summary>
        public HtmlCheckBox()
        {
            // الگو ایجاد اطلاعات آبجکت جدید
            _Id = 3;
            _Name = ComponentType.CheckBox.ToString();
            _Category = ComponentCategory.Form;
            _Icon = "/themes/base/images/elements/CheckBox.png";
            _Types = new string[] { HtmlCheckBoxType.Normal.ToString(), HtmlCheckBoxType.NoTitle.ToString(), HtmlCheckBoxType.Switch.ToString(), HtmlCheckBoxType.Triple.ToString(), HtmlCheckBoxType.Icon.ToString() };
            _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex, ComponentAttribute.Readonly, ComponentAttribute.Disable,ComponentAttribute.Required };
            _ReadOnlyAttribute = "disabled";
        }

        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {

            // Ajax-loaded items get DrawNone's result instead of DrawWeb's markup.
            if (Item.ItemLoading == DrawLoading.Ajax)
            {
                return DrawNone(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            else
            {
                return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }

        public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {

            //تعیین نوع کنترل
            HtmlCheckBoxType CheckBoxType = HtmlCheckBoxType.Normal;
            if (Item.CheckAttribute(ItemAttribute.Type))
            {
                CheckBoxType = Code.ToEnum<HtmlCheckBoxType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlCheckBoxType.Normal);
            }

            ActionResult RAdvance = new ActionResult() { };
            // Triple and Icon have their own builders. Normal, NoTitle and Switch all go to
            // CheckBox, which receives the type so it can choose its class and decide whether to
            // add the label.
            switch (CheckBoxType)
            {
                case HtmlCheckBoxType.Triple:
                    RAdvance.Append(Triple(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                    break;
                case HtmlCheckBoxType.Icon:
                    RAdvance.Append(CheckIcon(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                    break;
                default:
                    RAdvance.Append(CheckBox(User, RunOption, Item, CheckBoxType, DrawOption, DataRow, BaseDetail));
                    break;
            }

            return DrawAppend(User, RunOption, RAdvance.ToString(), Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// Builds a flex div holding the checkbox input and, unless the type is NoTitle, a label
        /// linked to it. When EmptyOption is set and the value is blank, a script follows that
        /// marks the box indeterminate.
        /// </summary>
        private ActionResult CheckBox(AdvUser User, RunOption RunOption, ObjectItem Item, HtmlCheckBoxType CheckBoxType, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {

            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);

            using (HtmlTag div = new HtmlTag(Item.Id.ToString(), "div"))
            {

                div.Class.Append("sp-d-flex");

                HtmlTagSingle checkbox = div.AddSingle(Item.Id.ToString(), "input", "checkbox");
                checkbox.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                // A Group attribute becomes the input's name attribute, so checkboxes in the same
                // group share one name.
                if (Item.CheckAttribute(ItemAttribute.Group))
                {
                    checkbox.AddAttribute("name", Item.GetAttribute(ItemAttribute.Group));
                }

                checkbox.AddAttribute("data-name", Name);


                if (CheckBoxType == HtmlCheckBoxType.Switch)
                {
                    checkbox.Class.Append("sp-f-switch");
                }
                else
                {
                    checkbox.Class.Append("sp-f-check");
                }

                if (!Item.Class.IsNullOrEmpty())
                {
                    checkbox.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                }

                checkbox.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);

                // A non-empty Value decides on its own: "false" leaves the box unchecked even when
                // ItemDefault would check it. Only an empty Value falls back to ItemDefault, which
                // is compiled first when it holds a shortcode.
                if (!string.IsNullOrEmpty(Value))
                {
                    if (Code.CheckBoolean(Value))
                    {
                        checkbox.AddAttribute("checked", "true");
                    }
                }
                else if (!string.IsNullOrEmpty(Item.ItemDefault))
                {
                    string Default = Item.ItemDefault;
                    if (Code.CheckShortCode(Default))
                    {
                        Default = ShortCodes.Compile(User, RunOption, Default, DataRow, BaseDetail);
                    }
                    if (Code.CheckBoolean(Default))
                    {
                        checkbox.AddAttribute("checked", "true");
                    }
                }

                // ObjectGroup is the item's Ultra text, or empty when the item has no Ultra. It is
                // passed to ActionEditor along with the role returned by UltraRole.
                string ObjectGroup = string.Empty;
                if (Item.Ultra != null)
                {
                    ObjectGroup = Item.Ultra.ToString();
                }

                checkbox.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, string.Empty, true), ObjectGroup, DataRow, BaseDetail);

                checkbox.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);

                if (CheckBoxType != HtmlCheckBoxType.NoTitle && Item.Title != null && !Item.Title.IsNullOrEmpty())
                {
                    HtmlTag checkbox_Title = div.Add(Item.Id.ToString(), "label");
                    checkbox_Title.Class.Append("sp-f-append");
                    // The label's for attribute points at the input's id, so clicking the title
                    // toggles the box.
                    checkbox_Title.AddAttribute("for", checkbox.Id);
                    checkbox_Title.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                }

                System.Text.StringBuilder CheckBoxProp = new System.Text.StringBuilder(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));

                // The script is appended after the drawn div, so the element it addresses comes
                // before it in the output. indeterminate is a DOM property with no HTML attribute,
                // which is why a script has to set it.
                if (Item.CheckAttribute(ItemAttribute.EmptyOption) && string.IsNullOrWhiteSpace(Value))
                {
                    CheckBoxProp.Append(JavaScript.ShowScript("_(\"" + checkbox.Id + "\").indeterminate=true;"));
                }

                return new ActionResult(CheckBoxProp.ToString());

            }

        }

        /// <summary>
        /// Renders three clickable divs for the values 1, empty and 0, in that order, plus a hidden
        /// input whose id is the item's name and whose value is the current value. Each div sets
        /// ultra-target to that same name and ultra-base to the current value, so all three refer
        /// to the hidden input.
        /// </summary>
        private ActionResult Triple(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {

            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);


            HtmlTag triple = new HtmlTag(Item.Id.ToString(), "div");

            triple.Class.Append("sp-f-triple");

            HtmlTag E_true = triple.Add(Item.Id.ToString(), "div");
            E_true.Class.Append("sp-f-item sp-f-true");
            E_true.AddAttribute("ultra-role", "active");
            E_true.AddAttribute("ultra-target", Name);
            E_true.AddAttribute("ultra-value", "1");
            E_true.AddAttribute("ultra-base", Value);
            E_true.AddAttribute("title", "Allow");

            HtmlTag E_null = triple.Add(Item.Id.ToString(), "div");
            E_null.Class.Append("sp-f-item sp-f-null");
            E_null.AddAttribute("ultra-role", "active");
            E_null.AddAttribute("ultra-target", Name);
            E_null.AddAttribute("ultra-value", "");
            E_null.AddAttribute("ultra-base", Value);
            E_null.AddAttribute("title", "N/A");

            HtmlTag E_false = triple.Add(Item.Id.ToString(), "div");
            E_false.Class.Append("sp-f-item sp-f-false");
            E_false.AddAttribute("ultra-role", "active");
            E_false.AddAttribute("ultra-target", Name);
            E_false.AddAttribute("ultra-value", "0");
            E_false.AddAttribute("ultra-base", Value);
            E_false.AddAttribute("title", "N/Deny");

            HtmlTagSingle checkbox = triple.AddSingle(Item.Id.ToString(), "input", "hidden");
            checkbox.Id = Name;

            checkbox.AddAttribute("data-name", Name);
            checkbox.AddAttribute("value", Value);



            return new ActionResult(triple.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));

        }

        /// <summary>
        /// Shows Checked.png when CheckBoolean accepts the value and unChecked.png otherwise, so an
        /// empty value shows as unchecked. The raw value is kept in data-value.
        /// </summary>
        private ActionResult CheckIcon(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {

            using (HtmlTagImg icon = new HtmlTagImg(Item.Id.ToString()))
            {

                icon.Class.Append("sp-icon-small");
                string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
                if (Code.CheckBoolean(Value))
                {
                    icon.Source = User.GetIcon(RunOption, "/images/Checked.png");
                }
                else
                {
                    icon.Source = User.GetIcon(RunOption, "/images/unChecked.png");
                }
                icon.AddAttribute("data-name", Item.GetName(User, RunOption, DataRow, BaseDetail));
                icon.AddAttribute("data-value", Value);

                // The icon is wrapped in an sp-link anchor only when the item has Ultra settings
                // or a non-empty Action. Otherwise the bare image is returned.
                if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
                {
                    using (HtmlTagA action = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                    {
                        action.Class.Append("sp-link");
                        if (Item.CheckAttribute(ItemAttribute.ClassLink))
                        {
                            action.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink,DataRow, BaseDetail));
                        }

                        action.InnerHtml.Append(icon.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));

                        return new ActionResult(action.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }

                }

                return new ActionResult(icon.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));

            }



        }

        /// <summary>
        /// Builds one form row containing a title div that receives only its classes here, then an
        /// editor div with id "div" plus the item's name holding Draw's output. An optional note
        /// follows, and for required items a message.
        /// </summary>
        public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {

            using (HtmlTag container = new HtmlTag(Item.Id.ToString(), "div"))
            {
                container.Class.Append("sp-f-row");
                container.Class.Append("sp-d-checkbox");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    container.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }

                container.AddAttribute("data-container", Item.GetName(User, RunOption, DataRow, BaseDetail));

                HtmlTag label = container.Add(Item.Id.ToString(), "div");
                label.Class.Append("sp-f-title");
                label.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassTitle), DataRow, BaseDetail));

                HtmlTag content = container.Add(Item.Id.ToString(), "div");
                content.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                content.Class.Append("sp-f-editor");
                content.InnerHtml.Append(Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail));

                if (Item.Note != null && !Item.Note.IsNullOrEmpty())
                {
                    HtmlTag note = container.Add(Item.Id.ToString(), "div");
                    note.Class.Append("sp-f-note");
                    note.Class.Append(Item.GetAttribute(ItemAttribute.ClassNote));

                    string TextNote = Item.Note.ToString(User, RunOption, DrawOption, DataRow, BaseDetail);
                    // The note is inserted as HTML only when it has as many '<' as '>' characters;
                    // otherwise it is HTML-encoded. For example, "<b>x</b>" (two of each) stays
                    // markup, while "a < b" (one '<', no '>') is encoded.
                    if ((Code.CountOccurrences(TextNote, '<') == Code.CountOccurrences(TextNote, '>')))
                    {
                        note.InnerHtml.Append(TextNote);
                    }
                    else
                    {
                        note.InnerHtml.Append(System.Web.HttpUtility.HtmlEncode(TextNote));
                    }
                    
                }

                //پیام اجباری
                if (Item.ItemIsRequired)
                {
                    // A null Title yields an empty string here, so the message then starts with a
                    // space. A Hint entry named IsRequired replaces the whole message.
                    string PM = Item.Title?.ToString() + " " + User.Message(Messages.IsRequired);
                    if (Item.Hint != null && Item.Hint["IsRequired"] != null)
                    {
                        PM = Item.Hint["IsRequired"].ToString();
                    }

                    HtmlTag footer_Message = container.Add(Item.Id.ToString(), "div");
                    footer_Message.Class.Append("sp-f-message");
                    footer_Message.Class.Append(Item.GetAttribute(ItemAttribute.ClassMessage));
                    footer_Message.InnerHtml.Append(PM);

                }

                return new ActionResult(container.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));

            }

        }

        /// <summary>
        /// Editor positions and GridProperty use the base rendering, and GridCell gets an empty
        /// result. Elsewhere a visible item shows the editable control when ItemMode is Editable
        /// and the read-only icon otherwise.
        /// </summary>
        public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            switch (DrawOption.Position)
            {
                case DrawPosition.ListEditor:
                case DrawPosition.GridEditor:
                case DrawPosition.GridProperty:
                    return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawPosition.GridCell:
                    return new ActionResult() { };
                default:
                    if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        if (Item.ItemMode == InputMode.Editable)
                        {
                            return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                        }
                        else
                        {
                            return CheckIcon(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                        }
                    }
                    // Hidden items yield Code.Empty().
                    return new ActionResult(Code.Empty());
            }
        }

        /// <summary>
        /// Reports follow the same position rules as lists.
        /// </summary>
        public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            return DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }


        /// <summary>
        /// Maps the value to a WHERE fragment on the item's field. CheckBoolean is tested first, so
        /// any value it accepts gives "=1". After that, "false" or "0" in any case gives "=0", and
        /// "null" gives "is null". For field IsActive and value "FALSE", the fragment is
        /// "(IsActive=0)". Any other value, including empty, leaves the fragment empty and the
        /// title Null.
        /// </summary>
        public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
            string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);

            string Where = "";
            Titles Title = Titles.Null;


            if (Code.CheckBoolean(Value))
            {
                Where = "(" + FieldName + "=1)";
                Title = Titles.True;
            }
            else if (string.Equals(Value, "false", StringComparison.OrdinalIgnoreCase) || string.Equals(Value, "0", StringComparison.OrdinalIgnoreCase))
            {
                Where = "(" + FieldName + "=0)";
                Title = Titles.False;
            }
            else if (string.Equals(Value, "null", StringComparison.OrdinalIgnoreCase))
            {
                Where = "(" + FieldName + " is null)";
                Title = Titles.Null;
            }

            string LableValue = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);

            // The label joins the item's title, the text ConditionTitle gives for "=", and the
            // user's title for True, False or Null. The second argument is the item's name, "="
            // and the raw value.
            return new AdvObjectCondition(Item, Where, Name + "=" + Value, LableValue + " " + Code.ConditionTitle(User, "=") + " " + User.Title(Title), Value);

        }

        public override JsonList Options()
        {
            // EmptyOption here enables the indeterminate script in CheckBox, and Group feeds the
            // input's name attribute.
            JsonList Option = ObjectHandler.BaseOptions();
            Option.Add("EmptyOption", "EmptyOption:=;", "Show three Step checkbox");
            Option.Add("EmptyTitle", "EmptyTitle:=;");
            Option.Add("EmptyValue", "EmptyValue:=;");
            Option.Add("Group", "Group:=;");
            Option.Add("location", "location:=search");
            return Option;
        }

        #region IDisposable Support

        /// <summary>
        /// disposed is set only on the first call. base.Dispose runs on every call and is always
        /// passed true, whatever disposing is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);

        }
        #endregion



    }
}
