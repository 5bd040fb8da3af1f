/*
 * Produces a JSON response for an object page. After the same early-return check through
 * LoadAndAction, Draw creates the object's dataset under a Program SQL source and stores it on
 * RunOption.Data. It then compiles either the object's item list with an ObjectJson draw option
 * or, when there are no items, the object's ObjectValue text. Finally it turns themes off and sets
 * the JSON content type.
 */
using System;

namespace SmartPlatform.UltraDesign
{
    internal static class ObjectPageJson
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            string file;
            ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out file);
            if (Result != null)
                return Result;


            ActionResult Output = new ActionResult(ResultType.Result200);
            // The SqlOption scope covers both dataset creation and compilation, so both run with
            // the Program source.
            using (new SqlOption(SqlSource.Program))
            {
                // Assigning the dataset to RunOption.Data makes it reachable from the compile
                // calls below, which receive RunOption.
                using (AdvDataset Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, "", RunOption.Object.MaxDataCount, null, BaseDetail.GetList()))
                {
                    // A null or empty item list falls through to compiling ObjectValue as text.
                    if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                    {
                        using (DrawOption DrawOption = new DrawOption(DrawType.ObjectJson))
                        {
                            Output.Append(ElementCompiler.Compiles(User, RunOption, RunOption.Object.Items, DrawOption, BaseDetail.GetList()));
                        }
                    }
                    else
                    {
                        Output.Append(UltraCompiler.Compile(User, RunOption, RunOption.Object.ObjectValue.ToString(), null, BaseDetail.GetList()));
                    }

                    // Themes are switched off and the content type is set so the output goes out
                    // as bare JSON.
                    RunOption.ThemesType = ThemesType.NoneThemes;
                    RunOption.Page.ContentType = "application/json";
                    return Output;
                }
            }
        }

        public static ActionResult Setting(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/setting/"));
            return new ActionResult(ResultType.Result200);
        }
    }
}
