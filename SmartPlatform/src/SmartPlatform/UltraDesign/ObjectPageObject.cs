/*
 * Renders an object by compiling its item list with ElementCompiler.Compiles. When the object has
 * a query, a dataset is created first and kept on RunOption.Data during compilation, so items can
 * read from it. Without a query, the same items compile with no dataset. The page is then shown,
 * and passed through ObjectHandler.SetCache when the action item requests caching. Setting only
 * resolves the "/setting/" action type.
 */
using System;
using System.Data.SqlTypes;

namespace SmartPlatform.UltraDesign
{
    internal static class ObjectPageObject
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            string Temp1;
            // A non-null result from LoadAndAction is returned unchanged.
            ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out Temp1);
            if (Result != null)
                return Result;


            //Page Header
            using (ActionResult Out = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
            {
                if (!string.IsNullOrEmpty(RunOption.Object.ObjectQuery))
                {
                    // The items compile inside this block, while RunOption.Data still refers to
                    // the live dataset; the dataset is disposed on leaving the block.
                    using (AdvDataset Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, "", RunOption.Object.MaxDataCount, null, BaseDetail.GetList()))
                    {
                        Out.Append(ElementCompiler.Compiles(User, RunOption, RunOption.Object.Items, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                }
                else
                {
                    Out.Append(ElementCompiler.Compiles(User, RunOption, RunOption.Object.Items, RunOption.DrawOption, BaseDetail.GetList()));
                }

                // Caching applies only when an action item exists with ActionCache other than
                // None.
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
