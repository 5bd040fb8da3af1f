/*
 * Renders a web-app form preview. When BaseDetail carries an Items list, it replaces
 * RunOption.Object with a new object that holds one form item named by PageName and posting to
 * PageResult. It fills that form with items converted by ToObjectItem and has HtmlForm render it.
 * Ultra then compiles the markup against the Items data; when there are no items, an empty success
 * result is compiled instead.
 */
namespace SmartPlatform.Objects.UltraApp
{
    internal class AppForm : UltraApp
    {

        #region PreviewEnter

        public ActionResult PreviewEnter(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {

            ActionResult objReturn = new ActionResult(ResultType.Success);
            if (BaseDetail["Items"].Detail != null)
            {

                // This overwrites the caller's RunOption.Object, so the built form is still
                // visible to the caller after this method returns.
                RunOption.Object = new AdvObject();
                RunOption.Object.Items = new AdvObjectItems();
                RunOption.Object.ObjectUrl = BaseDetail["PageResult"].ToString();

                using (AdvObjectItem objFormItems = new AdvObjectItem(BaseDetail["PageName"].ToString(), ComponentType.Form))
                {
                    objFormItems.ItemName = BaseDetail["PageName"].ToString();
                    objFormItems.Action = new ActionResult(BaseDetail["PageResult"].ToString());
                    RunOption.Object.Items.Add(objFormItems);
                }

                RunOption.Object.Items[0].Items = new AdvObjectItems();
                foreach (DetailItem Item in BaseDetail["Items"].Detail)
                {
                    RunOption.Object.Items[0].Items.Add(ToObjectItem(User, RunOption, Item.Detail));
                }

                //Render Container
                using (DetailList objBaseDetail1 = new DetailList())
                {
                    using (var objHtmlForm = new HtmlForm())
                    {
                        //Create Form
                        objReturn = objHtmlForm.CreateWebAppForm(User, RunOption, BaseDetail, null, objBaseDetail1);
                    }
                }
            }

            using (var objUltra = new Ultra(objReturn.ToString()))
            {
                // The row count passed with the data is zero when Items has no detail list.
                return objUltra.Compile(User, RunOption, new AdvData(User, RunOption, BaseDetail["Items"].Detail, BaseDetail["Items"].Detail != null ? BaseDetail["Items"].Detail.Count : 0), null, BaseDetail);
            }
        }

        #endregion
    }

}
