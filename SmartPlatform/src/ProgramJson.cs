/*
 * Wraps the JSON text of a new, empty DetailList, written as an object, in an ActionResult.
 */
using System;

internal static class ProgramJson
{
    public static ActionResult SaveJson(AdvUser User,RunOption RunOption, Program SelectProgram)
    {
        using (DetailList Detail = new DetailList())
        {
            return new ActionResult(DetailCompiler.SaveToJson(Detail, DetailType.Object, '"'));
        }
    }
}
