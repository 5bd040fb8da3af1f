/*
 * Defines an abstract program base that copies shared definitions from a ProgramInfo when
 * constructed, prepares itself through Initial, and answers rule, access, permission and default
 * lookups for a user. It also defines a static checker that lists the fields differing between two
 * ProgramInfo values. Rules load lazily: the first GetRule call fills _Rules from the platform
 * database. CheckPermission caches each user's answer inside the permission objects it shares with
 * Base. CheckAccess and CheckRule first consult the access and object rules carried by RunOption,
 * then this program's rules, then the business rules from User.Business. Default picks a
 * ProgramDefault from the user class, then the group class, then the first entry.
 */
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Smart;
using System;

/// <summary>
/// Base for a program running inside a business. It holds shared definitions taken from a
/// ProgramInfo and answers rule, access and permission checks for a user.
/// </summary>
public abstract class ProgramBase : ProgramInfo
{

    #region        get & set

    /// <summary>
    /// Comes from the constructor argument and is left out of JSON output, so a serialized program
    /// does not carry the business it was built for.
    /// </summary>
    [JsonIgnore]
    public int BusinessId { get; set; }

    [EqualAttribute]
    public string ProgramConnection { get; set; }

    /// <summary>
    /// Used as the data type when nothing else assigns one.
    /// </summary>
    [EqualAttribute]
    public string ProgramDataType { get; set; } = "SqlServer";

    [EqualAttribute]
    public string ProgramDataVersion { get; set; }

    /// <summary>
    /// Replaced by a new DatabaseSetting built from this program each time Initial gets past its
    /// user flag lookups.
    /// </summary>
    public virtual DatabaseSetting DatabaseSetting { get; set; }

    #endregion

    /// <summary>
    /// The base Query returns this field unchanged and ignores its user and run arguments, so a
    /// derived class decides what it holds.
    /// </summary>
    protected AdvQueryBase _Query;

    public virtual AdvQueryBase Query(AdvUser User, RunOption RunOption)
    {
        return _Query;
    }

    /// <summary>
    /// Set to true only at the end of a successful Initial and never reset here. It is not
    /// serialized.
    /// </summary>
    [JsonIgnore]
    public bool IsRunning { get; set; }

    /// <summary>
    /// Starts true and changes only when the user-setting lookup in Initial succeeds, so a failed
    /// lookup keeps the last value.
    /// </summary>
    public bool HasUserSetting { get; set; } = true;

    /// <summary>
    /// Starts true and changes only when the restriction lookup in Initial succeeds, so a failed
    /// lookup keeps the last value.
    /// </summary>
    public bool HasRestrict { get; set; } = true;

    public FileSystem Files { get; protected set; }

    /// <summary>
    /// BaseQuery supplies the query object that CheckAccess by id uses for its direct SQL lookup.
    /// BaseGroup is what InitialGroup calls.
    /// </summary>
    public abstract AdvQueryBase BaseQuery();
    public abstract UserGroups BaseGroup();
    public abstract AdvObjectRules Rules(AdvUser User, RunOption RunOption);
    public abstract ProgramModels Models(AdvUser User, RunOption RunOption);

    /// <summary>
    /// Collections are assigned by reference from Base, so this program and Base share the same
    /// permission, menu and setting objects. Schema, defaults and elements are replaced only when
    /// Base has them.
    /// </summary>
    public ProgramBase(ProgramInfo Base, int BusinessId)
    {
        this.BusinessId = BusinessId;

        // With a null Base only BusinessId is set, and every other member keeps the value
        // ProgramInfo gives it.
        if (Base != null)
        {
            // Copy runs first, so the direct assignments that follow win over whatever it copied
            // for those members.
            Copy(Base);

            if (Base.ProgramSchema != null)
            {
                ProgramSchema = Base.ProgramSchema;
            }

            if (Base.Defaults != null)
            {
                Defaults = Base.Defaults;
            }

            if (Base.Elements != null)
            {
                Elements = Base.Elements;
            }

            // Unlike the three guarded members above, these are taken from Base even when null, so
            // a null on Base clears any value Copy set.
            NumberFormat = Base.NumberFormat;
            Settings = Base.Settings;
            ReportSetting = Base.ReportSetting;
            SettingPages = Base.SettingPages;
            Dashboards = Base.Dashboards;
            PermissionSets = Base.PermissionSets;
            Permissions = Base.Permissions;
            Parameters = Base.Parameters;
            ObjectCategories = Base.ObjectCategories;
            ObjectTags = Base.ObjectTags;
            Menus = Base.Menus;
            MenuClasses = Base.MenuClasses;
        }
    }

    //آماده سازی
    public bool Initial(AdvUser User, RunOption RunOption)
    {
        // Any exception from the steps below is logged and turns the result into false. Steps
        // already done stay done, so a failure after the flag lookups can leave new flag values
        // beside the old DatabaseSetting and IsRunning.
        try
        {
            //آماده سازی پیکربندی
            if (!IsInitial)
            {
                // IsInitial is inherited state. While it is true, repeated Initial and Reset calls
                // skip InitialBase and only refresh the user flags and the database setting.
                InitialBase(User, RunOption);
            }

            // The flags are read for the calling user and this ProgramId. If one instance serves
            // several users, it holds the flags of whoever ran Initial last.
            var Restricts = UserRestrictHandler.HasRestrict(User, RunOption, ProgramId);
            if (Restricts.ResultType == ResultType.Successful)
            {
                // A positive ResultId counts as "has restrictions"; zero turns the flag off.
                HasRestrict = Restricts.ResultId > 0;
            }

            var Settings = UserSettingHandler.HasSetting(User, RunOption, ProgramId);
            if (Settings.ResultType == ResultType.Successful)
            {
                // Same rule as restrictions: a ResultId above zero means the user has settings,
                // zero turns the flag off, and an unsuccessful lookup leaves it unchanged.
                HasUserSetting = Settings.ResultId > 0;
            }

            DatabaseSetting = new DatabaseSetting(this);

            IsRunning = true;

            return true;
        }
        catch (Exception ex)
        {
            // The exception text goes into the log and the exception is not rethrown, so callers
            // see only the false result.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Unsuccessful, "", "", ex.Message);
            return false;
        }
    }

    //آماده سازی
    public bool InitialGroup(AdvUser User, RunOption RunOption)
    {
        // Returns true when BaseGroup completes. When BaseGroup throws, it logs the exception and
        // returns false.
        try
        {
            //آماده سازی پیکربندی
            var UserGroups = BaseGroup();
            return true;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Unsuccessful, "", "", ex.Message);
            return false;
        }
    }

    //پیش فرض
    public ProgramDefault Default(AdvUser User, RunOption RunOption)
    {
        // The group found for this run supplies the fallback class. Without a group, only the user
        // class and the first entry are tried. The Source out value is not passed back to the
        // caller.
        var Group = User.GetGroup(RunOption);
        if (Group != null)
        {
            return Default(User.UserClasses, Group.GroupClass, out var Source);
        }
        else
        {
            return Default(User.UserClasses, null, out var Source);
        }
    }

    //پیش فرض
    public ProgramDefault Default(ApplicationClass UserClass, ApplicationClass GroupClass, out string Source)
    {
        // Source tells which step found the item: User, Parent, or Global. It stays None only when
        // even the first entry is missing, and then null is returned.
        Source = "None";

        ProgramDefault Item = null;
        // Lookup order is user class, then group class, then index 0. Example: with no entry for
        // the user class but one for the group class, the group entry is returned with Source
        // Parent.
        if (UserClass != null)
        {
            Item = Defaults[UserClass.ApplicationClassId];
            if (Item != null)
            {
                Source = "User";
            }
        }

        if (Item == null)
        {
            if (GroupClass != null)
            {
                Item = Defaults[GroupClass.ApplicationClassId];
                if (Item != null)
                {
                    Source = "Parent";
                }
            }
        }

        if (Item == null)
        {
            // The entry at index 0 is the global fallback, so the order of Defaults decides what a
            // user with no class match receives.
            Item = Defaults.GetByIndex(0);
            if (Item != null)
            {
                Source = "Global";
            }
        }

        return Item;
    }

    #region        AdvObjectRules

    //قانونها
    protected AdvObjectRules _Rules;
    //بارگیری قانونها
    protected AdvObjectRules LoadRules(AdvUser User, RunOption RunOption)
    {
        // _Rules is set before any row is read, and GetRule loads only while _Rules is null. Rules
        // are therefore read from the database once per program instance, and later database
        // changes are not seen until _Rules is replaced.
        _Rules = new AdvObjectRules();
        using (new SqlOption(SqlSource.Platform))
        {
            // First pass: builds one AdvObjectRule for each object-rule row of this program.
            using (var Data = ObjectRuleHandler.Loads(User, RunOption, ProgramId))
            {
                while (Data.Read())
                {
                    _Rules.Add(new AdvObjectRule(Data.RowToDetail()));
                }
            }
            // Second pass: attaches per-user rows to the rules built above, so this reader must
            // run after the first one.
            using (var Data = UserRuleHandler.Loads(User, RunOption, ProgramId))
            {
                while (Data.Read())
                {
                    // A row is skipped when its ObjectRuleId or UserId does not parse as an int,
                    // or when its rule id is not among the loaded object rules.
                    if (int.TryParse(Data["ObjectRuleId"].ToString(), out var ObjectRuleId))
                    {
                        if (int.TryParse(Data["UserId"].ToString(), out var UserId))
                        {

                            var ObjectRule = _Rules.GetById(ObjectRuleId);
                            if (ObjectRule != null)
                            {

                                if (ObjectRule.Rules == null)
                                {
                                    ObjectRule.Rules = new AdvRules();
                                }

                                // A null or empty ObjectRuleCode becomes an empty string, so Add
                                // never receives null.
                                var RuleCode = "";
                                if (!Data.IsNullOrEmpty("ObjectRuleCode"))
                                {
                                    RuleCode = Data["ObjectRuleCode"].ToString();
                                }
                                // The CanUse text is turned into a bool by Code.CheckBoolean
                                // before it is stored.
                                ObjectRule.Rules.Add(ObjectRuleId, RuleCode, UserId, Code.CheckBoolean(Data["CanUse"].ToString()));
                            }
                        }
                    }
                }
            }
        }
        return _Rules;
    }

    //دریافت دسترسی
    public AdvObjectRule GetRule(AdvUser User, RunOption RunOption, string RuleName)
    {
        // Rules are loaded on first use.
        if (_Rules == null)
        {
            LoadRules(User, RunOption);
        }
        if (_Rules != null)
        {
            var ObjectRule = _Rules[RuleName];
            if (ObjectRule != null)
            {
                if (ObjectRule.Rules != null)
                {
                    // The user's own rule grants when CanUse is true. A user rule that denies does
                    // not end the check: the rule is still returned below when RuleDefault is
                    // true. Example: CanUse false with RuleDefault true returns the rule. Null
                    // means the name is unknown or neither test grants.
                    var Rule = ObjectRule.Rules.GetById(User, ObjectRule.ObjectRuleId);
                    if (Rule != null)
                    {
                        if (Rule.CanUse)
                        {
                            return ObjectRule;
                        }
                    }
                }

                if (ObjectRule.RuleDefault)
                {
                    return ObjectRule;
                }
            }
        }
        return null;
    }

    //دریافت دسترسی
    public AdvObjectRule GetRule(AdvUser User, RunOption RunOption, int ObjectRuleId)
    {
        // Same decision as the name overload, but the rule is found by ObjectRuleId.
        if (_Rules == null)
        {
            LoadRules(User, RunOption);
        }
        if (_Rules != null)
        {
            var ObjectRule = _Rules.GetById(ObjectRuleId);
            if (ObjectRule != null)
            {
                if (ObjectRule.Rules != null)
                {
                    var Rule = ObjectRule.Rules.GetById(User, ObjectRule.ObjectRuleId);
                    if (Rule != null)
                    {
                        if (Rule.CanUse)
                        {
                            return ObjectRule;
                        }
                    }
                }

                if (ObjectRule.RuleDefault)
                {
                    return ObjectRule;
                }
            }
        }
        return null;
    }

    //بررسي دسترسي
    public bool CheckAccess(AdvUser User, RunOption RunOption, string RuleName)
    {
        // When RunOption carries Access, the four standard operations are answered from its flags,
        // and a null flag counts as false. Without Access, every name goes straight to the program
        // and business rule lookups below, standard or not.
        if (RunOption.Access != null)
        {
            // RuleName must not be null once Access is set, since ToLower would throw.
            switch (RuleName.ToLower())
            {
                case "view":
                case "canview":
                    return RunOption.Access.CanView ?? false;
                case "insert":
                case "caninsert":
                    return RunOption.Access.CanInsert ?? false;
                case "edit":
                case "canedit":
                    return RunOption.Access.CanEdit ?? false;
                case "delete":
                case "candelete":
                    return RunOption.Access.CanDelete ?? false;
                default:
                    // Other names are looked up among the current object's rules. When this finds
                    // no answer, the break leads on to the program rules and then the business
                    // rules.
                    if (RunOption.Object != null && RunOption.Object.Rules != null && RunOption.Access.Rules != null)
                    {
                        var ObjectRule = RunOption.Object.Rules[RuleName];
                        if (ObjectRule != null)
                        {
                            var UserRule = RunOption.Access.Rules.GetById(User, ObjectRule.ObjectRuleId);
                            if (UserRule != null)
                            {
                                // Here an explicit user rule decides outright, even when it denies
                                // access, unlike GetRule which falls back to RuleDefault.
                                return UserRule.CanUse;
                            }
                            if (ObjectRule.RuleDefault)
                            {
                                return true;
                            }
                        }
                    }
                    break;
            }
        }

        // بررسی دسترسی برنامه
        if (GetRule(User, RunOption, RuleName) != null)
        {
            return true;
        }

        // بررسی دسترسی پیشفرض
        if (User.Business(RunOption).GetRule(User, RunOption, RuleName) != null)
        {
            return true;
        }

        // Reached only when the run access, this program's rules and the business rules all fail
        // to grant the name.
        return false;
    }

    //بررسي دسترسي
    public bool CheckAccess(AdvUser User, RunOption RunOption, int ObjectRuleId)
    {
        // Uses the same layering as the name overload. Because only an id is given, the standard
        // operations are found by reading the rule name for that id from the ObjectRules table.
        if (RunOption.Access != null)
        {
            // With object rules on RunOption, a user rule decides outright, and otherwise
            // RuleDefault can grant. Without object rules, only the user rule in Access is
            // consulted.
            if (RunOption.Object != null && RunOption.Object.Rules != null)
            {
                var ObjectRule = RunOption.Object.Rules.GetById(ObjectRuleId);
                if (ObjectRule != null)
                {
                    if (RunOption.Access.Rules != null)
                    {
                        var UserRule = RunOption.Access.Rules.GetById(User, ObjectRuleId);
                        if (UserRule != null)
                        {
                            return UserRule.CanUse;
                        }
                    }
                    if (ObjectRule.RuleDefault)
                    {
                        return true;
                    }
                }
            }
            else if (RunOption.Access.Rules != null)
            {
                var UserRule = RunOption.Access.Rules.GetById(User, ObjectRuleId);
                if (UserRule != null)
                {
                    return UserRule.CanUse;
                }
            }

            // Reached when the rule checks above did not return. The name stored for the id picks
            // one of the four Access flags. Any other name leaves this scope and goes on to the
            // program and business rules.
            using (var Database = new SqlOption(SqlSource.Platform))
            {
                // ObjectRuleId is an int, so joining it into the SQL text yields only digits.
                var CheckRule = BaseQuery().ExecSQLScaler(User, RunOption, Database, "select RuleName from ObjectRules where (ObjectRuleId=" + ObjectRuleId + ")and(Deleted=0)", "RuleName").Result.ToString();
                if (!string.IsNullOrEmpty(CheckRule))
                {
                    // Only the can-prefixed names are matched here, while the name overload also
                    // accepts the short forms such as view.
                    switch (CheckRule.ToLower())
                    {
                        case "caninsert":
                            return RunOption.Access.CanInsert ?? false;
                        case "canedit":
                            return RunOption.Access.CanEdit ?? false;
                        case "candelete":
                            return RunOption.Access.CanDelete ?? false;
                        case "canview":
                            return RunOption.Access.CanView ?? false;
                        default:
                            break;
                    }
                }
            }
        }

        // بررسی دسترسی برنامه
        if (GetRule(User, RunOption, ObjectRuleId) != null)
        {
            return true;
        }

        // بررسی دسترسی پیشفرض
        if (User.Business(RunOption).GetRule(User, RunOption, ObjectRuleId) != null)
        {
            return true;
        }

        // False when no layer grants the id.
        return false;
    }

    //دریافت مقدار قانون
    public string CheckRule(AdvUser User, RunOption RunOption, string RuleName)
    {
        // Returns the RuleValue when the rule is granted and an empty string otherwise. When
        // RunOption carries Access and object rules and the name is found there, the answer comes
        // from there alone, even when it is empty.
        if (RunOption.Access != null && RunOption.Object != null && RunOption.Object.Rules != null)
        {
            var ObjectRule = RunOption.Object.Rules[RuleName];
            if (ObjectRule != null)
            {
                if (RunOption.Access.Rules != null)
                {
                    var UserRule = RunOption.Access.Rules.GetById(User, ObjectRule.ObjectRuleId);
                    if (UserRule != null)
                    {
                        if (UserRule.CanUse)
                        {
                            return ObjectRule.RuleValue;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                }

                if (ObjectRule.RuleDefault)
                {
                    return ObjectRule.RuleValue;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        // بررسی دسترسی برنامه
        var AppRule = GetRule(User, RunOption, RuleName);
        // Otherwise the program's rules and then the business rules are tried. Both go through
        // GetRule, which already applies the user-rule and RuleDefault test.
        if (AppRule != null)
        {
            return AppRule.RuleValue;
        }

        // بررسی دسترسی پیشفرض
        var DefRule = User.Business(RunOption).GetRule(User, RunOption, RuleName);
        if (DefRule != null)
        {
            return DefRule.RuleValue;
        }

        // An empty string means no layer granted the rule. It is the same value returned for a
        // denied rule above.
        return string.Empty;
    }

    #endregion

    #region        UserPolicies

    //دسترسي
    public bool CheckPermission(AdvUser User, RunOption RunOption, string PermissionName)
    {
        // An unknown permission name is logged as a warning with the serialized run options and
        // answered false.
        var ProgramPermission = Permissions[PermissionName];
        if (ProgramPermission != null)
        {
            if (ProgramPermission.UserPolicies != null)
            {
                // A cached answer for this user is returned without calling UserPolicyHandler.
                if (ProgramPermission.UserPolicies[User.UserId] != null)
                {
                    return ProgramPermission.UserPolicies[User.UserId].CanUse;
                }
            }

            // On a cache miss the handler decides, and the answer is stored in the permission's
            // UserPolicies. Permissions is shared by reference with the Base ProgramInfo, so every
            // program built from the same Base sees this cached answer. Reset does not clear it.
            var CanUse = UserPolicyHandler.Check(User, RunOption, ProgramPermission);
            if (ProgramPermission.UserPolicies == null)
            {
                ProgramPermission.UserPolicies = new UserPolicies();
            }
            // Casting UserId to int assumes it fits in 32 bits.
            ProgramPermission.UserPolicies.Add(new UserPolicy((int)User.UserId, ProgramPermission.ProgramPermissionId, CanUse));
            return CanUse;
        }
        else
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.NotFound, Titles.Permission, Messages.ErrorNotFindData, RunOption.SaveToJson(User, PermissionName));
            return false;
        }
    }

    #endregion

    #region        AdvModels

    //مٔدلها
    protected ProgramModels _Models;
    //بارگیری مدلها
    protected ProgramModels LoadModels(AdvUser User, RunOption RunOption)
    {
        // Loads with page 0; the returned page id is discarded.
        _Models = ProgramModelHandler.Load(User, RunOption, ProgramId, 0, out var ProgramSettingPageId);
        return _Models;
    }

    #endregion

    //بروز رسانی
    public void Reset(AdvUser User, RunOption RunOption)
    {
        // Reset only reruns Initial and drops its bool result. Cached rules in _Rules and the
        // per-user policies are kept.
        Initial(User, RunOption);
    }

    /// <summary>
    /// Falls back to the default program icon when the image URL is empty, is the no-image address,
    /// or names a file that does not exist.
    /// </summary>
    public string CheckIcon(AdvUser User, RunOption RunOption)
    {
        // Base Image
        var Result = Application.CheckImageUrl(User, RunOption, ProgramIcon, "", "");
        if (string.IsNullOrEmpty(Result) || Result == Application.NoImageAddress || !Application.Files.Exists(User, RunOption, Result))
        {
            // The fallback is the user's icon for the generic program image.
            Result = User.GetIcon(RunOption, "/object/program.png");
        }
        return Result;
    }

    public override string ToString()
    {
        return ProgramName;
    }
}

/// <summary>
/// Stateless helper whose single method compares two ProgramInfo values.
/// </summary>
internal static class ProgramChecker
{
    /// <summary>
    /// Lists the top-level fields where Desc differs from Source. It returns an empty list when
    /// Source is null and null when Desc is null, so callers must handle both. Null Source fields
    /// are not compared.
    /// </summary>
    public static ProgramSyncs Check(AdvUser User, RunOption RunOption, ProgramInfo Source, ProgramInfo Desc)
    {
        var Result = new ProgramSyncs();

        if (Source == null)
        {
            return Result;
        }
        if (Desc != null)
        {
            // Code, name and icon are compared without regard to case.
            if (Source.ProgramCode != null)
            {
                //مقایسه کد برنامه
                if (!string.Equals(Desc.ProgramCode, Source.ProgramCode, StringComparison.OrdinalIgnoreCase))
                {
                    Result.Add(new Sync("ProgramCode", SyncType.Change, SyncStatus.NotEqual));
                }
            }

            if (Source.ProgramName != null)
            {
                //مقایسه نام برنامه
                if (!string.Equals(Desc.ProgramName, Source.ProgramName, StringComparison.OrdinalIgnoreCase))
                {
                    Result.Add(new Sync("ProgramName", SyncType.Change, SyncStatus.NotEqual));
                }
            }

            // Desc's title is first passed through the user's language strings, then compared with
            // Source's title with case taken into account. A Desc title that translates to
            // Source's text therefore counts as equal.
            if (Source.ProgramTitle != null)
            {
                //مقایسه عنوان برنامه
                if (!string.Equals(User.Language.GetString(Desc.ProgramTitle), Source.ProgramTitle))
                {
                    Result.Add(new Sync("ProgramTitle", SyncType.Change, SyncStatus.NotEqual));
                }
            }
            if (Source.ProgramIcon != null)
            {
                //مقایسه آیکن برنامه
                if (!string.Equals(Desc.ProgramIcon, Source.ProgramIcon, StringComparison.OrdinalIgnoreCase))
                {
                    Result.Add(new Sync("ProgramIcon", SyncType.Change, SyncStatus.NotEqual));
                }
            }

            // Versions are compared through their text form, ignoring case.
            if (Source.ProgramVersion != null)
            {
                //مقایسه نسخه برنامه
                if (!string.Equals(Desc.ProgramVersion.ToString(), Source.ProgramVersion.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    Result.Add(new Sync("ProgramVersion", SyncType.Change, SyncStatus.NotEqual));
                }
            }

            // The list holds one NotEqual Change entry per differing field, in the order code,
            // name, title, icon, version.
            return Result;
        }
        return null;
    }
}
