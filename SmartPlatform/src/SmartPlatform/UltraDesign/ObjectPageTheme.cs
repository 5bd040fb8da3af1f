/*
 * Renders an object page from an HTML template chosen by the object's structure. Draw returns
 * early on a LoadAndAction result. Otherwise it builds a page header, then either compiles the
 * matching template into it or adds a template-not-found message, and shows the page.
 */
using System;

namespace SmartPlatform.UltraDesign
{
    internal static class ObjectPageTheme
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            string StaticModelI;
            ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out StaticModelI);
            if (Result != null)
                return Result;
            //Page Header
            using (ActionResult Out = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
            {
                // For an ObjectStructure of "List", this is DefaultPlatformUrl followed by
                // "Pages/Object/DataShow/List.htm".
                string Url = Application.DefaultPlatformUrl + "Pages/Object/DataShow/" + RunOption.Object.ObjectStructure + ".htm";
                // A missing template does not fail the request, because the page is still shown
                // with the error message in its body.
                if (Application.Files.Exists(User, RunOption, Url))
                {
                    // The template text is wrapped in an ActionResult and compiled against
                    // ObjectQuery and the base parameters before it is appended.
                    Out.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(), RunOption.Object.ObjectQuery, new ActionResult(Application.Files.ReadText(User, RunOption, Url))));
                }
                else
                {
                    Out.Append(new ActionResult(User.Message(Messages.ErrorFindTemplete)));
                }

                return UltraPage.Show(User, RunOption, Object, Out, BaseDetail);
            }
        }

        public static ActionResult Setting(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            // The setting URL is the object URL with "/setting/" appended, and a 200 result is
            // returned whatever GetActionType does.
            Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/setting/"));
            return new ActionResult(ResultType.Result200);
        }
    }
}
