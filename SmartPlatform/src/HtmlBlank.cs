/*
 * Registers a Blank element in the Page category with the Input model, and it produces no output.
 * Draw, DrawForm and DrawList return null, and Condition returns null, so the element adds no
 * filter. Options also returns null, where the other elements here return an empty array.
 */
using System.Data;

public class HtmlBlank : ComponentElement
{
    public HtmlBlank()
    {
        _Id = (int)ComponentType.Blank;
        _Name = ComponentType.Blank.ToString();
        _Category = ComponentCategory.Page;
        _Model = ComponentModel.Input;
        _Icon = "/themes/base/images/elements/Blank.png";
    }
    #region Public Override
    /// <summary>
    /// Returns null instead of an ActionResult, so there is no markup for this element.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return null;
    }
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return null;
    }
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return null;
    }
    #endregion
    #region Condition
    public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return null;
    }
    #endregion
    #region Option
    public override JsonList Options()
    {
        return null;
    }
    #endregion
    #region Dispose...
    /// <summary>
    /// Flags itself disposed once, then calls base.Dispose with true on every call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }// end Dispose()
    #endregion
}
