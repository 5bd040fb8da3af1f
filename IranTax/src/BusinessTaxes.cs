/// <summary>
/// Caches BusinessTax records by business id, loading each from the database on first use. Add
/// resolves the user's business and returns the cached record, or runs a stored procedure and
/// caches a record built from its first row; the indexer and Contains only read the cache.
/// </summary>
public class BusinessTaxes
{
    public BusinessTax this[int BusinessId]
    {
        get
        {
            if (Items.ContainsKey(BusinessId))
                return Items[BusinessId];
            else
                return null;
        }
    }
    public BusinessTax Add(AdvUser User, RunOption RunOption)
    {
        Business Business = User.Business(RunOption);
        if (!Items.ContainsKey(Business.BusinessId ))
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.SqlServer))
            {
                using (JsonObject JS = new JsonObject())
                {
                    // The business id goes to the procedure only when this flag is set; otherwise
                    // the argument object stays empty.
                    if (FileName.SelectBusiness)
                        JS.Add("BusinessId", User.Business(RunOption).BusinessId , FieldType.Number);

                    using (AdvData DT = User.Program(RunOption).Query(User, RunOption).ExecPro(User, RunOption, SqlOption, FileName.DefaultSchema + "Sp_SelectBusiness", JS))
                    {
                        // اضافه کردن اطلاعات بخش سامانه مودیان در سمت سرور
                        if (DT.Read())
                        {
                            BusinessTax T = new BusinessTax(User.Business(RunOption).BusinessId );
                            // Code and key are copied only when non-null; otherwise BusinessCode
                            // stays empty and PrivateKey null.
                            if (DT[FileName.DefaultCode] != null)
                                T.BusinessCode = DT[FileName.DefaultCode].ToString();
                            if (DT[FileName.DefaultKey] != null)
                                T.PrivateKey = DT[FileName.DefaultKey].ToString();

                            Items.Add(User.Business(RunOption).BusinessId,T);
                            return T;
                        }
                        else
                            return null;
                    }
                }
            }
        }
        else
        {
            return Items[User.Business(RunOption).BusinessId];
        }
    }
    public bool Contains(int BusinessId)
    {
        return Items.ContainsKey(BusinessId);
    }
    private System.Collections.Generic.Dictionary<int, BusinessTax> Items = new System.Collections.Generic.Dictionary<int, BusinessTax>();
}
