/*
 * Lists the file records of one business in a grid. Draw sends the bare or "show" address to
 * ShowModel, and any other action gets a plain OK result. ShowModel loads the rows through
 * BusinessFileHandler.Loads and compiles a three-column grid: a running row number, the business
 * and the language.
 */
using System;

namespace SmartPortal.SYSTEM
{
    public static class ManageBusinessFile
    {
        private static string BaseUrl = "/admin/business/file/";

        internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            var Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (Action)
            {
                // The business's detail page links to the bare address.
                case "":
                case "show":
                    return ShowModel(User, RunOption, BaseDetail, BusinessId);

                default:
                    return new ActionResult(ResultType.OK);
            }
            
        }

        internal static ActionResult ShowModel(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
        {
            using (var UltraView = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                UltraView.Items = new AdvObjectItems();

                // The grid is bound to the loaded rows. The BusinessId and LanguageId columns
                // below take their names from fields of those rows.
                UltraView.Data = BusinessFileHandler.Loads(User, RunOption, BusinessId);

                var Row = UltraView.Items.Add("Row", ComponentType.GridColumn);
                Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                // This is a template expression evaluated per row rather than a data field, giving
                // each row its position number.
                Row.Value = new ActionResult("[inc(_index)]");
                Row.Class.Append("sp-center");
                Row.ItemWidth = 35;

                Row = UltraView.Items.Add("BusinessId", ComponentType.GridColumn);
                Row.Title = new AdvObjectPart(User.Title(Titles.Business));

                Row = UltraView.Items.Add("LanguageId", ComponentType.GridColumn);
                Row.Title = new AdvObjectPart(User.Title(Titles.Language));

                return ElementCompiler.Compile(User, RunOption, UltraView, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

    }
}
