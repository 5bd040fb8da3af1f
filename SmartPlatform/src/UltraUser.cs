/*
 * Holds one row of the Users table as plain fields. The id constructor first fills locale settings
 * from Application defaults, then copies columns from the first non-deleted row that matches the
 * id. The parameterless constructor only fills the locale defaults. SaveUser writes a subset of
 * the fields back, inserting when UserId is still -1 and updating otherwise, and on success adds a
 * ClientLog entry.
 */
using System;
using System.Linq;

/// <summary>
/// 
/// </summary>
public class UltraUser : AdvBase
{
    /// <summary>
    /// 
    /// </summary>
    public long UserId = -1;
    /// <summary>
    /// 
    /// </summary>
    public int ParentId = -1;
    /// <summary>
    /// 
    /// </summary>
    public string UserName = "";
    /// <summary>
    /// 
    /// </summary>
    public string UserModel="";
    /// <summary>
    /// 
    /// </summary>
    public string FirstName = "";
    /// <summary>
    /// 
    /// </summary>
    public string LastName = "";
    /// <summary>
    /// 
    /// </summary>
    public Zone? Zone { get; set; }
    /// <summary>
    /// 
    /// </summary>
    public Country? Country { get; set; }
    /// <summary>
    /// 
    /// </summary>
    public Currency? Currency { get; set; }
    /// <summary>
    /// 
    /// </summary>
    public CalendarType? CalendarType { get; set; }
    /// <summary>
    /// 
    /// </summary>
    public Language? Language { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public bool Active = true;
    /// <summary>
    /// 
    /// </summary>
    public bool Confirm = false;
    /// <summary>
    /// 
    /// </summary>
    public bool ConfirmMobile = false;
    /// <summary>
    /// 
    /// </summary>
    public bool ConfirmEmail = false;
    /// <summary>
    /// 
    /// </summary>
    public string UserEmail = "";
    /// <summary>
    /// 
    /// </summary>
    public string UserMobile = "";
    /// <summary>
    /// 
    /// </summary>
    public string UserImg = "";
    /// <summary>
    /// 
    /// </summary>
    public string UserNote = "";
    /// <summary>
    /// 
    /// </summary>
    public string LoginMax = "";
    /// <summary>
    /// 
    /// </summary>
    public string SecurityCode = "";
    /// <summary>
    /// 
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="UserId"></param>
    public UltraUser(AdvUser User, RunOption RunOption, string UserId)
    {
        //
        Zone = Application.Zone;
        // Locale values always come from Application and are never read from the row, so a loaded
        // user keeps the application defaults.
        Country = Application.Country;
        Currency = Application.Currency;
        CalendarType = Application.CalendarType;
        Language = Application.Language;
        //
        long.TryParse(UserId, out long userIdValue);
        using (SqlOption sqlOption = new SqlOption())
        {
            // At most one row is read, and soft-deleted users are excluded.
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, $"Select top 1 * from Users where (UserId={userIdValue})and(Deleted=0)"))
                if (Data.Read())
                {
                    // UserId changes only when a row is found; otherwise it stays -1, and a later
                    // SaveUser will insert.
                    long.TryParse(Data["UserId"].ToString(), out this.UserId);
                    int.TryParse(Data["ParentId"].ToString(), out ParentId);
                    UserName = Data["UserName"].ToString();
                    UserModel = Data["UserModel"].ToString();
                    FirstName = Data["FirstName"].ToString();
                    LastName = Data["LastName"].ToString();
                    // The four flag columns are read as text and turned into booleans by
                    // Code.CheckBoolean.
                    Active = Code.CheckBoolean(Data["UserActive"].ToString());
                    Confirm = Code.CheckBoolean(Data["UserConfirm"].ToString());
                    ConfirmMobile = Code.CheckBoolean(Data["UserConfirmMobile"].ToString());
                    ConfirmEmail = Code.CheckBoolean(Data["UserConfirmEmail"].ToString());
                    UserEmail = Data["UserEmail"].ToString();
                    UserMobile = Data["UserMobile"].ToString();
                    UserImg = Data["UserImg"].ToString();
                    UserNote = Data["UserNote"].ToString();
                    LoginMax = Data["LoginMax"].ToString();
                    SecurityCode = Data["SecurityCode"].ToString();
                }
        }
    }
    /// <summary>
    /// 
    /// </summary>
    public UltraUser()
    {
        //
        Zone = Application.Zone;
        Country = Application.Country;
        Currency = Application.Currency;
        CalendarType = Application.CalendarType;
        Language = Application.Language;
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public SqlResult SaveUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        using DetailList details = new DetailList();
        // Only parent, name, model, first and last name, active and Deleted are written; email,
        // mobile, image, note, LoginMax and SecurityCode are never saved here.
        details.Add("ParentId", ParentId);
        details.Add("UserName", UserName);
        // UserModel is always saved as 1, whatever value was loaded.
        details.Add("UserModel", "1", FieldType.Integer);
        details.Add("FirstName", FirstName.ToString());
        details.Add("LastName", LastName);
        details.Add("UserActive", Active);
        // Status
        details.Add("Deleted", false);
        //
        // Save
        SqlResult SqlResult;
        //
        // New
        if (UserId == -1)
        {
            // AutoInc marks UserId as the generated key, so the database assigns the new id.
            details.Add("UserId", UserId, FieldType.AutoInc);
            using (SqlOption sqlOption = new SqlOption())
            {
                SqlResult = User.Business(RunOption).Query().ProInsert(User, RunOption, sqlOption, "Users", details, "UserId");
                if (SqlResult.ResultType == ResultType.Success)
                {
                    using DetailList Detail = new DetailList();
                    Detail.Add("UserId", UserId, FieldType.Decimal);
                    // The log type code is 1 after an insert and 14 after an update.
                    Detail.Add("LogTypeId", 1.ToString());
                    //
                    ClientLog ClientLog = new ClientLog();
                    ClientLog.SaveUserLog(User, RunOption, Detail);
                    //
                }
            }
        }
        // Update
        else
        {
            // On update, UserId is the key that ProUpdate matches on.
            details.Add("UserId", UserId, FieldType.Decimal);
            using (SqlOption sqlOption = new SqlOption())
            {
                SqlResult = User.Business(RunOption).Query().ProUpdate(User, RunOption, sqlOption, "Users", details, "UserId");
                if (SqlResult.ResultType == ResultType.Success)
                {
                    using DetailList Detail = new DetailList();
                    Detail.Add("UserId", UserId, FieldType.Decimal);
                    Detail.Add("LogTypeId", 14.ToString());
                    //
                    ClientLog ClientLog = new ClientLog();
                    ClientLog.SaveUserLog(User, RunOption, Detail);
                    //
                }
            }
        }
        // On both paths the caller gets the raw SqlResult; the ClientLog entry is written only
        // when it reports Success.
        return SqlResult;
    }

    private bool disposed;
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        // The disposing argument is passed on to the base class unchanged.
        base.Dispose(disposing);
    }
}
