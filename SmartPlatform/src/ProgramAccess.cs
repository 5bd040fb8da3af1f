/*
 * Works out what a user may do on one action item and records the result as permission flags plus
 * an ActionMessage. The constructor taking an ActionItem tries several policy sources in a fixed
 * order and stops at the first that reports Success. The other constructors copy flags from
 * another access or load them from JSON. LoadRules then adds per-object rules from the database;
 * ToDataRow, ToJson and ToString expose the outcome, and Dispose releases the rule set.
 */
using System;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;

public class ProgramAccess : BaseAccess
{
    #region Constructor
    public ProgramAccess()
    {
    }
    /// <summary>
    /// Copies the action item and permission flags, and builds a separate AdvRules from Base.Rules
    /// so the two objects do not share one rule set. Role, policy and permission ids and Message
    /// are not copied.
    /// </summary>
    public ProgramAccess(ProgramAccess Base)
    {
        if (Base != null)
        {
            ActionItem = Base.ActionItem;
            IsRead = Base.IsRead;
            CanInsert = Base.CanInsert;
            CanEdit = Base.CanEdit;
            CanDelete = Base.CanDelete;
            CanView = Base.CanView;
            CanPrint = Base.CanPrint;
            CanExport = Base.CanExport;
            if (Base.Rules != null)
                this.Rules = new AdvRules(Base.Rules);
        }
    }
    /// <summary>
    /// User and RunOption are not used here; fields come from the JSON list through Load.
    /// </summary>
    public ProgramAccess(AdvUser User, RunOption RunOption, JsonList Base)
    {
        if (Base != null)
            Load(Base); ;
    }
    /// <summary>
    /// Lookups run only on the server and only for a logged-in user; a user who is not logged in
    /// gets a NotLogin message.
    /// </summary>
    public ProgramAccess(AdvUser User, RunOption RunOption, ActionItem ActionItem)
    {
        if (Application.ApplicationSource == ApplicationSource.Server)
        {

            this.ActionItem = ActionItem;
            if (User.CheckLogin(RunOption))
            {

                // For any other access type no lookup runs, and Message is left unassigned.
                if (Application.AccessType == AccessType.AccessLevel || Application.AccessType == AccessType.AccessPermission)
                {
                    //مجوز کاربر روی آیتم جاری
                    this.Message = UserPolicyHandler.LoadUserPolicy(User, RunOption, this, User.UserId, User.ParentId, this.ActionItem);
                    // Each later source is consulted only while Message is not Success. The first
                    // source that succeeds decides, in this order: user policy, base policy, role
                    // program policy, role application policy, then user access.
                    if (this.Message.ResultType != ResultType.Success)
                    {
                        //مجوزهای پایه عملی که کاربر عمل داشته باشدو پایه آن با آن عمل کاربر مطابقت پیدا کند
                        this.Message = UserPolicyBaseHandler.LoadUserPolicy(User, RunOption, this, (int)User.UserId, this.ActionItem);
                    }
                    if (this.Message.ResultType != ResultType.Success)
                    {
                        //مجوز واگذار شده عمل به کاربر
                        //مجوز واگذار شده به گروه کاربر
                        ApplicationRoles UserRoles = User.UserRoles;
                        if (UserRoles == null && User.GetGroup(RunOption) != null)
                        {
                            UserRoles = User.GetGroup(RunOption).GroupRoles;
                        }

                        // When roles exist, only the id of the role at index 0 is passed to the
                        // program and application policy lookups.
                        if (UserRoles != null && UserRoles.Count > 0)
                        {
                            // در حال حاضر 5اسفند 1397 یک خط در نظر گرفته شده
                            this.Message = ProgramPolicyHandler.LoadProgramPolicy(User, RunOption, this, UserRoles.GetIndex(0).ApplicationRoleId, this.ActionItem);
                            if (this.Message.ResultType != ResultType.Success)
                            {
                                this.Message = ApplicationPolicyHandler.Load(User, RunOption, this, UserRoles.GetIndex(0).ApplicationRoleId, this.ActionItem);
                            }
                        }
                        else
                        {
                            // Without roles the message becomes NoPolicy, yet the user access
                            // lookup below still runs.
                            this.Message = new ActionMessage(ResultType.NoPolicy, Messages.ErrorGetUserRole);
                        }
                        if (this.Message.ResultType != ResultType.Success)
                        {
                            //مجوزهای واگذار شده به کاربر
                            this.Message = UserAccessHandler.LoadAccess(User, RunOption, this, (int)User.UserId, this.ActionItem);
                        }
                    }
                }
            }
            else
            {
                this.Message = new ActionMessage(ResultType.NotLogin, Messages.UserNotLogin);
            }
        }
        else
        {
            // Off the server, user id 0 gets CanView only when the user has a "UserKey" setting.
            // Message is set to an application server error in every case here, whatever CanView
            // becomes.
            if (User.UserId == 0)
            {
                this.CanView = User.HasSettings("UserKey");
            }
            this.Message = new ActionMessage(ResultType.Error, Messages.ErrorApplicationServer);
        }
    }
    #endregion

    #region Declarations
    public int ApplicationRoleId { get; set; }
    public int PolicyId { get; set; }
    public int ProgramPermissionId { get; set; }

    public ActionItem ActionItem { get;set; }
    public ActionMessage Message { get; set; }
    #endregion

    #region Properties
    /// <summary>
    /// True when either insert or edit is allowed.
    /// </summary>
    public bool CanSave
    {
        get
        {
            return (this.CanInsert == true || this.CanEdit == true);
        }
    }

    #endregion
    #region Method

    /// <summary>
    /// Load Access Rules
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="ObjectId"></param>
    public void LoadRules(AdvUser User, RunOption RunOption, int ObjectId)
    {
        // Runs only for a logged-in user. It calls SpSelectUserRules with the user, current
        // program and object ids and adds one rule per row. Rules is created on the first row, so
        // it stays null when no row comes back, and repeated calls append to the existing set.
        if (User.CheckLogin(RunOption))
        {
            using (SqlOption Proc = new SqlOption(SqlSource.Platform))
            {
                using (JsonList Parameters = new JsonArray())
                {
                    Parameters.Add("UserId", User.UserId.ToString(), FieldType.String);
                    Parameters.Add("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.String);
                    Parameters.Add("ObjectId", ObjectId, FieldType.String);

                    using (var Data = User.Business(RunOption).Query().ExecPro(User, RunOption, Proc, "SpSelectUserRules",Parameters))
                    {
                        while (Data.Read())
                        {
                            if (Rules == null)
                            {
                                Rules = new AdvRules();
                            }
                            // Rows whose ObjectRuleId or UserId is not an integer are skipped; a
                            // missing or empty code becomes an empty string.
                            if (int.TryParse(Data["ObjectRuleId"].ToString(), out int ObjectRuleId) && int.TryParse(Data["UserId"].ToString(), out int UserId))
                            {
                                string ObjectRuleCode = "";
                                if (!Data.IsNullOrEmpty("ObjectRuleCode"))
                                {
                                    ObjectRuleCode = Data["ObjectRuleCode"].ToString();
                                }
                                Rules.Add(ObjectRuleId, ObjectRuleCode, UserId, Code.CheckBoolean(Data["CanUse"].ToString()));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Object id, name and title are written only when ActionItem is set; the permission flags and
    /// sources are always written.
    /// </summary>
    public AdvDataRow ToDataRow()
    {
        AdvDataRow Base = new AdvDataRow();
        if(this.ActionItem != null)
        {
            Base.Add("ObjectId", this.ActionItem.ActionId);
            Base.Add("ObjectName", this.ActionItem.ActAction);
            Base.Add("ObjectTitle", this.ActionItem.ActTitle);
        }
        Base.Add("CanView", CanView);
        Base.Add("CanInsert", CanInsert);
        Base.Add("CanEdit", CanEdit);
        Base.Add("CanDelete", CanDelete);

        Base.Add("Source", this.Source);
        Base.Add("SourcePlatform", this.SourcePlatform);

        return Base;
    }

    public Json ToJson(AdvUser User, RunOption RunOption)
    {
        Json Json = new Json(this);
        // Runs a lookup for the object code only when ObjectId is positive.
        if (ObjectId > 0)
        {
            Json.Add("ObjectCode", ObjectHandler.GetCode(User, RunOption, ObjectId));
        }
        return Json;
    }

    /// <summary>
    /// Builds a compact key from the parts that are not at their default. AI appears only at the
    /// Access level, PU and PI only otherwise. For example, level Nothing, Source 3, SourceGroup 0,
    /// PolicyId 7 and ProgramPermissionId 4 give "-AS:3-PU:7-PI:4".
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder Result = new System.Text.StringBuilder();
        if (this.AccessLevel != AccessLevel.Nothing)
            Result.Append("-AL:" + ((int)this.AccessLevel).ToString());
        if (this.Source != 0)
            Result.Append("-AS:" + ((int)this.Source).ToString());
        if (this.SourceGroup > 0)
            Result.Append("-AG:" + this.SourceGroup.ToString());

        if(this.AccessLevel == AccessLevel.Access)
        {
            if(this.ProgramAccessId > 0)
                Result.Append("-AI:" + this.ProgramAccessId.ToString());
        }
        else
        {
            if (this.PolicyId > 0)
                Result.Append("-PU:" + this.PolicyId.ToString());
            if (this.ProgramPermissionId > 0)
                Result.Append("-PI:" + this.ProgramPermissionId.ToString());
        }
        return Result.ToString();
    }
    #endregion

    #region IDisposable
    /// <summary>
    /// Disposes Rules only on an explicit dispose, then passes true to the base.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposed != true)
        {
            if (disposing == true)
            {
                if(this.Rules != null)
                    this.Rules.Dispose();
            }
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}
