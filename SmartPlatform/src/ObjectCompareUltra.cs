/// <summary>
/// Both constructors set Message from a new success ActionResult and read neither argument, so the
/// outcome never depends on the inputs.
/// </summary>
public class ObjectCompareUltra : AdvCompare
{
    public ObjectCompareUltra(HtmlUltra Base, HtmlUltra Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        base.Message = Result.ToString();
    }
    public ObjectCompareUltra(UltraItems Base, UltraItems Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        base.Message = Result.ToString();
    }
}
