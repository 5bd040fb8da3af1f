/// <summary>
/// Stores and reads one defaults row per group and business in the UserDefaults table. Save copies
/// the AdvGroupDefault fields into a DetailList, putting GroupId in the UserId column and "0" in
/// Deleted. It then asks CheckSetting whether a non-deleted row exists for that pair. If one does,
/// Save adds that row's UserDefaultId and updates it; otherwise it inserts. CheckSetting treats a
/// non-empty scalar result as found. Get by group and business chains CheckSetting into Get by id.
/// That overload returns null for an id that does not parse as long or matches no row.
/// </summary>
public static class UserDefaultControl
{
    public static SqlResult Save(AdvUser User, RunOption RunOption, int GroupId, int BusinessId, AdvGroupDefault Default)
    {
        using (DetailList _Detail = new DetailList())
        {
            _Detail.Add("UserId", GroupId, FieldType.Integer);
            _Detail.Add("BusinessId", BusinessId, FieldType.Integer);

            _Detail.Add("DefaultStart", Default.DefaultStart, FieldType.nvarchar);
            _Detail.Add("DefaultLogin", Default.DefaultLogin, FieldType.nvarchar);

            _Detail.Add("DefaultProgram", Default.DefaultProgram, FieldType.Integer);
            _Detail.Add("DefaultAppProgram", Default.DefaultAppProgram, FieldType.Integer);

            _Detail.Add("DefaultProgramPage", Default.DefaultProgramPage, FieldType.nvarchar);
            _Detail.Add("DefaultAppProgramPage", Default.DefaultAppProgramPage, FieldType.nvarchar);

            _Detail.Add("DefaultBusiness", Default.DefaultBusiness, FieldType.Integer);
            _Detail.Add("DefaultAppBusiness", Default.DefaultAppBusiness, FieldType.Integer);

            _Detail.Add("DefaultBusinessPage", Default.DefaultBusinessPage, FieldType.nvarchar);
            _Detail.Add("DefaultAppBusinessPage", Default.DefaultAppBusinessPage, FieldType.nvarchar);

            _Detail.Add("DefaultKeyActive", Default.DefaultKeyActive, FieldType.Boolean);
            _Detail.Add("DefaultKeyTime", Default.DefaultKeyTime, FieldType.Integer);
            

            _Detail.Add("DefaultService", Default.DefaultService, FieldType.nvarchar);
            _Detail.Add("DefaultBegin", Default.DefaultBegin, FieldType.nvarchar);
            _Detail.Add("DefaultSecurity", Default.DefaultSecurity, FieldType.nvarchar);
            _Detail.Add("DefaultNotification", Default.DefaultNotification, FieldType.nvarchar);
            _Detail.Add("Deleted", "0", FieldType.Boolean);

            using (SqlOption _SqlOption = new SqlOption())
            {
                string _UserDefaultId;
                if (CheckSetting(User, RunOption, GroupId, BusinessId, out _UserDefaultId))
                {
                    _Detail.Add("UserDefaultId", _UserDefaultId, FieldType.AutoInc);
                    return User.Business(RunOption).Query().ProUpdate(User, RunOption, _SqlOption, "UserDefaults", _Detail, "UserDefaultId");
                }
                else
                {
                    return User.Business(RunOption).Query().ProInsert(User, RunOption, _SqlOption, "UserDefaults", _Detail, "UserDefaultId");
                }
            }
        }
    }

    public static bool CheckSetting(AdvUser User, RunOption RunOption, int GroupId, int BusinessId, out string UserDefaultId)
    {
        using (AdvSql _Text = new AdvSql("UserDefaults"))
        using (SqlOption _SqlOption = new SqlOption())
        {
            _Text.Output = "UserDefaultId";
            _Text.Append("BusinessId", BusinessId, FieldType.Integer, "=");
            _Text.Append("UserId", GroupId, FieldType.Integer, "=");
            _Text.Append("Deleted", false, FieldType.Boolean);

            UserDefaultId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, _Text.SqlOption, _Text.Create(), "UserDefaultId").Result.ToString();
            return !string.IsNullOrEmpty(UserDefaultId);
        }
    }

    public static AdvGroupDefault Get(AdvUser User, RunOption RunOption, int GroupId, int BusinessId)
    {
        if (CheckSetting(User, RunOption, GroupId, BusinessId, out var UserDefaultId))
        {
            return Get(User, RunOption, UserDefaultId);
        }
        return null;
    }

    public static AdvGroupDefault Get(AdvUser User, RunOption RunOption, string UserDefaultId)
    {
        if (!long.TryParse(UserDefaultId, out var _Id)) return null;

        using (SqlOption _SqlOption = new SqlOption())
        using (AdvData _Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, _SqlOption,
                string.Format("Select * from {0} where ({1}=0)and({2}={3})", "UserDefaults", "Deleted", "UserDefaultId", _Id)))
        {
            if (_Data.Read())
            {
                return new AdvGroupDefault(new DetailList(_Data.RowToDetail()));
            }
            return null;
        }
    }
}
