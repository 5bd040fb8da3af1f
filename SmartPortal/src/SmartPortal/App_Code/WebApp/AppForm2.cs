/*
 * Builds a preview of a web-app form from posted parameters. When Items has a list, PreviewEnter
 * replaces RunOption.Object with a new object holding one form item, named PageName with
 * PageResult as its action, and renders it through CreateWebAppForm. That text, or the initial
 * Success result, is then compiled as an Ultra template over data converted from Items.
 */
using SmartPlatform.DataControl;
using System;
using System.Linq;

namespace SmartPortal.App_Code.WebApp
{
    public class AppForm2
    {
        public ActionResult PreviewEnter(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            var Result = new ActionResult(ResultType.Success);
            if (BaseDetail["Items"].Items != null)
            {
                RunOption.Object = new AdvObject();
                RunOption.Object.Items = new AdvObjectItems();
                RunOption.Object.ObjectUrl = BaseDetail["PageResult"].ToString();

                using (var PageObj = new AdvObjectItem(BaseDetail["PageName"].ToString(), ComponentType.Form))
                {
                    PageObj.ItemName = BaseDetail["PageName"].ToString();
                    PageObj.Action = new ActionResult(BaseDetail["PageResult"].ToString());
                    RunOption.Object.Items.Add(PageObj);
                }

                // Index 0 is the form item added just above, because the item list was created new
                // on this object.
                RunOption.Object.Items[0].Items = new AdvObjectItems();

                using (Parameters AppFormFilter = new Parameters())
                {
                    using (HtmlForm HtmlForm = new HtmlForm())
                    {
                        Result = ((HtmlForm)HtmlForm).CreateWebAppForm(User, RunOption, BaseDetail, null, AppFormFilter);
                    }
                }
            }
            using (SmartPlatform.Ultra Ultra = new SmartPlatform.Ultra(Result.ToString(), null))
            {
                // The count falls back to 0 when Items has no list, so the compile still runs with
                // empty data.
                using (AdvData AdvData = JsonCompiler.ToData(User, RunOption, BaseDetail["Items"].Items, BaseDetail["Items"].Items?.Count ?? 0))
                {
                    return Ultra.Compile(User, RunOption, AdvData, null, BaseDetail.GetList());
                }
            }
        }
    }
}
