/*
 * Renders an object whose body is the ObjectValue template. When the object has a query, a dataset
 * is created first and stored on RunOption.Data, and its global data feeds the template. Without a
 * query, the template compiles with no data. The page is wrapped by UltraPage.Show and, when the
 * current action item asks for caching, passed through ObjectHandler.SetCache. Setting only
 * resolves the action type under the "/setting/" url and returns 200.
 */
using System;

namespace SmartPlatform.UltraDesign
{
    internal static class ObjectPageHtml
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            string StaticModelI;
            // A non-null result from LoadAndAction is returned as is, and nothing is rendered.
            ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out StaticModelI);
            if (Result != null)
                return Result;

            //Page Header
            using (ActionResult Out = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
            {
                if (!string.IsNullOrEmpty(RunOption.Object.ObjectQuery))
                {
                    // The dataset is assigned both to the local and to RunOption.Data. CompileData
                    // reads RunOption.Data.Global(), so it must run inside this using block while
                    // the dataset is still alive.
                    using (AdvDataset Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, "", RunOption.Object.MaxDataCount, null, BaseDetail.GetList()))
                    {
                        Out.Append(UltraObjectHandler.CompileData(User, RunOption, BaseDetail.GetList(), RunOption.Data.Global(), RunOption.Object.ObjectValue));
                    }
                }
                else
                {
                    // With no query, the template compiles against a null data source.
                    Out.Append(UltraObjectHandler.CompileData(User, RunOption, BaseDetail.GetList(), null, RunOption.Object.ObjectValue));
                }

                // Caching applies only when an action item exists and its ActionCache is not None.
                // Otherwise the shown page is returned directly.
                if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.None)
                {
                    return ObjectHandler.SetCache(User, RunOption, UltraPage.Show(User, RunOption, Object, Out, BaseDetail), BaseDetail.GetList());
                }
                else
                {
                    return UltraPage.Show(User, RunOption, Object, Out, BaseDetail);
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
