/*
 * Loads and saves rows of the platform BusinessIcons table, either one icon by its id or all icons
 * of one business. Load and Loads return open AdvData results that the caller disposes, while
 * LoadById reads the row into a BusinessIcon and disposes its reader. Save chooses between insert
 * and update from the icon's id and always marks the row as not deleted.
 */
using System;

namespace SmartPlatform
{
    public static class BusinessIconHandler
    {
        public static AdvData Load(AdvUser User, RunOption RunOption, int BusinessIconId)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from BusinessIcons where (BusinessIconId=" +
                BusinessIconId.ToString() + ")and(Deleted=0)");
        }
        /// <summary>
        /// A string that does not parse as an int returns null before any query. A missing or
        /// deleted row also gives null.
        /// </summary>
        public static BusinessIcon LoadById(AdvUser User, RunOption RunOption, string BusinessIconId)
        {
            if (!int.TryParse(BusinessIconId, out int iconId))
                return null;
            using var SqlOption = new SqlOption(SqlSource.Platform);
            using var data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from BusinessIcons where (BusinessIconId=" +
                iconId.ToString() + ")and(Deleted=0)");
            if (data.Read())
                return new BusinessIcon(data.RowToDetail());
            else
                return null;
        }
        /// <summary>
        /// Only converts the icon to Json tagged DataType.Data, with no database access. The out
        /// message is always Success.
        /// </summary>
        public static Json SaveToJson(AdvUser user, RunOption runOption, BusinessIcon BusinessIcon, out ActionMessage message)
        {
            var re = BusinessIcon.ToJson();
            re.Type = DataType.Data;
            message = new ActionMessage(ResultType.Success, Messages.Success);
            return re;
        }
        /// <summary>
        /// If ReadyQuery fails, a Failed AdvData with id -1 is returned instead of a result. An
        /// existing business with no undeleted icons gives an empty result.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int BusinessId)
        {
            AdvData execSQL;
            if (Application.ReadyQuery(User, RunOption))
            {
                using var SqlOption = new SqlOption(SqlSource.Platform);
                execSQL =
                    Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from BusinessIcons where (BusinessId=" +
                    BusinessId.ToString() + ")and(deleted=0)");
            }
            else
                return new AdvData(ResultType.Failed, -1, "Cannot open Database");
            return execSQL;
        }
        public static SqlResult Save(AdvUser User, RunOption RunOption, BusinessIcon Icon, int BusinessId)
        {
            using var Parameter = new JsonArray();
            Parameter.Add("BusinessId", BusinessId, FieldType.Int);
            Parameter.Add("IconSource", Icon.IconSource, FieldType.Nvarchar);
            Parameter.Add("IconSize", Icon.IconSize, FieldType.Nvarchar);
            Parameter.Add("IconType", Icon.IconType, FieldType.Nvarchar);
            Parameter.Add("Deleted", "false", FieldType.Bit);
            using var SqlOption = new SqlOption(SqlSource.Platform);
            // An icon id above 0 updates that row. Zero or a negative id inserts a new row, and
            // ProInsert is asked to return the new BusinessIconId.
            if (Icon.BusinessIconId > 0)
            {
                Parameter.Add("BusinessIconId", Icon.BusinessIconId, FieldType.Id);
                return Application.Query.ProUpdate(User, RunOption, SqlOption, "BusinessIcons", Parameter, "BusinessIconId");
            }
            else
                return Application.Query.ProInsert(User, RunOption, SqlOption, "BusinessIcons", Parameter, "BusinessIconId");
        }
    }
}
