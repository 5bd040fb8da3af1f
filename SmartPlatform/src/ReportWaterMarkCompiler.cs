    /// <summary>
    /// Renders each watermark's value against the given data row and BaseDetail and joins the
    /// results in enumeration order, so an empty collection yields an empty result.
    /// </summary>
    public static class ReportWaterMarkCompiler
    {
        public static ActionResult Compile(AdvUser User, RunOption RunOption, ReportWaterMarks WaterMarks, AdvDataRow DataRow, JsonList BaseDetail)
        {
            ActionResult Result = new ActionResult();
            foreach (ReportWaterMark WaterMark in WaterMarks)
                Result.Append(WaterMark.Value.ToString(User, RunOption, RunOption.DrawOption, DataRow, BaseDetail));
            return Result;
        }
    }



public class ReportWaterMark : BaseWaterMark
{
    public ReportWaterMark()
    {
    }

    public ReportWaterMark(BaseWaterMark WaterMark)
    {
        // Name is copied and Value is wrapped in a new AdvObjectPart, while a null source leaves
        // both at their defaults.
        if (WaterMark != null)
        {
            Name = WaterMark.Name;
            Value = new AdvObjectPart(WaterMark.Value);
        }
    }
}
