/*
 * Holds one group: its ids, code, name, title, active flag, image, child groups and a defaults
 * record, all tied to the Business passed in as Parent. A group can be built empty, from a
 * DetailList row, from explicit ids and names, or as a copy of another group under a possibly
 * different Parent. Initial then queries through Parent to fill Default from UserDefaults. ToJson
 * writes the group, with its children and defaults, as one JSON object, and Dispose drops the
 * children and defaults.
 */
using System;
using System.Web;

  /// <summary>
  /// 
  /// </summary>
  public class AdvGroup : AdvBase
    {
        #region Readonly
        /// <summary>
        /// 
        /// </summary>
        public readonly Business Parent;
        /// <summary>
        /// 
        /// </summary>
        public readonly Int64 GroupId;
        /// <summary>
        /// 
        /// </summary>
        public readonly int ParentId;
   
        /// <summary>
        /// 
        /// </summary>
        public string GroupCode { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public readonly string GroupName = "";
        /// <summary>
        /// 
        /// </summary>
        public readonly string GroupTitle = "";
        /// <summary>
        /// 
        /// </summary>
        public bool GroupActive { get; set; } = true;
        /// <summary>
        /// 
        /// </summary>
        public string GroupImage { get; set; }= "";
        /// <summary>
        /// 
        /// </summary>
        public AdvGroups Groups{ get; set; }
        /// <summary>
        /// 
        /// </summary>
        public AdvGroupDefault Default { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public bool IsNeedUserBusiness { get; internal set; }
        #endregion
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Parent"></param>
        public AdvGroup(Business Parent) 
        {
            // Only Parent is set; the ids stay 0, the names stay "", GroupActive stays true and
            // Default stays null.
            this.Parent = Parent;
        }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="Parent"></param>
        /// <param name="Base"></param>
        public AdvGroup(Business Parent, DetailList Base)
        {
            // Each key is applied only when it is present and not empty, so a missing or blank
            // value keeps the initial value (ids 0, names "", GroupActive true). GroupActive goes
            // through Code.CheckBoolean, and GroupImage is lower-cased, so "Logo.PNG" is kept as
            // "logo.png". Readonly fields can be assigned because this is a constructor.
            this.Parent = Parent;
            //
            if(!Base.IsNullOrEmpty("GroupId"))
            if(Int64.TryParse(Base["GroupId"].ToString(), out Int64 GroupId))
            {
                    // A GroupId that does not parse as Int64, such as "12a", leaves it at 0.
                    this.GroupId = GroupId; // Set Object 
                }
            //
            if (!Base.IsNullOrEmpty("ParentId")) 
                if(int.TryParse(Base["ParentId"].ToString(), out int ParentId))
                {
                    // ParentId parses as a 32-bit int, so text outside that range leaves it at 0.
                    this.ParentId = ParentId; // Set Object 
                }
            //
            if (!Base.IsNullOrEmpty("GroupName"))
                GroupName = Base["GroupName"].ToString();
            //
            if (!Base.IsNullOrEmpty("GroupTitle")) 
                    GroupTitle = Base["GroupTitle"].ToString(); // Set Object 
            //
            if (!Base.IsNullOrEmpty("GroupCode")) 
                    GroupCode = Base["GroupCode"].ToString(); // Set Object 
            //
            if (!Base.IsNullOrEmpty("GroupActive"))
                    GroupActive = Code.CheckBoolean(Base["GroupActive"].ToString());
            //
            if (!Base.IsNullOrEmpty("GroupImage"))
                GroupImage = Base["GroupImage"].ToString().ToLower();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Parent"></param>
        /// <param name="Base"></param>
        public AdvGroup(Business Parent, AdvGroup Base)
        {
            // The copy takes the Parent passed in, not Base.Parent, so a group can be copied under
            // another Business.
            this.Parent = Parent;
            GroupCode = Base.GroupCode;
            GroupId = Base.GroupId;
            ParentId = Base.ParentId;
            GroupName = Base.GroupName;
            GroupTitle = Base.GroupTitle;
            GroupActive = Base.GroupActive;
            GroupImage = Base.GroupImage;
            // Children are copied only when there are some, so a Base with an empty Groups list
            // gives a copy whose Groups is null.
            if (Base.Groups != null)
                if (Base.Groups.Count > 0)
                    Groups = new AdvGroups(Parent, Base.Groups);
            // Default is copied into a new AdvGroupDefault, so later changes to one record's
            // fields do not reach the other.
            if (Base.Default != null)
                Default = new AdvGroupDefault(Base.Default);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Parent"></param>
        /// <param name="GroupId"></param>
        /// <param name="ParentId"></param>
        /// <param name="GroupName"></param>
        /// <param name="GroupTitle"></param>
        public AdvGroup(Business Parent, Int64 GroupId, int ParentId, string GroupName, string GroupTitle)
        {
            // No child groups or defaults are set; Default stays null until Initial finds a row.
            this.Parent = Parent;
            this.GroupId = GroupId;
            this.ParentId = ParentId;
            this.GroupName = GroupName;
            this.GroupTitle = GroupTitle;
        }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <returns></returns>
    public bool Initial(AdvUser User, RunOption RunOption)
        {
            // The query matches UserDefaults.UserId to GroupId, an Int64 written into the SQL as
            // digits, and only the first non-deleted row is used. The AdvGroupDefault row
            // constructor then copies that UserId into its own GroupId. With no row, Default keeps
            // whatever it held before. The method returns true whether or not a row is found, and
            // false only after an exception has been logged.
            try
            {
                //
                using (SqlOption sqlOption = new SqlOption())
                {
                    //
                    // Default
                    using (AdvData data = Parent.Query().ExecSQL(User, RunOption, sqlOption, $"Select top 1 * From UserDefaults where (UserId={GroupId})and(Deleted=0)"))
                        if (data.Read())
                            Default = new AdvGroupDefault(new DetailList(data.RowToDetail())); // Set Object
                    //
                    return true;
                }
            }
            catch (Exception e)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "", e.Message);
                return false;
            }
        }
        #region ToJson
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            using (DetailList details = new DetailList())
            {
                //
                details.Add("GroupId", GroupId, FieldType.Integer);
                // Ids are written as integers, GroupActive as a boolean and the texts as nvarchar.
                // Groups follows only when it has entries and Default only when it is set, each as
                // the text its own ToJson returns.
                details.Add("GroupCode", GroupCode, FieldType.nvarchar);
                details.Add("ParentId", ParentId, FieldType.Integer);
                details.Add("GroupName", GroupName, FieldType.nvarchar);
                details.Add("GroupTitle", GroupTitle, FieldType.nvarchar);
                details.Add("GroupActive", GroupActive, FieldType.Boolean);
                details.Add("GroupImage", GroupImage, FieldType.nvarchar);
                //
                if (Groups != null)
                    if (Groups.Count > 0)
                        details.Add("Groups", Groups.ToJson());
                //
                if (Default != null)
                    details.Add("Default", Default.ToJson());
                //
                return DetailCompiler.SaveToJson(details, DetailType.Object, '"');
            }
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Tracks this class's own disposal, so a repeated Dispose skips the clearing below.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // The child list is cleared and its reference dropped, while Default is only
                    // set to null.
                    if(Groups != null)
                    {
                        Groups.Clear();
                        Groups = null;
                    }
                    if (Default != null)
                    {
                        Default = null;
                    }
                }
                disposed = true;
            }
            // The base Dispose runs on every call, including repeated ones.
            base.Dispose(disposing);
        }

        #endregion
    }
