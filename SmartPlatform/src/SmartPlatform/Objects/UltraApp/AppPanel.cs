/*
 * Builds a preview panel for the web app. A page division holds a Logout button that points at the
 * web-app logout path and a section bound to the Items rows from BaseDetail, and the two are
 * compiled together into markup.
 */
namespace SmartPlatform.Objects.UltraApp
{

    internal class AppPanel
    {

        #region PreviewPanel

        /// <summary>PreviewPanel</summary>
        public static ActionResult PreviewPanel(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvObjectItem objPageItems = new AdvObjectItem("Page", ComponentType.Division))
            {
                objPageItems.Items = new AdvObjectItems();
                //Logout Button
                AdvObjectItem objLogout = objPageItems.Items.Add("Logout", ComponentType.Button, HtmlButtonType.Ultra);
                objLogout.Action = new ActionResult(Application.DefaultWebAppUrl + "/logout/");
                objLogout.Title = new AdvObjectPart(User.Title(Titles.Logout));
                // The Logout button's Ultra_Type attribute is set to the text of Ultra_Type.Self.
                objLogout.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Self.ToString());
                //Section
                AdvObjectItem objSection = objPageItems.Items.Add("Section", ComponentType.Section);
                // BaseDetail must hold an Items entry with a non-null detail list, because its
                // Count is read here without a check.
                objSection.Data = new AdvData(User, RunOption, BaseDetail["Items"].Detail, BaseDetail["Items"].Detail.Count);

                return ElementCompiler.Compile(User, RunOption, objPageItems, RunOption.DrawOption, null, BaseDetail);
            }
        } //PreviewPanel

        #endregion

    } //Panel
}
