/*
 * Renders a hidden input and builds a filter condition from its value. Draw builds the input with
 * the item's name as id and data-name and its resolved value as value; DrawList emits it only in
 * the head position of a list; Condition turns a non-empty value into a name=value condition.
 */
using System.Data;

public class HtmlHidden : ComponentElement
{
    public HtmlHidden()
    {
        _Id = (int)ComponentType.Hidden;
        _Name = ComponentType.Hidden.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/Hidden.png";
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.MinLength, ComponentAttribute.Maxlength, ComponentAttribute.MinValue, ComponentAttribute.MaxValue };
    }

    #region Draw

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ItemValue = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        using HtmlTagSingle R = new HtmlTagSingle(Item.Id.ToString(), "input", "hidden");
        R.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
        string Ultra = string.Empty;
        if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty()) { Ultra = Item.Ultra.ToString(); }
        // The Ultra string stays empty when the item has none; UltraRole is called with an empty
        // string, and both go through ActionEditor.
        R.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, ""), Ultra, DataRow, BaseDetail);
        R.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
        R.AddAttribute("data-name", R.Id);
        R.AddAttribute("value", ItemValue); ;
        return new ActionResult(R.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }

    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Outside the head position the list gets an empty success result instead of an input.
        if (DrawOption.Position == DrawPosition.Head) return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        return new ActionResult(ResultType.Success);
    }

    public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ItemValue = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        // An empty value returns null rather than a condition.
        if (!string.IsNullOrEmpty(ItemValue))
        {
            // The text part pairs name and value: an item named Status with value 3 gives
            // Status=3.
            return new AdvObjectCondition(Item, ConditionQuery(User, RunOption, Item, ItemValue, DataRow, BaseDetail), Item.GetName(User, RunOption, DataRow, BaseDetail) + "=" + ItemValue, "", ItemValue);
        }
        else
        {
            return null;
        }
    }

    #endregion

    public override JsonList Options()
    {
        return new JsonArray();
    }

    #region Dispose

    /// <summary>
    /// Sets the disposed flag once and hands off to the base Dispose with true.
    /// </summary>
    protected override void Dispose(bool Disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }

    #endregion
}
