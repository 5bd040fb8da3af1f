using System.Text.Json.Serialization;

/// <summary>
/// Represents a user group with properties and methods to manage group information, roles, and start group based on class.
/// </summary>
public class UserGroup : UserInfo
{
    #region Group Members

    /// <summary>
    /// Gets or sets the unique identifier of the user group.
    /// </summary>
    [JsonIgnore]
    public Int64 GroupId { get => UserId; set => UserId = value; }

    /// <summary>
    /// Gets or sets the name of the group.
    /// </summary>
    [Equal]
    public String GroupName { get => UserName; set => UserName = value; }
    /// <summary>
    /// Gets or sets the title of the group.
    /// </summary>
    [Equal]
    public String GroupTitle { get => LastName; set => LastName = value; }
    /// <summary>
    /// Gets or sets the code of the group.
    /// </summary>
    [Equal]
    public String GroupCode { get => UserCode; set => UserCode = value; }
    /// <summary>
    /// Gets or sets a value indicating whether the group is active.
    /// </summary>
    [Equal]
    public Boolean GroupActive { get => UserActive; set => UserActive = value; }

    /// <summary>
    /// Gets or sets the image associated with the group.
    /// </summary>
    [Equal]
    public String GroupImage { get => UserImage; set => UserImage = value; }

    /// <summary>
    /// Gets or sets the notes for the group.
    /// </summary>
    [Equal]
    public String GroupNote { get => UserNote; set => UserNote = value; }

    /// <summary>
    /// Gets or sets the class of the group.
    /// </summary>
    [LoadIgnore]
    [JsonIgnore]
    public ApplicationClass GroupClass { get; set; }

    /// <summary>
    /// Gets or sets the roles assigned to the group.
    /// </summary>
    [LoadIgnore]
    [JsonIgnore]
    public ApplicationRoles GroupRoles { get; set; }
    /// <summary>
    /// Gets or sets the sub-groups belonging to the group.
    /// </summary>
    [LoadIgnore]
    [JsonIgnore]
    public UserGroups Groups { get; set; }

    /// <summary>
    /// Gets or sets the start groups that the group belongs to.
    /// </summary>
    [LoadIgnore]
    [JsonIgnore]
    public GroupStart GroupStart { get; set; }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether the user business should be loaded for this group.
    /// </summary>
    [JsonIgnore]
    public Boolean IsNeedUserBusiness { get; internal set; }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="UserGroup"/> class.
    /// </summary>
    public UserGroup() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="UserGroup"/> class based on a JSON list.
    /// </summary>
    /// <param name="Base">
    /// The JSON list used to initialize the UserGroup. Expected keys include:
    /// "GroupClass" (numeric id used to resolve <see cref="GroupClass"/> from <see cref="Application.ApplicationInfo.Classes"/>),
    /// "GroupRoles" (array of role objects), "Groups" (array of sub-group objects) and "GroupStart" (start-group object).
    /// </param>
    public UserGroup(JsonList Base)
    {
        if (Base != null)
        {
            // Load fills the plain fields; class, roles, sub-groups and start are built by hand
            // below, since they are marked LoadIgnore.
            Load(Base);
            Int32 iResult;
            // A class id with no matching entry in the application classes leaves GroupClass null.
            if (!Base.IsNull("GroupClass") && Int32.TryParse(Base["GroupClass"].ToString(), out iResult) && Application.ApplicationInfo.Classes[iResult] != null)
            {
                GroupClass = Application.ApplicationInfo.Classes[iResult];
            }
            if (!Base.IsNull("GroupRoles"))
            {
                GroupRoles = new ApplicationRoles();
                foreach (JsonItem item in Base["GroupRoles"].Items)
                {
                    GroupRoles.Add(new ApplicationRole(item.Items));
                }
            }
            if (!Base.IsNull("Groups"))
            {
                Groups = new UserGroups();
                foreach (JsonItem item in Base["Groups"].Items)
                {
                    // Sub-groups are built recursively with this same constructor.
                    Groups.Add(new UserGroup(item.Items));
                }
            }
            if (!Base.IsNull("GroupStart"))
            {
                GroupStart = new GroupStart(Base["GroupStart"].Items);
            }
        }
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="UserGroup"/> class by copying another <see cref="UserGroup"/>.
    /// </summary>
    /// <param name="Base">The user group to copy.</param>
    public UserGroup(UserGroup Base)
    {
        if (Base != null)
        {
            Copy(Base);

            if (Base.GroupClass != null)
            {
                // The class and the roles are shared with the source group, not copied.
                GroupClass = Base.GroupClass;
            }
            if (Base.GroupRoles != null)
            {
                GroupRoles = Base.GroupRoles;
            }

            // An empty sub-group list on the source gives null Groups on the copy.
            if (Base.Groups != null && Base.Groups.Count > 0)
            {
                Groups = new UserGroups(Base.Groups);
            }
            if (Base.GroupStart != null)
            {
                // GroupStart and sub-groups are copied, unlike the roles.
                GroupStart = new GroupStart(Base.GroupStart);
            }
        }
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="UserGroup"/> class.
    /// </summary>
    /// <param name="GroupId">The ID of the group.</param>
    /// <param name="ParentId">The ID of the parent group.</param>
    /// <param name="GroupName">The name of the group.</param>
    /// <param name="GroupTitle">The title of the group.</param>
    public UserGroup(Int64 GroupId, Int32 ParentId, String GroupName, String GroupTitle)
    {
        this.GroupId = GroupId;
        this.ParentId = ParentId;
        this.GroupName = GroupName;
        this.GroupTitle = GroupTitle;
    }


    /// <summary>
    /// Converts the UserGroup object to its JSON representation.
    /// </summary>
    /// <returns>
    /// A JSON object representing the UserGroup object, including all properties and nested objects.
    /// </returns>
    public override Json ToJson()
    {
        // Convert the main object (which includes all simple properties)
        Json json = new Json(this);
        // Custom Json data
        if (GroupClass != null)
        {
            // The class is written as its numeric id, which the JSON constructor resolves back
            // through the application classes.
            json.Add("GroupClass", GroupClass.ApplicationClassId);
        }
        // Empty role or sub-group lists are left out, so they come back as null.
        if (GroupRoles != null && GroupRoles.Count > 0)
        {
            JsonItem Item = json.Add("GroupRoles", null);
            Item.Type = DataType.List;
            Item.Value = new Json(GroupRoles);
        }

        if (Groups != null && Groups.Count > 0)
        {
            JsonItem Item = json.Add("Groups", null);
            Item.Type = DataType.List;
            Item.Value = Groups.ToJson();
        }
        if (GroupStart != null)
        {
            JsonItem Item = json.Add("GroupStart", null);
            Item.Type = DataType.List;
            Item.Value = GroupStart.ToJson();
        }
        return json;
    }

    /// <summary>
    /// Converts the UserGroup object to an AdvDataRow object.
    /// </summary>
    /// <param name="User">The user object.</param>
    /// <param name="RunOption">The run option object.</param>
    /// <param name="Index">The index of the AdvDataRow object.</param>
    /// <param name="SubGroup">Indicates whether to include subgroups in the AdvDataRow object.</param>
    /// <returns>The converted AdvDataRow object.</returns>
    public AdvDataRow ToData(AdvUser User, RunOption RunOption, Int32 Index, Boolean SubGroup = true)
    {
        // Data rows carry the class name, while JSON carries the class id.
        AdvDataRow Row = new AdvDataRow(this, Index);
        if (GroupClass != null)
        {
            Row.Add("GroupClass", GroupClass.ClassName);
        }
        if (GroupRoles != null)
        {
            Row.Add("GroupRoles", GroupRoles.ToString());
        }
        if (SubGroup && Groups != null)
        {
            // Sub-groups pass SubGroup on and start at index 0, so the whole tree is nested into
            // this row.
            Row.Add("Groups", Groups.ToData(User, RunOption, 0, SubGroup).Table);
        }
        if (GroupStart != null)
        {
            Row.Add("GroupStart", GroupStart.ToData(0));
        }
        return Row;
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override String ToString()
    {
        return GroupName;
    }
    /// <summary>
    /// Initializes the roles for this group by querying the user role handler.
    /// </summary>
    /// <param name="User">The user whose roles are being initialized.</param>
    /// <param name="RunOption">The run option containing execution context.</param>
    /// <param name="Message">When this method returns, contains an ActionMessage describing the result of the operation.</param>
    /// <returns>True if roles were successfully loaded; otherwise, false.</returns>
    public Boolean InitialRole(AdvUser User, RunOption RunOption, out ActionMessage Message)
    {
        try
        {
            // GroupId is narrowed to Int32 for the role query.
            using (AdvData data = UserRoleHandler.Loads(User, RunOption, (Int32)GroupId))
            {
                if (data.SqlResult.ResultType != ResultType.Success)
                {
                    Message = new ActionMessage(data.SqlResult.ResultType, Code.Message(data.SqlResult.ResultType), data.SqlResult.Note);
                    return false;
                }
                // Roles are replaced only after a successful query; on failure the existing roles
                // are kept.
                GroupRoles = new ApplicationRoles();
                while (data.Read())
                {
                    GroupRoles.Add(new ApplicationRole(data.RowToDetail()));
                }
                Message = new ActionMessage(ResultType.Success, Messages.Success);
                return true;
            }
        }
        catch (Exception e)
        {
            // Exceptions are logged and reported as a Parser result instead of being rethrown.
            Application.Savelog(User, RunOption, LogType.Error, default(ResultType), "", "", e.Message);
            Message = new ActionMessage(ResultType.Parser, Messages.ErrorInParser, e.Message);
            return false;
        }
    }

    /// <summary>
    /// Initializes the group start data for this group by querying the user start handler.
    /// </summary>
    /// <param name="User">The user whose start data is being initialized.</param>
    /// <param name="RunOption">The run option containing execution context.</param>
    /// <param name="Message">When this method returns, contains an ActionMessage describing the result of the operation.</param>
    /// <returns>True if start data was successfully loaded; otherwise, false.</returns>
    public Boolean InitialStart(AdvUser User, RunOption RunOption, out ActionMessage Message)
    {
        try
        {
            using (AdvData data = UserStartHandler.Load(User, RunOption, GroupId))
            {
                if (data.SqlResult.ResultType != ResultType.Success)
                {
                    Message = new ActionMessage(data.SqlResult.ResultType, Code.Message(data.SqlResult.ResultType), data.SqlResult.Note);
                    return false;
                }
                // No row leaves the existing GroupStart unchanged and still reports success.
                if (data.Read())
                {
                    GroupStart = new GroupStart(data.RowToDetail());
                }
            }

            Message = new ActionMessage(ResultType.Success, Messages.Success);
            return true;
        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.Error, default(ResultType), "", "", e.Message);
            Message = new ActionMessage(ResultType.Parser, Messages.ErrorInParser, e.Message);
            return false;
        }
    }
    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    /// <param name="disposing">True if the resources should be released; otherwise, false.
    /// This value is ignored.</param>
    protected override void Dispose(Boolean disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Groups != null)
                {
                    // Sub-groups are cleared rather than disposed; roles and class are not
                    // released here.
                    Groups.Clear();
                    Groups = null;
                }
                if (GroupStart != null)
                {
                    GroupStart = null;
                }
            }

            disposed = true;
        }
        // The base is always called with true, whatever the disposing argument.
        base.Dispose(true);
    }
}
