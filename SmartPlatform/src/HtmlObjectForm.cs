/*
 * Renders an object's form element, or runs one of its events. A non-empty item value
 * short-circuits everything and is returned as compiled short codes. Otherwise a non-empty event
 * name is dispatched: insert, edit and delete fall through to drawing on success, while cancel,
 * save and catch return at once. Drawing resolves each child's value from the row and detail, then
 * builds a form descriptor with a submit button, an optional cancel button and a message division,
 * and compiles it. Event simply calls Draw.
 */
using System;

public class HtmlObjectForm : OrganismElement
{
    public HtmlObjectForm()
    {
        _Id = (int)OrganismType.ObjectForm;
        _Name = OrganismType.ObjectForm.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Custom.png";
        // These four action names are declared here; Draw's switch also handles insert, an empty
        // name and catch.
        _Actions = new string[] { "edit", "delete", "save", "cancel" };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // A filled item value replaces the whole form: its short codes are compiled against the
        // row and detail, and no event runs.
        if (Item.Value != null && !Item.Value.IsNullOrEmpty())
        {
            return ShortCodes.Compile(User, RunOption, Item.Value, DataRow, BaseDetail);
        }

        string ObjectQuery = String.Empty;

        // With no bound object the query stays empty; the edit, delete and save events then
        // return an error result.
        if (RunOption.Object != null)
        {
            ObjectQuery = RunOption.Object.ObjectQuery;
        }

        if (!string.IsNullOrEmpty(DrawOption.Event))
        {
            string ErrorMessage;
            // Edit, delete and save read RunOption.Object.Options below, so without a bound object
            // they stop here with the object-not-found message. Insert and cancel still run.
            if (RunOption.Object == null && (DrawOption.Event.Equals("edit", StringComparison.OrdinalIgnoreCase) || DrawOption.Event.Equals("delete", StringComparison.OrdinalIgnoreCase) || DrawOption.Event.Equals("save", StringComparison.OrdinalIgnoreCase)))
            {
                return new ActionResult(User.Message(Messages.ObjectNotFound));
            }
            // Event names are matched in lower case. Insert, edit and delete break on success, so
            // the form is still drawn, with BaseDetail possibly replaced through ref. An event
            // name that is not listed also falls through to drawing.
            switch (DrawOption.Event.ToLower())
            {
                case "insert":
                case "":
                    if (!ObjectDetailCompiler.InsertForm(User, RunOption, Item, ObjectQuery, ref BaseDetail, out ErrorMessage))
                    {
                        return new ActionResult(ErrorMessage);
                    }
                    break;
                case "edit":
                    if (!ObjectDetailCompiler.EditForm(User, RunOption, Item, RunOption.Object.Options, ObjectQuery, ref BaseDetail, out ErrorMessage))
                    {
                        return new ActionResult(ErrorMessage);
                    }
                    break;
                case "delete":
                    if (!ObjectDetailCompiler.DeleteForm(User, RunOption, Item, RunOption.Object.Options, ObjectQuery, ref BaseDetail, out ErrorMessage))
                    {
                        return new ActionResult(ErrorMessage);
                    }
                    break;
                case "cancel":
                    // Cancel runs the item's own OnCancel event when one is configured, and
                    // otherwise returns the localized cancel title.
                    if (Item.CheckEvent(ObjectEvent.OnCancel))
                    {
                        return RunEvent(User, RunOption, Item.GetEvents(), ObjectEvent.OnCancel, BaseDetail);
                    }
                    else
                    {
                        return new ActionResult(User.Title(Titles.Cancel));
                    }
                case "save":
                    // Save passes an empty query rather than ObjectQuery, and its result is
                    // rewrapped as a string.
                    ActionResult actionResult = ObjectDetailCompiler.SaveForm(User, RunOption, Item, RunOption.Object.Options, "", BaseDetail);
                    return new ActionResult(actionResult.ToString());
                case "catch":
                    return new ActionResult(ResultType.OK);
            }
        }

        if (Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            foreach (ObjectItem iitem in Item.GetItems())
            {
                // Each child's value comes from SelectVariable by field name, with the current
                // value and the trimmed default as inputs. A result containing both '[' and ']' is
                // compiled as short codes; text without brackets is kept as is.
                string FieldName = iitem.GetFieldName(User, RunOption, DataRow, BaseDetail);
                iitem.Value = new ActionResult(RunOption.SelectVariable(FieldName, DataRow, BaseDetail, iitem.Value.ToString(), Code.Trim(iitem.ItemDefault)));
                if (iitem.Value.Contains('[') && iitem.Value.Contains(']'))
                {
                    iitem.Value = ShortCodes.Compile(User, RunOption, iitem.Value, DataRow, BaseDetail);
                }
                // In edit mode a detail entry for the field overrides the resolved value. Content
                // elements are compiled again so that short codes in that value expand.
                if (!string.IsNullOrEmpty(DrawOption.Event) && DrawOption.Event.Equals("edit", StringComparison.OrdinalIgnoreCase))
                {
                    if (BaseDetail[FieldName] != null)
                    {
                        iitem.Value = new ActionResult(BaseDetail[FieldName].ToString());
                    }
                    if (iitem.ElementId == (int)OrganismType.Content)
                    {
                        iitem.Value = ShortCodes.Compile(User, RunOption, iitem.Value, DataRow, BaseDetail);
                    }
                }
            }
        }
        using AdvObjectItem xitem = new(Item.ItemName, ComponentType.Form);
        // With no item action the form posts to /object/ plus the item name, e.g. item Orders
        // gives /object/Orders, which CreateUrl then makes absolute.
        string act = Item.Action?.ToString();

        if (Item.Action == null || Item.Action.IsNullOrEmpty())
        {
            act = "/object/" + Item.ItemName;
        }

        xitem.Action = User.CreateUrl(RunOption, act);
        xitem.Items = new AdvObjectItems(Item.GetItems());

        if (!Item.Class.IsNullOrEmpty())
        {
            xitem.Class.Append(Item.Class.ToString());
        }
        if (Item.CheckAttribute(ItemAttribute.ClassContainer))
        {
            xitem.AddAttribute(ItemAttribute.ClassContainer, Item.GetAttribute(ItemAttribute.ClassContainer));
        }


        // The button group spans 12 columns and always holds Submit. Cancel is added only when the
        // run option, not the item, has an OnCancel event.
        AdvObjectItem xButtons = xitem.Items.Add("Content", ComponentType.Buttons);
        xButtons.AddAttribute(ItemAttribute.ColCount, "12");
        xButtons.Items = new();

        AdvObjectItem xSubmit = xButtons.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
        xSubmit.Title = new(User.Title(Titles.Submit));
        xSubmit.Action = new("/save/");
        xSubmit.Class.Append(PlatformClass.sp_btn);
        xSubmit.Class.Append("sp-btn-save");
        xSubmit.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        // Both buttons target the "div" + ItemName + "Message" division added below, so their
        // responses appear inside the form.
        xSubmit.AddAttribute(ItemAttribute.Ultra_Target, "div" + Item.ItemName + "Message");

        if (RunOption.CheckEvent(ObjectEvent.OnCancel))
        {
            // Cancel
            AdvObjectItem xCancel = xButtons.Items.Add("Cancel", ComponentType.Button, HtmlButtonType.Ultra);
            xCancel.Title = new(User.Title(Titles.Cancel));
            // Cancel's URL is the form action with /cancel/ appended, which reaches the cancel
            // case in Draw.
            xCancel.Action = User.CreateUrl(RunOption, act, "/cancel/");
            xCancel.Class.Append(PlatformClass.sp_btn);
            xCancel.Class.Append("sp-btn-cancel");
            xCancel.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra);
            xCancel.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            xCancel.AddAttribute(ItemAttribute.Ultra_Target, "div" + Item.ItemName + "Message");
        }
        xitem.Items.Add("div" + Item.ItemName + "Message", ComponentType.Division).AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

        if (RunOption.CheckAttribute(ObjectAttribute.ColCount))
        {
            xitem.AddAttribute(ItemAttribute.ColCount, RunOption.GetAttribute(ObjectAttribute.ColCount));
        }

        return ElementCompiler.Compile(User, RunOption, xitem, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult Event(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override JsonList Options()
    {
        return null;
    }

    /// <summary>
    /// Sets the disposed flag once and always calls the base with true, whatever disposing is.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
