/*
 * Holds one defaults record: start and login values, key settings, program and business ids and
 * pages in plain and App forms, and four further text settings. It can be built empty, for a given
 * GroupId, from a DetailList row (AdvGroup.Initial passes a UserDefaults row this way), or as a
 * copy of another record. ToJson writes every field into one JSON object. Program and business ids
 * start at Code.UserProgram and Code.UserBusiness, so a row without them keeps those values.
 * DefaultService, DefaultBegin, DefaultSecurity and DefaultNotification start as null, while the
 * other text fields start as "".
 */
using System;

  /// <summary>
  /// 
  /// </summary>
  public class AdvGroupDefault : AdvBase
    {
        #region Readonly
        /// <summary>
        /// 
        /// </summary>
        public int UserDefaultId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public int GroupId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string DefaultStart { get; set; } = "";
        /// <summary>
        /// 
        /// </summary>
        public string DefaultLogin { get; set; } = "";
        /// <summary>
        /// 
        /// </summary>
        public bool DefaultKeyActive { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public int DefaultKeyTime { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public int DefaultProgram { get; set; } = Code.UserProgram;
        /// <summary>
        /// 
        /// </summary>
        public int DefaultAppProgram { get; set; } = Code.UserProgram;
        /// <summary>
        /// 
        /// </summary>
        public string DefaultProgramPage { get; set; } = "";
        /// <summary>
        /// 
        /// </summary>
        public string DefaultAppProgramPage { get; set; } = "";
        /// <summary>
        /// 
        /// </summary>
        public int DefaultBusiness { get; set; } = Code.UserBusiness;
        /// <summary>
        /// 
        /// </summary>
        public int DefaultAppBusiness { get; set; } = Code.UserBusiness;
        /// <summary>
        /// 
        /// </summary>
        public string DefaultBusinessPage { get; set; } = "";
        /// <summary>
        /// 
        /// </summary>
        public string DefaultAppBusinessPage { get; set; } = "";
        /// <summary>
        /// 
        /// </summary>
        public string DefaultService { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string DefaultBegin { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string DefaultSecurity { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string DefaultNotification { get; set; }
        #endregion
        /// <summary>
        /// 
        /// </summary>
        public AdvGroupDefault()
        {
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="GroupId"></param>
        public AdvGroupDefault(int GroupId)
        {
            // Only GroupId is set; every other member keeps its initializer.
            this.GroupId = GroupId;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="BaseDetail"></param>
        public AdvGroupDefault(DetailList BaseDetail)
        {
            // A null BaseDetail leaves every initializer in place. Most numeric keys are read only
            // when the value is not null and parses as int, so "abc" keeps the earlier value;
            // DefaultKeyTime is checked with IsNull instead. UserId is read after GroupId and
            // overwrites it: a row with GroupId 5 and UserId 9 ends with GroupId 9, which is how a
            // UserDefaults row keyed by UserId fills this field. Text keys are checked with
            // IsNull, and DefaultKeyActive goes through Code.CheckBoolean.
            if (BaseDetail != null)
            {
                //
                if (BaseDetail["UserDefaultId"] != null)
                    if (int.TryParse(BaseDetail["UserDefaultId"].ToString(), out int UserDefaultId))
                        this.UserDefaultId = UserDefaultId;
                //
                if (BaseDetail["GroupId"] != null)
                    if (int.TryParse(BaseDetail["GroupId"].ToString(), out int GroupId))
                        this.GroupId = GroupId;
                //
                if (BaseDetail["UserId"] != null)
                    if (int.TryParse(BaseDetail["UserId"].ToString(), out int UsertId))
                        this.GroupId = UsertId;
                //
                if (!BaseDetail.IsNull("DefaultStart"))
                    DefaultStart = BaseDetail["DefaultStart"].ToString();
                //
                if (!BaseDetail.IsNull("DefaultLogin"))
                    DefaultLogin = BaseDetail["DefaultLogin"].ToString();
                //
                if (BaseDetail["DefaultProgram"] != null)
                    if (int.TryParse(BaseDetail["DefaultProgram"].ToString(), out int DefaultProgram))
                        this.DefaultProgram = DefaultProgram;
                //
                if (BaseDetail["DefaultAppProgram"] != null)
                    if (int.TryParse(BaseDetail["DefaultAppProgram"].ToString(), out int DefaultAppProgram))
                        this.DefaultAppProgram = DefaultAppProgram;
                //
                if (!BaseDetail.IsNull("DefaultProgramPage"))
                    DefaultProgramPage = BaseDetail["DefaultProgramPage"].ToString();
                //
                if (!BaseDetail.IsNull("DefaultAppProgramPage"))
                    DefaultAppProgramPage = BaseDetail["DefaultAppProgramPage"].ToString();
                //
                if (BaseDetail["DefaultBusiness"] != null)
                    if (int.TryParse(BaseDetail["DefaultBusiness"].ToString(), out int DefaultBusiness))
                        this.DefaultBusiness = DefaultBusiness;
                //
                if (BaseDetail["DefaultAppBusiness"] != null)
                    if (int.TryParse(BaseDetail["DefaultAppBusiness"].ToString(), out int DefaultAppBusiness))
                        this.DefaultAppBusiness = DefaultAppBusiness;
                //
                if (!BaseDetail.IsNull("DefaultBusinessPage"))
                    DefaultBusinessPage = BaseDetail["DefaultBusinessPage"].ToString();
                //
                if (!BaseDetail.IsNull("DefaultAppBusinessPage"))
                    DefaultAppBusinessPage = BaseDetail["DefaultAppBusinessPage"].ToString();
                //
                if (!BaseDetail.IsNull("DefaultKeyActive"))
                    DefaultKeyActive = Code.CheckBoolean(BaseDetail["DefaultKeyActive"].ToString());
                //
                if (!BaseDetail.IsNull("DefaultKeyTime"))
                    if (int.TryParse(BaseDetail["DefaultKeyTime"].ToString(), out int DefaultKeyTime))
                        this.DefaultKeyTime = DefaultKeyTime;
                //
                if (!BaseDetail.IsNull("DefaultService"))
                    DefaultService = BaseDetail["DefaultService"].ToString();
                //
                if (!BaseDetail.IsNull("DefaultBegin"))
                    DefaultBegin = BaseDetail["DefaultBegin"].ToString();
                //
                if (!BaseDetail.IsNull("DefaultSecurity"))
                    DefaultSecurity = BaseDetail["DefaultSecurity"].ToString();
                //
                if (!BaseDetail.IsNull("DefaultNotification"))
                    DefaultNotification = BaseDetail["DefaultNotification"].ToString();
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Base"></param>
        public AdvGroupDefault(AdvGroupDefault Base)
        {
            // Base must not be null. Each field is copied one by one, and the string fields share
            // their references, which is harmless because .NET strings cannot change.
            UserDefaultId = Base.UserDefaultId;
            GroupId = Base.GroupId;
            DefaultStart = Base.DefaultStart;
            DefaultLogin = Base.DefaultLogin;
            DefaultKeyActive = Base.DefaultKeyActive;
            DefaultKeyTime = Base.DefaultKeyTime;
            DefaultProgram = Base.DefaultProgram;
            DefaultAppProgram = Base.DefaultAppProgram;
            DefaultProgramPage = Base.DefaultProgramPage;
            DefaultAppProgramPage = Base.DefaultAppProgramPage;
            DefaultBusiness = Base.DefaultBusiness;
            DefaultAppBusiness = Base.DefaultAppBusiness;
            DefaultBusinessPage = Base.DefaultBusinessPage;
            DefaultAppBusinessPage = Base.DefaultAppBusinessPage;
            // The four texts that start as null are copied as they are, so a null in Base stays
            // null here.
            DefaultService = Base.DefaultService;
            DefaultBegin = Base.DefaultBegin;
            DefaultSecurity = Base.DefaultSecurity;
            DefaultNotification = Base.DefaultNotification;
        }

    #region ToJson
    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public string ToJson()
        {
            // The fields are gathered in a DetailList that is disposed once the JSON text has been
            // built.
            using (DetailList details = new DetailList())
            {
                //
                details.Add("UserDefaultId", UserDefaultId, FieldType.Integer);
                // UserDefaultId is written as 0 when the record was not built from a row that
                // holds it.
                details.Add("GroupId", GroupId, FieldType.Integer);
                details.Add("DefaultStart", DefaultStart);
                details.Add("DefaultLogin", DefaultLogin);
                // Ids and numbers are tagged FieldType.Integer, while the text fields and
                // DefaultKeyActive are added without a FieldType.
                details.Add("DefaultKeyActive", DefaultKeyActive);
                details.Add("DefaultKeyTime", DefaultKeyTime, FieldType.Integer);
                // A value written here may be the Code.UserProgram or Code.UserBusiness starting
                // value when the source row lacked it, so the output cannot tell a stored value
                // from a default.
                details.Add("DefaultProgram", DefaultProgram, FieldType.Integer);
                details.Add("DefaultAppProgram", DefaultAppProgram, FieldType.Integer);
                details.Add("DefaultProgramPage", DefaultProgramPage);
                details.Add("DefaultAppProgramPage", DefaultAppProgramPage);
                details.Add("DefaultBusiness", DefaultBusiness, FieldType.Integer);
                details.Add("DefaultAppBusiness", DefaultAppBusiness, FieldType.Integer);
                details.Add("DefaultBusinessPage", DefaultBusinessPage);
                details.Add("DefaultAppBusinessPage", DefaultAppBusinessPage);
                // These four may be null when their keys were absent from the source row or were
                // never set.
                details.Add("DefaultService", DefaultService);
                details.Add("DefaultBegin", DefaultBegin);
                details.Add("DefaultSecurity", DefaultSecurity);
                details.Add("DefaultNotification", DefaultNotification);
                //
                return DetailCompiler.SaveToJson(details, DetailType.Object, '"');
            }
        }
        #endregion
    }
