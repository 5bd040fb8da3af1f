/*
 * Renders a page component as an HTML audio element with one source, whose URL is the item's
 * resolved value. Draw chooses an output path from the item's loading mode and otherwise falls
 * back to DrawWeb. DrawWeb builds the tag, compiles the class and style shortcodes against the
 * current row and details, and returns the drawn markup. DrawList adds list positions on top: it
 * emits nothing for first and empty slots and checks visibility before drawing any other slot.
 */
using System;
using System.Data;

internal class HtmlAudio:ComponentElement
{
  public HtmlAudio()
  {
    _Id = (int)ComponentType.Audio;
    _Name = ComponentType.Audio.ToString();     //组件名称
    _Category = ComponentCategory.Page; //本组件分类
    _Icon = "/themes/base/images/elements/Audio.png"; //本组件显示图标
    _Attributes=new ComponentAttribute[]{ComponentAttribute.Class,ComponentAttribute.Style,
                  ComponentAttribute.Readonly,ComponentAttribute.Disable};     //本组件拥有属性
    _ReadOnlyAttribute="disabled";  //只读属性兼容: 代表BroadcastUpdate的$Readony成员
  }
 //**** 工具中调用的本组件同名控制方法 ****
  public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
  {
    // ItemLoading is consulted only when IsLoading reports a deferred load for this draw; every
    // other case, including an unrecognised ItemLoading value, ends in DrawWeb.
    if (Item.IsLoading(DrawOption))
    {
        switch(Item.ItemLoading)
        {
            case DrawLoading.After:
                return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);   //调用父类方法输出异步组件
            case DrawLoading.Continuous:
                return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);      //连续模式输出本组件
            case DrawLoading.Manual:
                return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);  //输出伪代码
            default:
                return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail); //非连续模式输出
        }
    }
    return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);  //其他情况（非异步加载下AJAX及Child、Sync加载）
  }
  public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
  {
    // The tag is created before the try so the finally disposes it on every exit, including an
    // exception thrown by shortcode compilation or drawing.
    HtmlTag Tag = new HtmlTag(Item.Id.ToString(),"audio","");
    try
    {
        Tag.Class.Append("sp-audio");
        if(!Item.Class.IsNullOrEmpty())
            Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
        if(!Item.Style.IsNullOrEmpty())
            Tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
        Tag.AddAttribute("autobuffer","autobuffer");
        Tag.AddAttribute("controls","");
        // The source child reuses the item's id, and its src is the resolved value with
        // surrounding whitespace trimmed, so an empty value yields an empty src.
        HtmlTag Tag1 = Tag.AddSingle(Item.Id.ToString(),"source","");
        Tag1.AddAttribute("src",Code.Trim(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail)));
        if(Item.HasUltra())
            using(HtmlUltra tUltra = new HtmlUltra(RunOption,Item,string.Empty))
                Tag.Ultra = tUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
        return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }
    finally
    {
        if(Tag is IDisposable)
            Tag.Dispose();
    }
  }
  public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
  {
    switch(DrawOption.Position)
    {
        case DrawPosition.Head:
        case DrawPosition.Last:
            return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        case DrawPosition.First:
        case DrawPosition.Empty:
            return new ActionResult(ResultType.Success); //逻辑成功，但输出空值
    }
    // Head and Last go to the base class, and First and Empty return success with no output; other
    // positions reach here, where an item with no visibility expression is always drawn and a
    // hidden one yields Code.Empty().
    if(string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    return new ActionResult(Code.Empty());
  }
  public override JsonList Options()
  {
    return new JsonArray();
  }
  protected override void Dispose(bool disposing)
  {
    if(!disposed)
    {
      disposed=true;
    }
    base.Dispose(true);
  }
}
