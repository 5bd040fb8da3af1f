/*
 * Stores, loads, checks and converts platform "objects" and their child records (details, menus,
 * options, filters, rules, settings, parameters, helps), along with object types, groups,
 * categories, functions and tests. The save methods share one pattern: validate the name, look for
 * a clashing row with a scalar query, record a history snapshot, then build a DetailList of column
 * values and call ProInsert or ProUpdate depending on the id. The import and change paths call
 * SaveObject first, because every child delete and save afterwards is keyed by the ObjectId that
 * SaveObject writes back onto the object. Open reads an object row and then each child table into
 * an AdvObject. ObjectToJson/Load and SaveToJson/LoadFromJson translate between objects and
 * DetailList JSON, using codes in place of numeric ids for program, parent, type, group and
 * category.
 */
using Microsoft.IdentityModel.Tokens;
using System.Data;
using System.Linq;
using System.Dynamic;
using System.Xml.Linq;

/// <summary>
/// Holds no state of its own. Every member is static and reaches storage through
/// User.Business(RunOption).Query() or Application.Query, and the in-memory registries (Actions,
/// WebServices, WebApps, WebFrames, Programs, Cache) through Application.
/// </summary>
public static class AdvObjectControl
{

    /// <summary>
    /// Gatekeeper that runs before an object is changed. It returns true with an empty Message only
    /// when BaseDetail carries an ObjectId that parses as an int and CheckLock reports no lock.
    /// Every failure returns false and puts the rendered ShowNote output in Message. For example,
    /// an ObjectId of "12x" fails TryParse, so ObjectId comes back as 0 with the "Number" note.
    /// </summary>
    public static bool CheckAbility(AdvUser User, RunOption RunOption, DetailList BaseDetail, out int ObjectId, out string Message)
    {
        // An out parameter must be assigned on every path, including the early return for a
        // missing key, so it is zeroed before any check runs.
        ObjectId = 0;
        if (BaseDetail["ObjectId"] == null)
        {
            // A missing ObjectId key reports ErrorFindObject with a TryAgain suggestion. The later
            // failures pass literal English text instead of message constants.
            Message = UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Error, Messages.ErrorFindObject, Suggestions.TryAgain, "", "").ToString();
            return false;
        }
        // On failure int.TryParse itself writes 0 into ObjectId, so callers never see a partly
        // parsed id.
        if (!int.TryParse(BaseDetail["ObjectId"].ToString(), out ObjectId))
        {
            Message = UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), "Can not ObjectId is Number", "", "", "").ToString();
            return false;
        }
        // The lock lookup needs a numeric id, which is why it only runs after the parse has
        // succeeded.
        if (CheckLock(User, RunOption, ObjectId))
        {
            Message = UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), "Can Not Change :Lock", "", "", "").ToString();
            return false;
        }
        // Callers treat an empty Message together with true as permission to continue.
        Message = string.Empty;
        return true;
    }

    /// <summary>
    /// ObjectId 0 means no stored object and returns false without a query. Otherwise it reads
    /// ObjectLock from the first non-deleted row and compares its text, lower-cased, with "true". A
    /// bit value that renders as "True" therefore counts as locked, and any other text counts as
    /// unlocked.
    /// </summary>
    public static bool CheckLock(AdvUser User, RunOption RunOption, int ObjectId)
    {
        if (ObjectId != 0)
        {
            using (SqlOption Option = new SqlOption())
            {
                return User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select top 1 ObjectLock from Objects where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)", "ObjectLock").Result.ToString().ToLower() == "true";
            }
        }
        return false;
    }

    /// <summary>
    /// Returns -1 for ObjectId 0 without touching the database; otherwise it returns the ProgramId
    /// of the first non-deleted row, taken from ResultId. SaveObjectHistory calls this for every
    /// history row, so history written with ObjectId 0 (types, groups, categories, functions,
    /// tests) is stored with ProgramId -1.
    /// </summary>
    public static int GetObjectProgram(AdvUser User, RunOption RunOption,int ObjectId)
    {
        if (ObjectId != 0)
        {
            using (SqlOption Option = new SqlOption())
            {
                return (int) User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select top 1 ProgramId from Objects where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)", "ProgramId").ResultId;
            }
        }
        return -1;
    }

    /// <summary>
    /// Get-or-create for an object type by name. The lookup lower-cases both the column and the
    /// argument, so "Report" and "report" resolve to the same row. When nothing matches, a new
    /// ObjectTypes row is inserted with the name as passed (not lower-cased) and the given
    /// platform, and its new id is returned. A second call with either spelling then finds that
    /// row.
    /// </summary>
    public static int GetObjectType(AdvUser User, RunOption RunOption, string ObjectType, string ObjectPlatform)
    {
        using (SqlOption Option = new SqlOption())
        {
            string TypeId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "select ObjectTypeId from ObjectTypes where (lower(ObjectTypeName)=" + Code.Quote(ObjectType.ToLower(), "'") + ")and(deleted=0)", "ObjectTypeId").Result.ToString();
            // An empty scalar result means no live type has that name, so control falls through to
            // the insert below.
            if (!string.IsNullOrEmpty(TypeId))
            {
                return Convert.ToInt32(TypeId);
            }

            // The new row is built from only the platform and the name. The id comes from ResultId
            // of the insert, keyed on ObjectTypeId.
            using (DetailList Details = new DetailList())
            {
                Details.Add("ObjectPlatform", ObjectPlatform);
                Details.Add("ObjectTypeName", ObjectType);
                return Convert.ToInt32(User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "ObjectTypes", Details, "ObjectTypeId").ResultId);
            }
        }
    }

    /// <summary>
    /// Looks up a type name by id. The id is compared as a quoted string with any single quotes
    /// doubled, and the raw scalar text is returned, which is empty-or-whatever ExecSQLScaler
    /// yields when no row matches.
    /// </summary>
    public static string GetObjectTypeName(AdvUser User, RunOption RunOption, string ObjectTypeId, string ObjectPlatform)
    {
        using (SqlOption Option = new SqlOption())
        {
            return User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "select ObjectTypeName from ObjectTypes where (ObjectTypeId='" + ObjectTypeId.ToLower().Replace("'", "''") + "')and(deleted=0)", "ObjectTypeName").Result.ToString();
        }
    }

    /// <summary>
    /// Get-or-create for an object group, scoped to one program. The same lower-cased match is used
    /// as for types, but a name only clashes within the given ProgramId. When no row matches, a
    /// group is inserted whose title equals its name, with order 0 and Deleted false, and the new
    /// ObjectGroupId is returned.
    /// </summary>
    public static int GetObjectGroup(AdvUser User, RunOption RunOption, int ProgramId, string GroupName)
    {
        using (SqlOption Option = new SqlOption())
        {
            string GroupId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "select ObjectGroupId from ObjectGroups where (lower(GroupName)=" + Code.Quote(GroupName.ToLower(), "'") + ")and(ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)", "ObjectGroupId").Result.ToString();
            if (!string.IsNullOrEmpty(GroupId))
            {
                return Convert.ToInt32(GroupId);
            }

            using (DetailList Details = new DetailList())
            {
                Details.Add("GroupName", GroupName);
                Details.Add("GroupTitle", GroupName);
                // The FieldType argument tags each value so the query layer knows the column kind.
                // Here the order and program id are passed as strings but tagged as integers.
                Details.Add("GroupOrder", "0", FieldType.Integer);
                Details.Add("ProgramId", ProgramId.ToString(), FieldType.Integer);
                Details.Add("Deleted", "false", FieldType.Boolean);
                var Result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "ObjectGroups", Details, "ObjectGroupId");
                return Convert.ToInt32(Result.ResultId);
            }
        }
    }

    /// <summary>
    /// Reads the live ObjectDetails rows of one object in DetailOrder and wraps each as a "Detail"
    /// AdvObjectItem. Unlike Open, it does not build a tree or load item events. If there are no
    /// rows, the result is an empty collection rather than null.
    /// </summary>
    public static AdvObjectItems GetObjectItems(AdvUser User, RunOption RunOption, int ObjectId)
    {
        AdvObjectItems Items = new AdvObjectItems();
        using (SqlOption Option = new SqlOption())
        {
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from ObjectDetails where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0) Order by DetailOrder"))
            {
                while (Data.Read())
                {
                    // RowToDetail converts the current row into the DetailList shape that the
                    // AdvObjectItem constructor reads.
                    Items.Add(new AdvObjectItem(User, RunOption, Data.Table.RowToDetail(), "Detail"));
                }
            }
        }
        return Items;
    }

    /// <summary>
    /// Saves one detail row (an element inside an object). A name that is empty gives NotValid, and
    /// one rejected by CheckName gives Error. Names must be unique among siblings that share
    /// ObjectId and ParentId, compared case-insensitively. After a successful insert, the new id is
    /// written back to Item.ObjectDetailId, so a caller can go on to save children that point at
    /// it.
    /// </summary>
    public static SqlResult SaveObjectOrganism(AdvUser User, RunOption RunOption, AdvObjectOrganism Item)
    {
        SqlResult Result = new SqlResult();
        if (string.IsNullOrEmpty(Item.DetailName))
        {
            Result.ResultType = ResultType.NotValid;
            Result.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
            return Result;
        }
        if (!Code.CheckName(Item.DetailName))
        {
            Result.ResultType = ResultType.Error;
            Result.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
            return Result;
        }
        using (SqlOption Option = new SqlOption())
        {
            string sWhere = "and(lower(DetailName)=" + Code.Quote(Item.DetailName.ToLower(), "'") + ")";
            // On update, the item's own id is excluded from the clash check. For example,
            // re-saving detail 42 named "Total" adds ObjectDetailId<>42, so it does not clash with
            // itself.
            if (Item.ObjectDetailId != 0)
            {
                sWhere = sWhere + "and(ObjectDetailId<>" + Item.ObjectDetailId.ToString() + ")";
            }
            // Any non-empty scalar means another live sibling already holds the name, and Exist is
            // returned before anything is written.
            string SearchId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select ObjectDetailId from ObjectDetails where (Deleted=0)and(ObjectId=" + Item.ObjectId.ToString() + ")and(ParentId=" + Item.ParentId.ToString() + ")" + sWhere + "", "ObjectDetailId").Result.ToString();
            if (!string.IsNullOrEmpty(SearchId))
            {
                Result.ResultType = ResultType.Exist;
                Result.ResultMessage = User.Message(Messages.ErrorExistData);
                return Result;
            }
            using (DetailList Details = new DetailList())
            {
                Details.Add("ObjectId", Item.ObjectId, FieldType.Integer);
                Details.Add("ParentId", Item.ParentId, FieldType.Integer);
                // Name and title are trimmed before storage, but the clash check above used the
                // untrimmed name.
                Details.Add("DetailName", Item.DetailName.Trim());
                Details.Add("DetailTitle", Item.DetailTitle.Trim());
                // The DetailType column is filled from Item.ElementId.
                Details.Add("DetailType", Item.ElementId, FieldType.Integer);
                Details.Add("DetailAction", Item.DetailAction);
                Details.Add("DetailValue", Item.DetailValue);
                Details.Add("Deleted", "false", FieldType.Boolean);
                if (Item.ObjectDetailId != 0)
                {
                    // On update the key is added as AutoInc, which identifies the row that
                    // ProUpdate targets. Inserts omit it and take the id from ResultId.
                    Details.Add("ObjectDetailId", Item.ObjectDetailId.ToString(), FieldType.AutoInc);
                    Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "ObjectDetails", Details, "ObjectDetailId");
                }
                else
                {
                    Result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "ObjectDetails", Details, "ObjectDetailId");
                    // ObjectDetailId is written back only on Success, so after a failed insert it
                    // stays 0 and a retry inserts again.
                    if (Result.ResultType == ResultType.Success)
                    {
                        Item.ObjectDetailId = (int)Result.ResultId;
                    }
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Appends one ObjectHistories row holding a snapshot value (usually JSON) together with the
    /// acting user, weblog and history type. The program id is resolved through GetObjectProgram,
    /// which costs one extra query per call when ObjectId is non-zero and yields -1 when it is 0.
    /// </summary>
    public static SqlResult SaveObjectHistory(AdvUser User, RunOption RunOption, int ObjectId, ObjectHistoryType HistoryType, int HistoryDataId, string HistoryName, string HistoryValue)
    {
        var Result = new SqlResult();
        using (DetailList Details = new DetailList())
        {
            Details.Add("ProgramId", AdvObjectControl.GetObjectProgram(User, RunOption, ObjectId), FieldType.Integer);
            Details.Add("ObjectId", ObjectId, FieldType.Integer);
            Details.Add("UserId", User.UserId, FieldType.Integer);
            Details.Add("WeblogId", User.WebLogId, FieldType.Integer);
            Details.Add("HistoryType", (int)HistoryType, FieldType.Integer);
            Details.Add("HistoryDataId", HistoryDataId, FieldType.Integer);
            // The text getdate() is handed to the query layer with FieldType.binary instead of a
            // .NET date; SaveObjectEvent does the same for EventDate.
            Details.Add("HistoryDate", "getdate()", FieldType.binary);
            Details.Add("HistoryName", HistoryName, FieldType.nvarchar);
            Details.Add("HistoryValue", HistoryValue, FieldType.nvarchar);
            Details.Add("Deleted", "0", FieldType.Boolean);
            using (SqlOption Option = new SqlOption())
            {
                // This insert's SqlOption has LogSave set to false; the option is disposed when
                // the block ends.
                Option.LogSave = false;
                Result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "ObjectHistories", Details, "ObjectHistoryId");
            }
        }
        return Result;
    }

    /// <summary>
    /// Adapter from an AdvObjectEvent. EventType is cast to ObjectHistoryType, and EventNote
    /// becomes the stored EventValue.
    /// </summary>
    public static SqlResult SaveObjectEvent(AdvUser User, RunOption RunOption, AdvObjectEvent ObjectEvent)
    {
        return AdvObjectControl.SaveObjectEvent(User,RunOption, ObjectEvent.ObjectId, (ObjectHistoryType)ObjectEvent.EventType, ObjectEvent.EventName, ObjectEvent.EventNote);
    }
   
    /// <summary>
    /// Writes one ObjectEvents row. Unlike SaveObjectHistory, the ProgramId here comes from the
    /// user's current program rather than from the object's own row.
    /// </summary>
    public static SqlResult SaveObjectEvent(AdvUser User, RunOption RunOption, int ObjectId, ObjectHistoryType EventType, string EventName, string EventValue)
    {
        var Result = new SqlResult();
        using (DetailList Details = new DetailList())
        {

            Details.Add("ObjectId", ObjectId, FieldType.Integer);
            Details.Add("UserId", User.UserId, FieldType.Integer);
            Details.Add("WeblogId", User.WebLogId, FieldType.Integer);
            Details.Add("ProgramId", User.Program(RunOption).ProgramId, FieldType.Integer);
            Details.Add("EventType", (int)EventType, FieldType.Integer);
            Details.Add("EventDate", "getdate()", FieldType.binary);
            Details.Add("EventName", EventName, FieldType.nvarchar);
            Details.Add("EventValue", EventValue, FieldType.nvarchar);
            Details.Add("Deleted", "0", FieldType.Boolean);
            using (SqlOption Option = new SqlOption())
            {
                Option.LogSave = false;
                Result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "ObjectEvents", Details, "ObjectEventId");
            }
        }
        return Result;
    }

    public static SqlResult DeleteObjectEvent(AdvUser User, RunOption RunOption, AdvObjectEvent ObjectEvent)
    {
        return new SqlResult();
    }

    /// <summary>
    /// Main save for an object row. Steps in order: resolve the target program, validate the name,
    /// require a unique ObjectCode, require a unique name within the program or program 0, check
    /// the URL, then apply the system/base naming rules. After that it snapshots the old state of
    /// an existing object, writes the row, grants default access on insert, and optionally
    /// refreshes the registries. Each failed check returns at once, before any write.
    /// </summary>
    public static SqlResult SaveObject(AdvUser User, RunOption RunOption, AdvObject Object, bool ReNew = false)
    {
        int ProgramId = Object.ProgramId;
        // Code.UserProgram stands for the current user's program. For example, an object saved
        // with that marker is stored under User.ProgramId.
        if (Object.ProgramId == Code.UserProgram)
        {
            ProgramId = User.ProgramId;
        }
        // Types at or below zero override the step above. Such an object keeps Platform.PlatformId
        // only when its own ProgramId already equals it, and otherwise goes to program 0. This
        // test reads Object.ProgramId, not the value resolved above. A ObjectType -1 object
        // carrying Code.UserProgram therefore ends in program 0 unless that marker equals the
        // platform id.
        if (Object.ObjectType <= 0)
        {
            if (Object.ProgramId == Platform.PlatformId)
            {
                ProgramId = Platform.PlatformId;
            }
            else
            {
                ProgramId = 0;
            }
        }
        SqlResult Result = new SqlResult();
        if (string.IsNullOrEmpty(Object.ObjectName))
        {
            Result.ResultType = ResultType.NotValid;
            Result.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
            return Result;
        }
        if (!Code.CheckName(Object.ObjectName))
        {
            Result.ResultType = ResultType.Error;
            Result.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
            return Result;
        }
        using (SqlOption Option = new SqlOption())
        {
            ActionMessage ActMessage;
            // GuidCode checks the Objects table for another row with the same ObjectCode,
            // excluding this ObjectId. On a clash the ActMessage result type is returned, with the
            // code appended to the message.
            using (GuidCode CheckCode = new GuidCode("Objects", Object.ObjectCode))
            {
                if (CheckCode.CheckExist(User, RunOption, "ObjectId", (int)Object.ObjectId, "ObjectCode", out ActMessage) == false)
                {
                    Result.ResultType = ActMessage.ResultType; Result.ResultMessage = User.Message(ActMessage.Message) + " " + User.Message(Messages.ErrorExistCode) + " " + Object.ObjectCode;
                    return Result;
                }
            }
            // Check name and programid exist
            using (AdvData SearchData = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select ObjectId from Objects where (ObjectId!=" + Object.ObjectId.ToString() + ")and(ObjectName=" + Code.Quote(Object.ObjectName, "'") + ")and((ProgramId=" + ProgramId.ToString() + ")or(ProgramId=0))and(Deleted=0)"))
            {
                // A live object with the same name, other than this one, blocks the save whether
                // it sits in the resolved program or in program 0, so names in program 0 are
                // reserved across all programs.
                if (SearchData.Empty() == false)
                {
                    Result.ResultType = ResultType.Exist;
                    Result.ResultMessage = User.Message(Messages.ErrorExistData) + "ObjectName:" + Object.ObjectName;
                    return Result;
                }
            };
            // check url exist 
            if (string.IsNullOrEmpty(Object.GetObjectUrl(RunOption,false)) == false)
            {
                // The format check only runs when GetObjectUrl(RunOption,false) is non-empty. An
                // object with no URL skips both this check and the uniqueness check.
                if (Code.CheckUrl(Object.GetObjectUrl(RunOption,false)) == false)
                {
                    Result.ResultType = ResultType.Error;
                    Result.ResultMessage = User.Message(Messages.ErrorValidateEmail);
                    return Result;
                }
                // URL uniqueness covers all programs: any live object other than this one with the
                // same stored ObjectUrl gives Exist.
                using (AdvData SearchData = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select ObjectId from Objects where (ObjectId!=" + Object.ObjectId.ToString() + ")and(ObjectUrl=" + Code.Quote(Object.ObjectUrl, "'") + ")and(Deleted=0)"))
                {
                    if (SearchData.Empty() == false)
                    {
                        Result.ResultType = ResultType.Exist;
                        Result.ResultMessage = User.Message(Messages.ErrorExistUrl);
                        return Result;
                    }
                };
            }
            // Check for system type
            if (Object.ObjectType < 0)
            {
                // For system objects (negative type) the name must be legitimate for the platform.
                // For Web, the name must either match a PlatformObject enum name, compared
                // case-insensitively, or be registered in Application.Actions for the resolved
                // program. A registered item whose ActType list lacks ActionType.Base is rejected
                // with ErrorObjectIsNotBase.
                if (Object.ObjectPlatform == ObjectPlatform.Web)
                {
                    // Enum.GetNames gives the member names, and the OrdinalIgnoreCase comparer
                    // makes the match ignore case, whatever the ToLower call does.
                    var Names = Enum.GetNames(typeof(PlatformObject)).ToList();;
                    if (Names.Contains(Object.ObjectName.ToLower(), StringComparer.OrdinalIgnoreCase) == false)
                    {
                        ActionItem Item = Application.Actions[ProgramId,Object.ObjectName];
                        // A name that is neither an enum member nor a registered action cannot be
                        // a system object.
                        if (Item == null)
                        {
                            Result.ResultType = ResultType.Error;
                            Result.ResultMessage = User.Message(Messages.ErrorObjectIsNotSystemic);
                            return Result;
                        }
                        else
                        {
                            // A registered item with a null ActType list is accepted as a system
                            // object; only a non-null list must contain Base.
                            if (Item.ActType != null)
                            {
                                if (Array.IndexOf(Item.ActType,ActionType.Base)== -1)
                                {
                                    Result.ResultType = ResultType.Error;
                                    Result.ResultMessage = User.Message(Messages.ErrorObjectIsNotBase);
                                    return Result;
                                }
                            }
                        }
                    }
                }
                else if (Object.ObjectPlatform == ObjectPlatform.WebService)
                {
                    // Web services have no enum shortcut, and a missing item, a null ActType or an
                    // ActType without Base each reject the save.
                    ActionItem Item = Application.WebServices[ProgramId,Object.ObjectName];
                    if (Item == null || Item.ActType == null || Array.IndexOf(Item.ActType, ActionType.Base) == -1)
                    {
                        Result.ResultType = ResultType.Error;
                        Result.ResultMessage = User.Message(Messages.ErrorServiceIsNotBase);
                        return Result;
                    }
                }
                else 
                {
                    // Every platform other than Web and WebService, including WebApp and WebFrame,
                    // is checked against PlatformAppObject names and the Application.WebApps
                    // registry, with the same accept rules as Web.
                    var Names = Enum.GetNames(typeof(PlatformAppObject)).ToList();;
                    if (Names.Contains(Object.ObjectName.ToLower(), StringComparer.OrdinalIgnoreCase) == false)
                    {
                        ActionItem Item = Application.WebApps[ProgramId,Object.ObjectName];
                        if (Item == null)
                        {
                            Result.ResultType = ResultType.Error;
                            Result.ResultMessage = User.Message(Messages.ErrorObjectIsNotSystemic);
                            return Result;
                        }
                        else
                        {
                            if (Item.ActType != null)
                            {
                                if (Array.IndexOf(Item.ActType, ActionType.Base) == -1)
                                {
                                    Result.ResultType = ResultType.Error;
                                    Result.ResultMessage = User.Message(Messages.ErrorObjectIsNotBase);
                                    return Result;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // For normal objects (type zero or above) the rule is reversed: the name must not
                // belong to a platform object. For Web, a PlatformObject enum name or a registered
                // action marked Base returns Exist with ErrorObjectIsBase.
                if (Object.ObjectPlatform == ObjectPlatform.Web)
                {
                    ActionItem BaseItem = Application.Actions[ProgramId, Object.ObjectName];
                    var Names = Enum.GetNames(typeof(PlatformObject)).ToList(); ;
                    if (Names.Contains(Object.ObjectName.ToLower(), StringComparer.OrdinalIgnoreCase) == true || (BaseItem != null && BaseItem.ActType != null && Array.IndexOf(BaseItem.ActType, ActionType.Base) >= 0))
                    {
                        Result.ResultType = ResultType.Exist;
                        Result.ResultMessage = User.Message(Messages.ErrorObjectIsBase);
                        return Result;
                    }
                }
                else if (Object.ObjectPlatform == ObjectPlatform.WebService)
                {
                    ActionItem Item = Application.WebServices[ProgramId, Object.ObjectName];
                    // For web services only the registry is consulted. An item marked Base returns
                    // Error with ErrorServiceIsBase, while an unregistered name or a null ActType
                    // passes.
                    if (Item != null)
                    {
                        if (Item.ActType != null)
                        {
                            if (Array.IndexOf(Item.ActType, ActionType.Base) != -1)
                            {
                                Result.ResultType = ResultType.Error;
                                Result.ResultMessage = User.Message(Messages.ErrorServiceIsBase);
                                return Result;
                            }
                        }
                    }
                }
                else 
                {
                    // App-like platforms are rejected when the name is a PlatformAppObject member
                    // or a registered WebApps item marked Base.
                    ActionItem Item = Application.WebApps[ProgramId, Object.ObjectName];
                    var Names = Enum.GetNames(typeof(PlatformAppObject)).ToList();
                    if (Names.Contains(Object.ObjectName.ToLower(), StringComparer.OrdinalIgnoreCase) == true 
                        || (Item != null && Item.ActType != null && Array.IndexOf(Item.ActType, ActionType.Base) >= 0))
                    {
                    Result.ResultType = ResultType.Error;
                        Result.ResultMessage = User.Message(Messages.ErrorAppIsBase);
                        return Result;
                    }
                }
            }
            // Ids 0 and -1 both mean "new object"; only an existing object gets a history snapshot
            // of its incoming values before the write. The serialization message is not checked,
            // so a failed ObjectToJson still records its empty string.
            if (Object.ObjectId != 0 && Object.ObjectId != -1)
            {
                string HistoryValue = AdvObjectControl.ObjectToJson(User, RunOption, Object, out ActMessage);
                SaveObjectHistory(User, RunOption, Object.ObjectId,ObjectHistoryType.Object, Object.ObjectId, "Object", HistoryValue);
                
            }
            using (DetailList Details = new DetailList())
            {
                // The resolved ProgramId is stored, not Object.ProgramId, so the program rules
                // above decide where the row lands.
                Details.Add("ProgramId", ProgramId.ToString(),FieldType.Integer);
                Details.Add("ObjectParent", Object.ObjectParent.ToString(), FieldType.Integer);
                Details.Add("ObjectName", Object.ObjectName.Trim());
                // A null title or value is left out of the column list, not written as empty.
                if (Object.ObjectTitle != null)
                {
                    Details.Add("ObjectTitle", Object.ObjectTitle.ToString());
                }
                // A blank code gets a fresh GUID that is also written back to Object, so the
                // caller and later child saves see the stored code.
                if (string.IsNullOrEmpty(Object.ObjectCode))
                {
                    Object.ObjectCode = Code.GetGuid(0);
                }
                Details.Add("ObjectCode", Object.ObjectCode, FieldType.nvarchar);
                Details.Add("ObjectHash", Object.ObjectHash, FieldType.nvarchar);
                Details.Add("ObjectType", Object.ObjectType, FieldType.Integer);
                Details.Add("ObjectStructure", Object.ObjectStructure, FieldType.nvarchar);
                Details.Add("ObjectPlatform", (int)Object.ObjectPlatform, FieldType.Integer);
                Details.Add("ObjectModel", Object.ObjectModel, FieldType.Integer);
                Details.Add("ObjectSecurity", (int)Object.ObjectSecurity, FieldType.Integer);
                Details.Add("ObjectGroup", Object.ObjectGroup, FieldType.Integer);
                Details.Add("ObjectCategory", Object.ObjectCategory, FieldType.Integer);
                Details.Add("ObjectQuery", Object.ObjectQuery, FieldType.nvarchar);
                Details.Add("ObjectImg", Object.ObjectImg, FieldType.nvarchar);
                if (Object.ObjectValue != null)
                {
                    Details.Add("ObjectValue", Object.ObjectValue.ToString());
                }
                Details.Add("ObjectCss", Object.ObjectCss, FieldType.nvarchar);
                Details.Add("ObjectJava", Object.ObjectJava, FieldType.nvarchar);
                Details.Add("ObjectContent", Object.ObjectContent, FieldType.nvarchar);
                Details.Add("ObjectUrl", Object.ObjectUrl, FieldType.nvarchar);
                Details.Add("ObjectNote", Object.ObjectNote, FieldType.nvarchar);
                Details.Add("ObjectOrder", Object.ObjectOrder, FieldType.Integer);
                Details.Add("ObjectNormal", Object.ObjectNormal, FieldType.Boolean);
                Details.Add("ObjectSystem", Object.ObjectSystem, FieldType.Boolean);
                Details.Add("ObjectBase", Object.ObjectBase, FieldType.Boolean);
                Details.Add("ObjectDevelop", Object.ObjectDevelop, FieldType.Boolean);
                Details.Add("ObjectAdmin", Object.ObjectAdmin, FieldType.Boolean);
                Details.Add("ObjectHidden", Object.ObjectHidden, FieldType.Boolean);
                Details.Add("ObjectTools", Object.ObjectTools, FieldType.Boolean);
                Details.Add("ObjectObject", Object.ObjectObject);
                Details.Add("ObjectNotification", Object.ObjectNotification);
                Details.Add("ObjectSearch", Object.ObjectSearch, FieldType.Boolean);
                Details.Add("ObjectSiteMap", Object.ObjectSiteMap, FieldType.Boolean);
                // The ObjectOption column carries the ObjectSetting property; Load and
                // ObjectToJson use the same mapping, so the pairing must stay in step across all
                // three.
                Details.Add("ObjectOption", Object.ObjectSetting, FieldType.Boolean);
                Details.Add("ObjectWidget", Object.ObjectWidget, FieldType.Boolean);
                Details.Add("ObjectSpecial", Object.ObjectSpecial, FieldType.Integer);
                Details.Add("ObjectDebug", Object.ObjectDebug, FieldType.Boolean);
                Details.Add("ObjectSecure", Object.ObjectSecure, FieldType.Boolean);
                Details.Add("ShowPage", Object.ShowPage, FieldType.Boolean);
                Details.Add("ObjectThemes", Object.ObjectThemes, FieldType.Integer);
                Details.Add("ObjectTheme", Object.ObjectTheme, FieldType.nvarchar);
                Details.Add("ObjectCache", (int)Object.ObjectCache, FieldType.Integer);
                Details.Add("ObjectHelpType", Object.ObjectHelpType, FieldType.Integer);
                Details.Add("ObjectHelp", Object.ObjectHelp, FieldType.nvarchar);
                Details.Add("ObjectBoardingType", Object.ObjectBoardingType, FieldType.Integer);
                Details.Add("ObjectBoarding", Object.ObjectBoarding);
                Details.Add("ObjectGlobal", Object.ObjectGlobal, FieldType.Boolean);
                Details.Add("ObjectSecure", Object.ObjectSecure, FieldType.Boolean);
                Details.Add("ObjectTrust", Object.ObjectTrust, FieldType.Boolean);
                // A status of 0 is stored as 1; any non-zero status is kept as given.
                if (Object.ObjectStatus != 0)
                {
                    Details.Add("ObjectStatus", Object.ObjectStatus, FieldType.Integer);
                }
                else
                {
                    Details.Add("ObjectStatus", "1", FieldType.Integer);
                }
                Details.Add("Deleted", "false", FieldType.Boolean);
                // The same 0 / -1 test as the history step chooses ProUpdate against the existing
                // row or ProInsert of a new one.
                if (Object.ObjectId != 0 && Object.ObjectId != -1)
                {
                    Details.Add("ObjectId", Object.ObjectId, FieldType.AutoInc);
                    Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "Objects", Details, "ObjectId");
                }
                else
                {
                    Result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "Objects", Details, "ObjectId");
                    // ObjectId is taken from ResultId before the success check, so callers such as
                    // ImportObject read the new id straight from the object.
                    Object.ObjectId = Convert.ToInt32(Result.ResultId);
                    if (Result.ResultType == ResultType.Success)
                    {
                        // Only a new object with no UserAccess row gets the default grant: UserId
                        // 1 receives view, insert, edit and delete on it under the resolved
                        // program.
                        if (User.Business(RunOption).Query().ExistRecord(User, RunOption, Option, "UserAccess", "ObjectId", Object.ObjectId.ToString()) == false)
                        {
                            using (DetailList Access = new DetailList())
                            {
                                Access.Add("ObjectId", Object.ObjectId,FieldType.Integer);
                                Access.Add("ProgramId", ProgramId, FieldType.Integer);
                                Access.Add("UserId", "1",FieldType.Integer);
                                Access.Add("CanView", true, FieldType.Boolean);
                                Access.Add("CanInsert", true, FieldType.Boolean);
                                Access.Add("CanEdit", true, FieldType.Boolean);
                                Access.Add("CanDelete", true, FieldType.Boolean);
                                Access.Add("Deleted", false, FieldType.Boolean);
                                User.Business(RunOption).Query().ProInsert(User,RunOption,Option,"UserAccess", Access,"UserAccessId");
                            }
                        }
                    }
                }
                // With ReNew, base objects are reloaded through RenewBase (platform program), and
                // all others through Renew under the resolved ProgramId, so the in-memory
                // registries match the saved row.
                if (ReNew)
                {
                    if (Object.ObjectBase)
                    {
                        AdvObjectControl.RenewBase(User, RunOption, Object.ObjectId, true);
                    }
                    else
                    {
                        AdvObjectControl.Renew(User, RunOption, ProgramId, Object.ObjectId, true);
                    }
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Touches the stored object after a change. When IsUpdate is false it does nothing and returns
    /// false. Otherwise it sets UpdateDate to now and empties ObjectHash; if that succeeds and the
    /// program is loaded in Application.Programs, it bumps the program edition through
    /// ProgramHandler. A failure at either step logs a warning and returns false.
    /// </summary>
    private static bool UpdateObject(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, bool IsUpdate)
    {
        if (IsUpdate)
        {
            SqlResult Result;
            using (SqlOption Option = new SqlOption())
            {
                using (DetailList Details = new DetailList())
                {
                    Details.Add("ObjectId", ObjectId,FieldType.AutoInc);
                    Details.Add("UpdateDate", DateTime.Now,FieldType.DateTime);
                    Details.Add("ObjectHash", "", FieldType.nvarchar);
                    Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option , "Objects", Details, "ObjectId");
                }
            }
            if (Result.ResultType == ResultType.Success)
            {
                // If the program is not loaded, the edition step is skipped and Result still holds
                // the row update's outcome.
                if (Application.Programs[ProgramId] != null)
                { 
                    Result = ProgramHandler.UpdateEdition(User, RunOption, Application.Programs[ProgramId]); 
                }
            }
            if (Result.ResultType != ResultType.Success)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.None, Application.Title(Titles.Renew), User.Message(Messages.ErrorFindItem) + "Field", User.Message(Messages.ErrorFindItem) + "ObjectPlatform in ObjectsInfo");
                return false;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Reloads one object into memory after its row has changed. It stamps the row through
    /// UpdateObject, reads it back, and renews the registry that matches its ObjectPlatform. It
    /// then clears the application cache and any cached accesses on the matching action, and
    /// returns what InitialObject reports. ObjectId 0, or a row that cannot be read, gives false.
    /// </summary>
    public static bool Renew(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, bool IsUpdate)
    {
        if (ObjectId != 0)
        {
            // UpdateObject's boolean is ignored, so a failed stamp or edition bump does not stop
            // the reload.
            UpdateObject(User, RunOption, ProgramId, ObjectId,IsUpdate); 
            using (AdvData Data = ObjectControl.LoadObject(User,RunOption,ObjectId))
            {
                if (Data.Read())
                {
                    int PlatForm = 0;
                    // A missing ObjectPlatform column is logged and leaves PlatForm at 0. A value
                    // that does not parse also ends as 0, because TryParse writes 0 on failure.
                    if (Data["ObjectPlatform"] != null)
                    {
                        int.TryParse(Data["ObjectPlatform"].ToString(), out PlatForm);
                    }
                    else
                    {
                        Application.Savelog(User, RunOption, LogType.Warning, ResultType.None, Application.Title(Titles.Renew), User.Message(Messages.ErrorFindItem) + "Field", User.Message(Messages.ErrorFindItem) + "ObjectPlatform in ObjectsInfo");
                    }
                    // The registry is chosen by platform number. WebService, WebApp and WebFrame
                    // have their own registries, and every other value, including Web, renews
                    // Application.Actions under the given program and the stored ObjectName.
                    switch (PlatForm)
                    {
                        case (int)ObjectPlatform.WebService:
                            Application.WebServices.Renew(ProgramId, Data["ObjectName"].ToString());
                            break;
                        case (int)ObjectPlatform.WebApp:
                            Application.WebApps.Renew(ProgramId, Data["ObjectName"].ToString());
                            break;
                        case (int)ObjectPlatform.WebFrame:
                            Application.WebFrames.Renew(ProgramId, Data["ObjectName"].ToString());
                            break;
                        default:
                            Application.Actions.Renew(ProgramId, Data["ObjectName"].ToString());
                            break;
                    }
                    // The whole cache is cleared, not just this object's entries, so after a renew
                    // every cached entry must be recomputed.
                    Application.Cache.Clear();
                    ActionItem Item = Application.Actions.GetByObjectId(ObjectId);
                    if (Item != null)
                    {
                        // The action is looked up by ObjectId in Actions whatever the platform;
                        // only its Accesses list is emptied, and the item itself stays.
                        if (Item.Accesses != null)
                        {
                            Item.Accesses.Clear();
                        }
                    }
                    return Application.InitialObject(User,RunOption, Data);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Drops an object from the registry that matches its platform, keyed by Object.ProgramId and
    /// ObjectName, then clears the application cache. Database rows are untouched. It returns false
    /// only for a null Object and true otherwise.
    /// </summary>
    public static bool Remove(AdvUser User, RunOption RunOption,AdvObject Object)
    {
        if (Object != null)
        {
            switch (Object.ObjectPlatform)
            {
                case ObjectPlatform.WebService:
                    Application.WebServices.Remove(Object.ProgramId, Object.ObjectName);
                    break;
                case ObjectPlatform.WebApp:
                    Application.WebApps.Remove(Object.ProgramId, Object.ObjectName);
                    break;
                case ObjectPlatform.WebFrame:
                    Application.WebFrames.Remove(Object.ProgramId, Object.ObjectName);
                    break;
                default:
                    Application.Actions.Remove(Object.ProgramId, Object.ObjectName);
                    break;
            }
            Application.Cache.Clear();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Base objects are stamped under Platform.PlatformId, so the platform program's edition is the
    /// one bumped, and then they are reloaded through InitialBaseObject. ObjectId 0 returns false
    /// with no work done.
    /// </summary>
    public static bool RenewBase(AdvUser User, RunOption RunOption, int ObjectId, bool IsUpdate)
    {
        if (ObjectId != 0)
        {
            UpdateObject(User, RunOption, Platform.PlatformId, ObjectId, IsUpdate);
            return Application.InitialBaseObject(User, RunOption, ObjectId);
        }
        return false;
    }

    /// <summary>
    /// Removes an object: ProDelete on the Objects row, then deleted=1 on its rows in nine related
    /// tables (details, menus, options, filters, rules, helps, settings, histories, logs). The
    /// soft-delete updates run whatever the ProDelete outcome, and the returned SqlResult only
    /// reflects the ProDelete. In-memory registries are not touched here; Remove does that.
    /// </summary>
    public static SqlResult DeleteObject(AdvUser User, RunOption RunOption, AdvObject Object)
    {
        var Result = new SqlResult();
        using (DetailList Details = new DetailList())
        {
            using (SqlOption Option = new SqlOption())
            {
                Details.Add("ObjectId", Object.ObjectId,FieldType.AutoInc);
                Result = User.Business(RunOption).Query().ProDelete(User, RunOption, Option, "Objects", Details, "ObjectId");
                User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Update ObjectDetails set deleted=1 where ObjectId=" + Object.ObjectId.ToString());
                User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Update ObjectMenus set deleted=1 where ObjectId=" + Object.ObjectId.ToString());
                User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Update ObjectOptions set deleted=1 where ObjectId=" + Object.ObjectId.ToString());
                User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Update ObjectFilters set deleted=1 where ObjectId=" + Object.ObjectId.ToString());
                User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Update ObjectRules set deleted=1 where ObjectId=" + Object.ObjectId.ToString());
                User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Update ObjectHelps set deleted=1 where ObjectId=" + Object.ObjectId.ToString());
                User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Update ObjectSettings set deleted=1 where ObjectId=" + Object.ObjectId.ToString());
                User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Update ObjectHistories  set deleted=1 where ObjectId=" + Object.ObjectId.ToString());
                User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Update ObjectLogs set deleted=1 where ObjectId=" + Object.ObjectId.ToString());
            }
        }
        return Result;
    }

    /// <summary>
    /// Saves an object type. An empty name returns NotValid with no message. A name that clashes
    /// case-insensitively with another live type returns Exist. A history snapshot is written with
    /// ObjectId 0, and an id above zero updates while anything else inserts. On a successful insert
    /// the new id is written back to ObjectType.ObjectTypeId.
    /// </summary>
    public static SqlResult SaveObjectType(AdvUser User,RunOption RunOption, AdvObjectType ObjectType)
    {
        var Result = new SqlResult();
        if (ObjectType.ObjectTypeName == "")
        {
            Result.ResultType = ResultType.NotValid;
            return Result;
        }
        using (SqlOption Option = new SqlOption())
        {
            string sWhere = "and(lower(ObjectTypeName)=" + Code.Quote(ObjectType.ObjectTypeName.ToLower(), "'") + ")";
            // The self-exclusion uses the id's text. For example, id 7 adds ObjectTypeId<>7, while
            // any non-zero id, including -1, adds a clause that can only exclude that id.
            if (ObjectType.ObjectTypeId.ToString() != "0")
            {
                sWhere = sWhere + "and(ObjectTypeId<>" + ObjectType.ObjectTypeId.ToString() + ")";
            }
            string SearchId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select ObjectTypeId from ObjectTypes where (Deleted=0)" + sWhere + "", "ObjectTypeId").Result.ToString();
            if (!string.IsNullOrEmpty(SearchId))
            {
                Result.ResultType = ResultType.Exist;
                Result.ResultMessage = User.Message(Messages.ErrorExistData);
                return Result;
            }
            // The history result is overwritten by the save below, so a failed snapshot does not
            // stop the save.
            Result = AdvObjectControl.SaveObjectHistory(User,RunOption, 0, ObjectHistoryType.ObjectType, ObjectType.ObjectTypeId, ObjectType.ObjectTypeName, ObjectType.ToJson());
            using (DetailList Details = new DetailList())
            {
                Details.Add("ObjectPlatform", ObjectType.ObjectPlatform, FieldType.Integer);
                Details.Add("ObjectTypeCode", ObjectType.ObjectTypeCode);
                Details.Add("ObjectTypeName", ObjectType.ObjectTypeName, FieldType.nvarchar);
                Details.Add("ObjectTypeOption", ObjectType.ObjectTypeOption, FieldType.nvarchar);
                Details.Add("ObjectTypeOrder", ObjectType.ObjectTypeOrder, FieldType.Integer);
                Details.Add("UpdateDate", ObjectType.UpdateDate, FieldType.DateTime);
                Details.Add("ObjectTypeStatus", ObjectType.ObjectTypeStatus, FieldType.Integer);
                Details.Add("Deleted", false, FieldType.Boolean);
                // Only a positive id is treated as an existing row, so 0 and negative ids both
                // insert.
                if (ObjectType.ObjectTypeId >0)
                {
                    Details.Add("ObjectTypeId", ObjectType.ObjectTypeId, FieldType.AutoInc);
                    Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "ObjectTypes", Details, "ObjectTypeId");
                }
                else
                {
                    Result = User.Business(RunOption).Query().ProInsert(User,RunOption,Option,"ObjectTypes", Details,"");
                    if (Result.ResultType == ResultType.Success)
                    {
                        ObjectType.ObjectTypeId = (int) Result.ResultId;
                    }
                }
            }
        }
        return Result;

    }

    /// <summary>
    /// Deletes an object type only when no live object uses it. The count comes back as text and
    /// any value other than "0" returns ExistChild. For example, three objects of the type give "3"
    /// and nothing is deleted. An empty ObjectTypeId key skips the delete and returns the default
    /// SqlResult.
    /// </summary>
    public static SqlResult DeleteObjectType(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var Result = new SqlResult();
        using (SqlOption Option = new SqlOption())
        {
            using (DetailList Details = new DetailList())
            {
                string Count = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select Count(1) as ACount from Objects where (ObjectType='" + BaseDetail["ObjectTypeId"].ToString().Replace("'", "''") + "')and(Deleted=0)", "ACount").Result.ToString();
                if (Count != "0")
                {
                    Result.ResultType = ResultType.ExistChild;
                    return Result;
                }
                if (!BaseDetail.IsNullOrEmpty("ObjectTypeId"))
                {
                    Details.Add("ObjectTypeId", BaseDetail["ObjectTypeId"].ToString(), FieldType.AutoInc);
                    Result = User.Business(RunOption).Query().ProDelete(User, RunOption, Option, "ObjectTypes", Details, "ObjectTypeId");
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Saves an object group. The clash check is a case-insensitive name match among live groups of
    /// the ProgramId argument, excluding the group's own id. The row itself is written with
    /// ObjectGroup.ProgramId and ObjectGroup.Deleted. The check and the write run in separate
    /// SqlOption scopes, with the history snapshot between them.
    /// </summary>
    public static SqlResult SaveObjectGroup(AdvUser User, RunOption RunOption, AdvObjectGroup ObjectGroup, int ProgramId)
    {
        var Result = new SqlResult();
        if (ObjectGroup.Name == "")
        {
            Result.ResultType = ResultType.NotValid;
            return Result;
        }
        string sWhere = "and(lower(GroupName)=" + Code.Quote(ObjectGroup.Name.ToLower(), "'") + ")";
        if (ObjectGroup.Id.ToString() != "0")
        {
            sWhere = sWhere + "and(ObjectGroupId<>" + ObjectGroup.Id.ToString() + ")";
        }
        using (SqlOption Option = new SqlOption())
        {
            string SearchId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select ObjectGroupId from ObjectGroups where (Deleted=0) and ProgramId=" + ProgramId.ToString() + "" + sWhere, "ObjectGroupId").Result.ToString();
            if (!string.IsNullOrEmpty(SearchId))
            {
                Result.ResultType = ResultType.Exist;
                return Result;
            }
        };
        Result = AdvObjectControl.SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.ObjectGroup, ObjectGroup.Id, ObjectGroup.Name, ObjectGroup.ToJson());
        using (SqlOption Option = new SqlOption())
        {
            using (DetailList Details = new DetailList())
            {
                Details.Add("ProgramId", ObjectGroup.ProgramId, FieldType.Integer);
                Details.Add("ParentId", ObjectGroup.ParentId, FieldType.Integer);
                // A blank group code gets a fresh GUID that is written back onto ObjectGroup, so
                // the caller can read the stored code.
                if (string.IsNullOrEmpty(ObjectGroup.Code))
                {
                    ObjectGroup.Code = Code.GetGuid(0);
                }
                Details.Add("GroupCode", ObjectGroup.Code, FieldType.nvarchar);
                Details.Add("GroupName", ObjectGroup.Name, FieldType.nvarchar);
                Details.Add("GroupTitle", ObjectGroup.Title, FieldType.nvarchar);
                Details.Add("GroupCode", ObjectGroup.Code, FieldType.nvarchar);
                Details.Add("GroupOrder", ObjectGroup.Order, FieldType.Integer);
                Details.Add("GroupStatus", ObjectGroup.Status, FieldType.Integer);
                Details.Add("UpdateDate", ObjectGroup.UpdateDate, FieldType.DateTime);
                Details.Add("Deleted", ObjectGroup.Deleted, FieldType.Boolean);
                // A positive Id updates the row. Otherwise it inserts and, on success, copies the
                // new ResultId into ObjectGroup.Id.
                if (ObjectGroup.Id > 0)
                {
                    Details.Add("ObjectGroupId", ObjectGroup.Id, FieldType.AutoInc);
                    Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "ObjectGroups", Details, "ObjectGroupId");
                }
                else
                {
                    Result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "ObjectGroups", Details, "");
                    if (Result.ResultType == ResultType.Success)
                    {
                        ObjectGroup.Id = (int)Result.ResultId;
                    }
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Deletes a group only when no live object references it; any count other than "0" returns
    /// ExistChild. An empty ObjectGroupId key returns the default SqlResult with nothing deleted.
    /// </summary>
    public static SqlResult DeleteObjectGroup(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var Result = new SqlResult();
        using (DetailList Details = new DetailList())
        {
            using (SqlOption Option = new SqlOption())
            {
                string Count = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select Count(1) as ACount from Objects where (ObjectGroup='" + BaseDetail["ObjectGroupId"].ToString().Replace("'", "''") + "')and(Deleted=0)", "ACount").Result.ToString();
                if (Count != "0")
                {
                    Result.ResultType = ResultType.ExistChild;
                    return Result;
                }
                if (!BaseDetail.IsNullOrEmpty("ObjectGroupId"))
                {
                    Details.Add("ObjectGroupId", BaseDetail["ObjectGroupId"].ToString(), FieldType.AutoInc);
                    Result = User.Business(RunOption).Query().ProDelete(User, RunOption, Option, "ObjectGroups", Details, "ObjectGroupId");
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Saves an object category. Validation matches SaveObject: an empty name gives NotValid and a
    /// name rejected by CheckName gives Error. The clash check is case-insensitive within the
    /// ProgramId argument. A history snapshot is taken with ObjectId 0, then the row is updated
    /// when its id is positive and inserted otherwise. A new id and a generated code are written
    /// back to ObjectCategory.
    /// </summary>
    public static SqlResult SaveObjectCategory(AdvUser User, RunOption RunOption, AdvObjectCategory ObjectCategory, int ProgramId)
    {
        var Result = new SqlResult();
        if (string.IsNullOrEmpty(ObjectCategory.CategoryName))
        {
            Result.ResultType = ResultType.NotValid;
            Result.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
            return Result;
        }
        if (!Code.CheckName(ObjectCategory.CategoryName))
        {
            Result.ResultType = ResultType.Error;
            Result.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
            return Result;
        }
        string sWhere = "and(lower(CategoryName)=" + Code.Quote(ObjectCategory.CategoryName.ToLower(), "'") + ")";
        // The own id is excluded only when its text is not "0", so a new category (id 0) is
        // compared against every live category of the program.
        if (ObjectCategory.ObjectCategoryId.ToString() != "0")
        {
            sWhere = sWhere + "and(ObjectCategoryId<>" + ObjectCategory.ObjectCategoryId.ToString() + ")";
        }
        using (SqlOption Option = new SqlOption())
        {
            string SearchId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select ObjectCategoryId from ObjectCategories where (Deleted=0) and ProgramId=" + ProgramId.ToString() + "" + sWhere, "ObjectCategoryId").Result.ToString();
            if (!string.IsNullOrEmpty(SearchId))
            {
                Result.ResultType = ResultType.Exist;
                Result.ResultMessage = User.Message(Messages.ErrorExistData);
                return Result;
            }
        };
        Result = AdvObjectControl.SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.ObjectCategory, ObjectCategory.ObjectCategoryId, ObjectCategory.CategoryName, ObjectCategory.ToJson());
        using (SqlOption Option = new SqlOption())
        {
            using (DetailList Details = new DetailList())
            {
                Details.Add("ProgramId", ObjectCategory.ProgramId,FieldType.Integer);
                Details.Add("CategoryType", ObjectCategory.CategoryType, FieldType.Integer);
                if (string.IsNullOrEmpty(ObjectCategory.CategoryCode))
                {
                    ObjectCategory.CategoryCode = Code.GetGuid(0);
                }
                Details.Add("CategoryCode", ObjectCategory.CategoryCode, FieldType.nvarchar);
                Details.Add("CategoryName", ObjectCategory.CategoryName, FieldType.nvarchar);
                Details.Add("CategoryTitle", ObjectCategory.CategoryTitle, FieldType.nvarchar);
                Details.Add("CategoryUrl", ObjectCategory.CategoryUrl, FieldType.nvarchar);
                Details.Add("CategoryNote", ObjectCategory.CategoryNote, FieldType.nvarchar);
                Details.Add("CategoryOrder", ObjectCategory.CategoryOrder, FieldType.Integer);
                Details.Add("UpdateDate", ObjectCategory.UpdateDate, FieldType.DateTime);
                Details.Add("CategoryStatus", ObjectCategory.CategoryStatus, FieldType.Integer);
                if (ObjectCategory.ObjectCategoryId > 0)
                {
                    Details.Add("ObjectCategoryId", ObjectCategory.ObjectCategoryId,FieldType.AutoInc);
                    Result = User.Business(RunOption).Query().ProUpdate(User, RunOption, Option, "ObjectCategories", Details, "ObjectCategoryId");
                }
                else
                {
                    Result = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "ObjectCategories", Details, "");
                    if (Result.ResultType == ResultType.Success)
                    {
                        ObjectCategory.ObjectCategoryId = (int)Result.ResultId;
                    }
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Deletes a category only when no live object references it; any count other than "0" returns
    /// ExistChild. An empty ObjectCategoryId key returns the default SqlResult with nothing
    /// deleted.
    /// </summary>
    public static SqlResult DeleteObjectCategory(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var Result = new SqlResult();
        using (SqlOption Option = new SqlOption())
        {
            using (DetailList Details = new DetailList())
            {
                string Count = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select Count(1) as ACount from Objects where (ObjectCategory='" + BaseDetail["ObjectCategoryId"].ToString().Replace("'", "''") + "')and(Deleted=0)", "ACount").Result.ToString();
                if (Count != "0")
                {
                    Result.ResultType = ResultType.ExistChild;
                    return Result;
                }
                if (!BaseDetail.IsNullOrEmpty("ObjectCategoryId"))
                {
                    Details.Add("ObjectCategoryId", BaseDetail["ObjectCategoryId"].ToString(), FieldType.AutoInc);
                    Result = User.Business(RunOption).Query().ProDelete(User, RunOption, Option, "ObjectCategories", Details, "ObjectCategoryId");
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Imports an object from JSON text. The text is parsed into a DetailList, a ProgramCode in the
    /// Object section selects the target program when that program is loaded, and LoadFromJson
    /// builds the object. An existing object with the same code is deleted first when Replace is
    /// set; otherwise Exist is returned. The rest is handed to the object overload. Any exception,
    /// including one from a null object, is logged and returned as Error with its message.
    /// </summary>
    public static SqlResult ImportObject(AdvUser User, RunOption RunOption, string Text,bool Replace, int ProgramId)
    {
        try
        {
            using (DetailList Json = JsonParser.ParserDetail(User,RunOption,Text))
            {
                if (Json != null)
                {
                    // Pid defaults to the caller's ProgramId. It changes only when the Object
                    // section carries a ProgramCode that Application.Programs resolves; an unknown
                    // code keeps the default.
                    int Pid = ProgramId;
                    if (Json["Object"] != null)
                    {
                        if (Json["Object"].Detail != null)
                        {
                            if (Json["Object"].Detail["ProgramCode"]!= null)
                            {
                                var SProgram = Application.Programs.GetByCode(Json["Object"].Detail["ProgramCode"].ToString());
                                if (SProgram != null)
                                {
                                    Pid = SProgram.ProgramId;
                                }
                            }
                        }
                    }
                    AdvObject Base = AdvObjectControl.LoadFromJson(User, RunOption, Json);
                    if (!string.IsNullOrEmpty(Base.ObjectCode))
                    {
                        ActionMessage ActMessage;
                        // ObjectId becomes whatever GetByCode returns for the code. Only a
                        // positive value counts as an existing object below.
                        Base.ObjectId = ObjectControl.GetByCode(User, RunOption, Base.ObjectCode, out ActMessage);
                    }
                    // The program chosen above replaces whatever Load derived from the JSON.
                    Base.ProgramId = Pid;
                    if (Base.ObjectId > 0)
                    {
                        if (Replace)
                        {
                            // With Replace, the existing object and its child rows are deleted
                            // before the re-import. A failed delete returns its result type with
                            // the old id.
                            SqlResult Result = DeleteObject(User, RunOption, Base);
                            if (Result.ResultType != ResultType.Success)
                            {
                                return new SqlResult(Result.ResultType, Base.ObjectId, Result.ResultMessage);
                            }
                        }
                        else
                        {
                            return new SqlResult(ResultType.Exist, -1, User.Message(Messages.ErrorExistCode));
                        }
                    }
                    // Setting -1 tells SaveObject to insert, even though the overload below
                    // repeats the lookup by code and name and may set a different id.
                    Base.ObjectId = -1;
                    SqlResult Result1 = AdvObjectControl.ImportObject(User, RunOption, Base, Replace);
                    if (Result1.ResultType == ResultType.Success)
                    {
                        // On success the id returned is the one the overload left on
                        // Base.ObjectId, not Result1.ResultId.
                        return new SqlResult(Result1.ResultType, Base.ObjectId, Result1.ResultMessage);
                    }
                    else
                    {
                        return Result1;
                    }
                }
                else
                {
                    Application.Savelog(User,RunOption, LogType.Error, ResultType.None, "Import Object", "Error Import Data", "Json");
                    return new SqlResult(ResultType.Error, -1, "");
                }
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "Import Object", "Error Import Data", ex.Message);
            return new SqlResult(ResultType.Error, -1, ex.Message);
        }
    }

    /// <summary>
    /// Saves an imported AdvObject with its full child set. A code is looked up by code and name: a
    /// found object is rejected without Replace, or reused so SaveObject updates it; NotExist goes
    /// on; any other lookup result aborts. With no code, Replace is refused and otherwise a GUID is
    /// generated. Model and parent are then reset to 0 and the object saved. Each child collection
    /// is cleared and rewritten under the saved ObjectId.
    /// </summary>
    public static SqlResult ImportObject(AdvUser User, RunOption RunOption, AdvObject Object, bool Replace)
    {
        try
        {
            if (Object != null)
            {
                var Result = new SqlResult();
                // Check if object exist
                if (!string.IsNullOrEmpty(Object.ObjectCode))
                {
                    ActionMessage ActMessage;
                    // GetByCode sets ObjectId on every path. On NotExist the value it returns is
                    // what SaveObject uses to choose between insert and update.
                    Object.ObjectId = ObjectControl.GetByCode(User, RunOption, Object.ObjectCode,Object.ObjectName, out ActMessage);
                    if (ActMessage.ResultType == ResultType.Success)
                    {
                        if (Replace == false)
                        {
                            Application.Savelog(User,RunOption, LogType.Error, ActMessage.ResultType, Titles.Import, ActMessage.Message, "");
                            return new SqlResult(ResultType.Exist, -1, User.Message(Messages.ErrorExist));
                        }
                    } 
                    else if (ActMessage.ResultType != ResultType.NotExist)
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ActMessage.ResultType, Titles.Import, ActMessage.Message, "");
                        return new SqlResult(ActMessage.ResultType, -1, User.Message(ActMessage.Message));
                    }
                }
                else
                {
                    if (Replace == true)
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.NotValid, Titles.Import, Messages.ErrorExistCode, "");
                        return new SqlResult(ResultType.NotValid, -1, User.Message(Messages.ErrorExistCode));
                    }
                    else
                    {
                        Object.ObjectCode = Code.GetGuid(0);
                    }
                }
                // Imported objects are detached: model and parent are reset to 0 whatever the
                // source carried.
                Object.ObjectModel = 0;
                Object.ObjectParent = 0;
                Result = AdvObjectControl.SaveObject(User, RunOption, Object);
                if (Result.ResultType != ResultType.Success)
                {
                    Application.Savelog(User, RunOption,LogType.Error, Result.ResultType, Titles.Import, Result.Message, Result.ResultMessage);
                    return new SqlResult(ResultType.Error, -1, "Error Add Object" + Result.ResultMessage);
                }
                // A success with a non-positive ResultId is still treated as a failure, so the
                // child writes below never run against id 0 or -1.
                if (Result.ResultId <= 0)
                {
                    Application.Savelog(User, RunOption, LogType.Error, Result.ResultType, Titles.Import, Result.Message, Result.ResultMessage);
                    return new SqlResult(ResultType.Error, -1, "Error Add Object");
                }
                // Each section is deleted before its save. A section that is missing or empty in
                // the import leaves the object with no rows of that kind, rather than keeping the
                // old rows.
                ObjectItemHandler.DeleteObjectItems(User, RunOption, Object.ObjectId);
                if (Object.Items != null && Object.Items.Count > 0)
                {
                    // Items are saved with a 0 argument and the Replace flag; the other sections
                    // pass the list, the object id and Replace.
                    ObjectItemHandler.SaveObjectItems(User, RunOption, Object.Items, Object.ObjectId, 0, Replace);
                }
                ObjectMenuControl.DeleteObjectMenus(User, RunOption, Object.ObjectId);
                if (Object.Menus != null && Object.Menus.Count > 0)
                {
                    ObjectMenuControl.SaveObjectMenus(User, RunOption, Object.Menus, Object.ObjectId, Replace);
                }
                ObjectOptionControl.DeleteObjectOptions(User, RunOption, Object.ObjectId);
                if (Object.Options != null && Object.Options.Count > 0)
                {
                    ObjectOptionControl.SaveObjectOptions(User, RunOption, Object.Options, Object.ObjectId, Replace);
                }
                ObjectFilterControl.DeleteObjectFilters(User, RunOption, Object.ObjectId);
                if (Object.Filters != null && Object.Filters.Count > 0)
                {
                    ObjectFilterControl.SaveObjectFilters(User, RunOption, Object.Filters, Object.ObjectId, Replace);
                }
                ObjectRuleControl.DeleteObjectRules(User, RunOption, Object.ObjectId);
                if (Object.Rules != null && Object.Rules.Count > 0)
                {
                    ObjectRuleControl.SaveObjectRules(User, RunOption, Object.Rules, Object.ObjectId, Replace);
                }
                ObjectSettingControl.DeleteObjectSettings(User, RunOption, Object.ObjectId);
                if (Object.Settings != null && Object.Settings.Count > 0)
                {
                    ObjectSettingControl.SaveObjectSettings(User, RunOption, Object.Settings, Object.ObjectId, Replace);
                }
                ObjectParameterControl.DeleteObjectParameters(User, RunOption, Object.ObjectId);
                if (Object.Parameters != null && Object.Parameters.Count > 0)
                {
                    ObjectParameterControl.SaveObjectParameters(User, RunOption, Object.Parameters, Object.ObjectId, Replace);
                }
                ObjectHelpControl.DeleteObjectHelps(User, RunOption, Object.ObjectId);
                if (Object.Helps != null && Object.Helps.Count > 0)
                {
                    ObjectHelpControl.SaveObjectHelps(User, RunOption, Object.Helps, Object.ObjectId, Replace);
                }
                return new SqlResult(ResultType.Success, Result.ResultId, User.Message(Messages.SuccessSave));
            }
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Import, Messages.ErrorNotEnoughParam, "Object is NUll");
            return new SqlResult(ResultType.Error, -1, "Object is NUll");
        }
        catch (Exception ex)
        {
            Application.ShowProlog(User, RunOption, LogType.Error, ResultType.None, "Import Object", "Error Import Data", ex.Message);
            return new SqlResult(ResultType.Error, -1, ex.Message);
        }
    }

    /// <summary>
    /// Saves DescObject as the new state of an object and then rewrites every child section from
    /// it, with Replace false, in the same delete-then-save order as ImportObject. BaseObject is
    /// only read for its Items when DescObject has items, so it must be non-null in that case; a
    /// null reaches the catch and is returned as Error. On success the id returned is
    /// DescObject.ObjectId.
    /// </summary>
    public static SqlResult ChangeObject(AdvUser User, RunOption RunOption, AdvObject BaseObject, AdvObject DescObject)
    {
        try
        {
            if (DescObject != null)
            {
                var Result = new SqlResult();
                // Change Object
                Result = AdvObjectControl.SaveObject(User, RunOption, DescObject);
                if (Result.ResultType != ResultType.Success)
                {
                    return new SqlResult(ResultType.Error, -1, "Error Add Object" + Result.ResultMessage);
                }
                if (Result.ResultId <= 0)
                {
                    return new SqlResult(ResultType.Error, -1, "Error Add Object");
                }
                ObjectItemHandler.DeleteObjectItems(User, RunOption, DescObject.ObjectId);
                if (DescObject.Items != null && DescObject.Items.Count > 0)
                {
                    // The item comparison is built but not inspected beyond the null test, so
                    // DescObject.Items are saved as given.
                    var CompareItems = new ObjectCompareItems(BaseObject.Items, DescObject.Items);
                    if (CompareItems != null)
                    {
                        ObjectItemHandler.SaveObjectItems(User, RunOption, DescObject.Items, DescObject.ObjectId, 0, false);
                    }
                }
                ObjectMenuControl.DeleteObjectMenus(User, RunOption, DescObject.ObjectId);
                if (DescObject.Menus != null && DescObject.Menus.Count > 0)
                {
                    ObjectMenuControl.SaveObjectMenus(User, RunOption, DescObject.Menus, DescObject.ObjectId, false);
                }
                ObjectOptionControl.DeleteObjectOptions(User, RunOption, DescObject.ObjectId);
                if (DescObject.Options != null && DescObject.Options.Count > 0)
                {
                    ObjectOptionControl.SaveObjectOptions(User, RunOption, DescObject.Options, DescObject.ObjectId, false);
                }
                ObjectFilterControl.DeleteObjectFilters(User, RunOption, DescObject.ObjectId);
                if (DescObject.Filters != null && DescObject.Filters.Count > 0)
                {
                    ObjectFilterControl.SaveObjectFilters(User, RunOption, DescObject.Filters, DescObject.ObjectId, false);
                }
                ObjectRuleControl.DeleteObjectRules(User, RunOption, DescObject.ObjectId);
                if (DescObject.Rules != null && DescObject.Rules.Count > 0)
                {
                    ObjectRuleControl.SaveObjectRules(User, RunOption, DescObject.Rules, DescObject.ObjectId, false);
                }
                ObjectSettingControl.DeleteObjectSettings(User, RunOption, DescObject.ObjectId);
                if (DescObject.Settings != null && DescObject.Settings.Count > 0)
                {
                    ObjectSettingControl.SaveObjectSettings(User, RunOption, DescObject.Settings, DescObject.ObjectId, false);
                }
                ObjectParameterControl.DeleteObjectParameters(User, RunOption, DescObject.ObjectId);
                if (DescObject.Parameters != null && DescObject.Parameters.Count > 0)
                {
                    ObjectParameterControl.SaveObjectParameters(User, RunOption, DescObject.Parameters, DescObject.ObjectId, false);
                }
                ObjectHelpControl.DeleteObjectHelps(User, RunOption, DescObject.ObjectId);
                if (DescObject.Helps != null && DescObject.Helps.Count > 0)
                {
                    ObjectHelpControl.SaveObjectHelps(User, RunOption, DescObject.Helps, DescObject.ObjectId, false);
                }
                return new SqlResult(ResultType.Success, DescObject.ObjectId, "Save Object");
            }
            return new SqlResult(ResultType.Error, -1, "Object is NUll");
        }
        catch (Exception ex)
        {
            Application.ShowProlog(User, RunOption, LogType.Error, ResultType.None, "Import Object", "Error Import Data", ex.Message);
            return new SqlResult(ResultType.Error, -1, ex.Message);
        }
    }

    /// <summary>
    /// Serializes an object's own columns into JSON text for export or history, replacing numeric
    /// ids with portable codes. A program code is required. Parent, group and category codes are
    /// required only when their id is non-zero, and a type code is always required. Any code that
    /// cannot be found returns an empty string with a NotExist message. A null Base returns null
    /// with ErrorObjectIsNull. ObjectTitle and ObjectValue are converted with ToString, so both
    /// must be non-null here.
    /// </summary>
    public static string ObjectToJson(AdvUser User, RunOption RunOption, AdvObject Base, out ActionMessage Message)
    {
        if (Base != null)
        {
            // Get Program Code
            var Program = Application.Programs[Base.ProgramId];
            // The program must be loaded in Application.Programs, because only its ProgramCode
            // travels in the JSON and Load resolves it back on import.
            if (Program == null)
            {
                Message = new ActionMessage(ResultType.NotExist, Messages.ErrorExistProgram, Base.ProgramId.ToString());
                return string.Empty;
            }
            else
            {
                using (DetailList Details = new DetailList())
                {
                    Details.Add("ProgramCode", Program.ProgramCode);
                    // Parent 0 means no parent, and no ParentCode key is written, so Load falls
                    // back to the numeric parent keys.
                    if (Base.ObjectParent != 0)
                    {
                        var ParentCode = ObjectControl.GetCode(User, RunOption, Base.ObjectParent);
                        if (string.IsNullOrEmpty(ParentCode))
                        {
                            Message = new ActionMessage(ResultType.NotExist, Messages.ErrorFindObject, Base.ObjectParent.ToString());
                            return string.Empty;
                        }
                        Details.Add("ParentCode", ParentCode, FieldType.nvarchar);
                    }
                    Details.Add("ObjectName", Base.ObjectName.Trim(), FieldType.nvarchar);
                    Details.Add("ObjectTitle", Base.ObjectTitle.ToString());
                    Details.Add("ObjectCode", Base.ObjectCode, FieldType.nvarchar);
                    string ObjecTypeCode = ObjectTypeControl.GetCode(User, RunOption, Base.ObjectType);
                    if (string.IsNullOrEmpty(ObjecTypeCode))
                    {
                        Message = new ActionMessage(ResultType.NotExist, Messages.ErrorFindObject, Base.ObjectParent.ToString());
                        return string.Empty;
                    }
                    Details.Add("TypeCode", ObjecTypeCode, FieldType.nvarchar);
                    Details.Add("ObjectStructure", Base.ObjectStructure, FieldType.nvarchar);
                    Details.Add("ObjectPlatform", (int)Base.ObjectPlatform, FieldType.Integer);
                    Details.Add("ObjectModel", Base.ObjectModel, FieldType.Integer);
                    Details.Add("ObjectSecurity", (int)Base.ObjectSecurity, FieldType.Integer);
                    // Group 0 and category 0 are left out of the output, the same way as the
                    // parent.
                    if (Base.ObjectGroup != 0)
                    {
                        string GroupCode = ObjectGroupControl.GetCode(User, RunOption, Base.ObjectGroup);
                        if (string.IsNullOrEmpty(GroupCode))
                        {
                            Message = new ActionMessage(ResultType.NotExist, Messages.ErrorFindObject, Base.ObjectGroup.ToString());
                            return string.Empty;
                        }
                        Details.Add("GroupCode", GroupCode, FieldType.nvarchar);
                    }
                    if (Base.ObjectCategory != 0)
                    {
                        string CategoryCode = ObjectCategoryControl.GetCode(User, RunOption, Base.ObjectCategory);
                        if (string.IsNullOrEmpty(CategoryCode))
                        {
                            Message = new ActionMessage(ResultType.NotExist, Messages.ErrorFindObject, Base.ObjectCategory.ToString());
                            return string.Empty;
                        }
                        Details.Add("CategoryCode", CategoryCode, FieldType.nvarchar);
                    }
                    Details.Add("ObjectQuery", Base.ObjectQuery, FieldType.nvarchar);
                    Details.Add("ObjectImg", Base.ObjectImg, FieldType.nvarchar);
                    Details.Add("ObjectValue", Base.ObjectValue.ToString());
                    Details.Add("ObjectCss", Base.ObjectCss, FieldType.nvarchar);
                    Details.Add("ObjectJava", Base.ObjectJava, FieldType.nvarchar);
                    Details.Add("ObjectContent", Base.ObjectContent, FieldType.nvarchar);
                    Details.Add("ObjectUrl", Base.ObjectUrl, FieldType.nvarchar);
                    Details.Add("ObjectNote", Base.ObjectNote, FieldType.nvarchar);
                    Details.Add("ObjectOrder", Base.ObjectOrder, FieldType.Integer);
                    Details.Add("ObjectNormal", Base.ObjectNormal, FieldType.Boolean);
                    Details.Add("ObjectSystem", Base.ObjectSystem, FieldType.Boolean);
                    Details.Add("ObjectBase", Base.ObjectBase, FieldType.Boolean);
                    Details.Add("ObjectDevelop", Base.ObjectDevelop, FieldType.Boolean);
                    Details.Add("ObjectAdmin", Base.ObjectAdmin, FieldType.Boolean);
                    Details.Add("ObjectHidden", Base.ObjectHidden, FieldType.Boolean);
                    Details.Add("ObjectTools", Base.ObjectTools, FieldType.Boolean);
                    Details.Add("ObjectObject", Base.ObjectObject, FieldType.Boolean);
                    Details.Add("ObjectNotification", Base.ObjectNotification, FieldType.Boolean);
                    Details.Add("ObjectSearch", Base.ObjectSearch, FieldType.Boolean);
                    Details.Add("ObjectSiteMap", Base.ObjectSiteMap, FieldType.Boolean);
                    Details.Add("ObjectOption", Base.ObjectSetting, FieldType.Boolean);
                    Details.Add("ObjectWidget", Base.ObjectWidget, FieldType.Boolean);
                    Details.Add("ObjectSpecial", Base.ObjectSpecial, FieldType.Integer);
                    Details.Add("ObjectDebug", Base.ObjectDebug, FieldType.Boolean);
                    Details.Add("ObjectSecure", Base.ObjectSecure, FieldType.Boolean);
                    Details.Add("ShowPage", Base.ShowPage, FieldType.Boolean);
                    Details.Add("ObjectThemes", Base.ObjectThemes, FieldType.Integer);
                    Details.Add("ObjectTheme", Base.ObjectTheme, FieldType.nvarchar);
                    Details.Add("ObjectCache", (int)Base.ObjectCache, FieldType.Integer);
                    Details.Add("ObjectHelpType", Base.ObjectHelpType, FieldType.Integer);
                    Details.Add("ObjectHelp", Base.ObjectHelp, FieldType.nvarchar);
                    Details.Add("ObjectBoardingType", Base.ObjectBoardingType, FieldType.Integer);
                    Details.Add("ObjectBoarding", Base.ObjectBoarding, FieldType.nvarchar);
                    Details.Add("ObjectGlobal", Base.ObjectGlobal, FieldType.Boolean);
                    Details.Add("ObjectSecure", Base.ObjectSecure, FieldType.Boolean);
                    Details.Add("ObjectTrust", Base.ObjectTrust, FieldType.Boolean);
                    // The status default matches SaveObject: 0 is written as 1.
                    if (Base.ObjectStatus != 0)
                    {
                        Details.Add("ObjectStatus", Base.ObjectStatus, FieldType.Integer);
                    }
                    else
                    {
                        Details.Add("ObjectStatus", "1", FieldType.Integer);
                    }
                    Message = new ActionMessage(ResultType.Success);
                    // The list is compiled as a single JSON object; the caller gets text, not a
                    // DetailList.
                    return DetailCompiler.SaveToJson(Details, DetailType.Object);

                }
            }
        }
        else
        {
            Message = new ActionMessage(ResultType.Error, Messages.ErrorObjectIsNull, "");
            return null;
        }
    }

    /// <summary>
    /// Builds the export structure for a full object. It holds an "Object" entry with the JSON text
    /// from ObjectToJson, plus array entries for Items, Menus, Options, Filters, Rules, Settings
    /// and Parameters, each array item being one child's JSON, added under an empty key. Error
    /// messages from ObjectToJson and from item serialization are ignored, so a failed part becomes
    /// an empty string. A null Base returns null.
    /// </summary>
    public static DetailList SaveToJson(AdvUser User, RunOption RunOption, AdvObject Base)
    {
        if (Base != null)
        {
            var Json = new DetailList();
            DetailItem  Item;
            ActionMessage ActMessage;
            Item = Json.Add("Object",AdvObjectControl.ObjectToJson(User, RunOption, Base, out ActMessage));
            Item.DetailType = DetailType.Object;
            // Items, Menus and Options get a fresh nested DetailList for their entries. Filters,
            // Rules, Settings and Parameters add their entries through the DetailItem's own Add
            // instead.
            Item = Json.Add("Items", "");
            Item.DetailType = DetailType.Array;
            Item.Detail = new DetailList();
            if (Base != null && Base.Items != null && Base.Items.Count > 0)
            {
                foreach (var Detail in Base.Items)
                {
                    // Each entry is marked DetailType.Object, so the text is embedded as an object
                    // rather than as a quoted string.
                    DetailItem  j = Item.Detail.Add("", ObjectItemHandler.ToJson(User, RunOption, Detail as AdvObjectItem, ObjectItemType.Detail, "Detail", out ActMessage));
                    j.DetailType = DetailType.Object;
                }
            }
            Item = Json.Add("Menus", "");
            Item.DetailType = DetailType.Array;
            Item.Detail = new DetailList();
            if (Base.Menus != null && Base.Menus.Count > 0)
            {
                foreach (var Detail in Base.Menus)
                {
                    DetailItem  j = Item.Detail.Add("", (Detail as AdvObjectMenu).ToJson(User, RunOption));
                    j.DetailType = DetailType.Object;
                }
            }
            Item = Json.Add("Options", "");
            Item.DetailType = DetailType.Array;
            Item.Detail = new DetailList();
            if (Base.Options != null && Base.Options.Count > 0)
            {
                foreach (var Detail in Base.Options)
                {
                    DetailItem  j = Item.Detail.Add("", (Detail as AdvObjectOption).ToJson(User,RunOption, ObjectItemType.Option, out ActMessage));
                    j.DetailType = DetailType.Object;
                }
            }
            Item = Json.Add("Filters", "");
            Item.DetailType = DetailType.Array;
            if (Base.Filters != null && Base.Filters.Count > 0)
            {
                foreach (var Detail in Base.Filters)
                {
                    DetailItem  j = Item.Add("", (Detail as AdvObjectFilter).ToJson());
                    j.DetailType = DetailType.Object;
                }
            }
            Item = Json.Add("Rules", "");
            Item.DetailType = DetailType.Array;
            if (Base.Rules != null && Base.Rules.Count > 0)
            {
                foreach (var Detail in Base.Rules)
                {
                    DetailItem  j = Item.Add("", (Detail as AdvObjectRule).ToJson());
                    j.DetailType = DetailType.Object;
                }
            }
            Item = Json.Add("Settings", "");
            Item.DetailType = DetailType.Array;
            if (Base.Settings != null && Base.Settings.Count > 0)
            {
                foreach (var Detail in Base.Settings)
                {
                    DetailItem  j = Item.Add("", (Detail as AdvObjectSetting).ToJson());
                    j.DetailType = DetailType.Object;
                }
            }
            Item = Json.Add("Parameters", "");
            Item.DetailType = DetailType.Array;
            if (Base.Parameters != null && Base.Parameters.Count > 0)
            {
                foreach (var Detail in Base.Parameters)
                {
                    DetailItem  j = Item.Add("", (Detail as AdvObjectParameter).ToJson());
                    j.DetailType = DetailType.Object;
                }
            }

            return Json;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Rebuilds an AdvObject from the structure made by SaveToJson. The "Object" entry goes through
    /// Load, and each array that is present replaces the matching collection with freshly built
    /// children. Sections missing from the JSON keep whatever Load left. With no "Object" entry the
    /// result is null.
    /// </summary>
    public static AdvObject LoadFromJson(AdvUser User, RunOption RunOption, DetailList Json)
    {
        if (Json["Object"] != null)
        {
            AdvObject Base;
            ActionMessage Message;
            // Load's message is dropped, and Load returns null when a code does not resolve or
            // parsing fails.
            Base = AdvObjectControl.Load(User,RunOption, Json["Object"].Detail,out Message);
            
            if (Json["Items"] != null && Json["Items"].Detail != null)
            {
                Base.Items = new AdvObjectItems();
                foreach (var Detail in Json["Items"].Detail)
                {
                    Base.Items.Add(new AdvObjectItem(User,RunOption,Detail.Detail,"Detail"));
                }
                // Items arrive as a flat list and are rebuilt into their parent/child tree, with
                // the tree stored as the object's Items.
                Base.Items = Base.Items.ToTree();
            }
            if (Json["Menus"] != null && Json["Menus"].Detail != null)
            {
                Base.Menus = new AdvObjectMenus();
                foreach (var Detail in Json["Menus"].Detail)
                {
                    Base.Menus.Add(new AdvObjectMenu(User,RunOption,Detail.Detail));
                }
            }
            if (Json["Options"] != null && Json["Options"].Detail != null)
            {
                Base.Options = new AdvObjectOptions();
                foreach (var Detail in Json["Options"].Detail)
                {
                    Base.Options.Add(new AdvObjectOption(User,RunOption, Detail.Detail));
                }
            }
            if (Json["Filters"] != null && Json["Filters"].Detail != null)
            {
                Base.Filters = new AdvObjectFilters();
                foreach (var Detail in Json["Filters"].Detail)
                {
                    Base.Filters.Add(new AdvObjectFilter(User,RunOption, Detail.Detail));
                }
            }
            if (Json["Rules"] != null && Json["Rules"].Detail != null)
            {
                Base.Rules = new AdvObjectRules();
                foreach (var Detail in Json["Rules"].Detail)
                {
                    // Rules, settings and parameters are built from the detail alone; menus,
                    // options and filters also take the user and run option.
                    Base.Rules.Add(new AdvObjectRule(Detail.Detail));
                }
            }
            if (Json["Settings"] != null && Json["Settings"].Detail != null)
            {
                Base.Settings = new AdvObjectSettings();
                foreach (var Detail in Json["Settings"].Detail)
                {
                    Base.Settings.Add(new AdvObjectSetting(Detail.Detail));
                }
            }
            if (Json["Parameters"] != null && Json["Parameters"].Detail != null)
            {
                Base.Parameters = new AdvObjectParameters();
                foreach (var Detail in Json["Parameters"].Detail)
                {
                    Base.Parameters.Add(new AdvObjectParameter(Detail.Detail));
                }
            }
            return Base;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Builds a side-by-side comparison of two objects, with nine entries: the object's own fields
    /// without its children, then each child section including Helps. Returns null when either side
    /// is null.
    /// </summary>
    public static AdvCompares Compare(AdvObject Base, AdvObject Desc)
    {
        AdvCompares Compares = new AdvCompares();
        if (Base != null && Desc != null)
        {
            Compares.Add("Object", new ObjectCompare(Base, Desc, false));
            Compares.Add("Items", new ObjectCompareItems(Base.Items, Desc.Items));
            Compares.Add("Menus", new ObjectCompareMenus(Base.Menus, Desc.Menus));
            Compares.Add("Options", new ObjectCompareOptions(Base.Options, Desc.Options));
            Compares.Add("Filters", new ObjectCompareFilters(Base.Filters, Desc.Filters));
            Compares.Add("Rules", new ObjectCompareRules(Base.Rules, Desc.Rules));
            Compares.Add("Settings", new ObjectCompareSettings(Base.Settings, Desc.Settings));
            Compares.Add("Parameters", new ObjectCompareParameters(Base.Parameters, Desc.Parameters));
            Compares.Add("Helps", new ObjectCompareHelps(Base.Helps, Desc.Helps));
            return Compares;
        }
        else
        {
            return null;
        }
    }
   
    /// <summary>
    /// Searches live objects in the ObjectsInfo view and returns the first page of at most
    /// Application.MaxRowCount rows, ordered by title. Visibility depends on the current program.
    /// The platform program sees its own objects plus every system (type &lt;= 0) or base object.
    /// Program 0 sees only program 0. Any other program sees only its own non-system, non-base
    /// objects.
    /// </summary>
    public static AdvData Search(AdvUser User, RunOption RunOption, string ObjectName)
    {
        ActionResult Where = new ActionResult(ResultType.Success);
        {

            if (User.Program(RunOption).ProgramId == Platform.PlatformId)
            {
                // Every appended fragment ends in "and", so the fixed "(Deleted=0)" at the end of
                // the SELECT completes the WHERE clause.
                Where.Append("((ProgramId=" + Platform.PlatformId.ToString() + ")or(ObjectType<=0)or(ObjectBase=1))"+"and");
            }
            else if (User.Program(RunOption).ProgramId == 0)
            {
                Where.Append("(ProgramId=0)" + "and");
            }
            else
            {
                Where.Append("(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")and(ObjectType>0)and(ObjectBase=0)" + "and");
            }
        };
        if (string.IsNullOrEmpty(ObjectName) == false)
        {
            ActionResult Local = new ActionResult(ResultType.Success);
            // Spaces are turned into '+' and the text is split on '+', so "sales report" and
            // "sales+report" both give the terms "sales" and "report".
            string[] Param = ObjectName.ToString().Replace(" ", "+").Split('+');
            for (int i = 0; i < Param.Length; i++)
            {
                // Each term becomes an N-prefixed LIKE pattern with single quotes doubled. For
                // example, O'Neil becomes N'%O''Neil%'. An empty term, such as one from a double
                // space, gives N'%%' and matches every row.
                string Value = "N'%" + Param[i].Replace("'", "''") + "%'";
                if (Local.ToString() != "")
                {
                    Local.Append("and");
                }
                // Terms are joined with "and", so a row must contain every term, each in its name,
                // title or URL.
                Local.Append("((ObjectName like " + Value + ")or(ObjectTitle like " + Value + ")or(ObjectUrl like " + Value + "))");
            }
            Where.Append("(" + Local.ToString() + ")and");
        }
        using (SqlOption Option = new SqlOption())
        {
            using (SqlPaging Paging = new SqlPaging(1, Application.MaxRowCount))
            {
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, Paging, "Select ObjectId,ObjectAdmin,ObjectLock,ObjectName,ObjectTitle,ObjectUrl,ObjectTypeName,ObjectOrder from ObjectsInfo where " + Where.ToString() + "(Deleted=0) Order By ObjectTitle");
            }
        }
    }

    /// <summary>
    /// Builds an AdvObject from a DetailList that can come from a database row or an imported JSON
    /// section. Code keys (ProgramCode, ParentCode, TypeCode, GroupCode, CategoryCode) take
    /// priority over numeric keys and must resolve, or null is returned with an error message.
    /// Missing keys leave the AdvObject defaults. Numeric keys go through TryParse, so unreadable
    /// values become 0. Any exception is logged and returned as null with ErrorInParser.
    /// </summary>
    public static AdvObject Load(AdvUser User, RunOption RunOption, DetailList DataObject, out ActionMessage Message)
    {
        
        try
        {
            AdvObject Base = new AdvObject();
            if (DataObject["ObjectId"] != null)
            {
                if (int.TryParse(DataObject["ObjectId"].ToString(), out var ObjectId))
                    Base.ObjectId = ObjectId;
            }
            if (DataObject["ProgramCode"] != null)
            {
                // The program must be loaded in Application.Programs; an unknown code stops the
                // load instead of falling back to ProgramId.
                var Program = Application.Programs.GetByCode(DataObject["ProgramCode"].ToString());
                if (Program != null)
                {
                    Base.ProgramId = Program.ProgramId;
                }
                else
                {
                    Message = new ActionMessage(ResultType.Error, Messages.ErrorFindProgram, DataObject["ProgramCode"].ToString());
                    return null;
                }
            }
            else
            {
                if (DataObject["ProgramId"] != null)
                {
                    if (int.TryParse(DataObject["ProgramId"].ToString(), out var ProgramId))
                        Base.ProgramId = ProgramId;
                }
            }
            if (DataObject["ParentCode"] != null)
            {
                // GetByCode sets Message itself, so a parent code that resolves to 0 returns null
                // carrying the lookup's own message.
                var ParentId = ObjectControl.GetByCode(User, RunOption, DataObject["ParentCode"].ToString(), out Message);
                if (ParentId != 0)
                {
                    Base.ObjectParent = ParentId;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                if (DataObject["ParentId"] != null)
                {
                     int.TryParse(DataObject["ParentId"].ToString(), out int ParsedObjectParent);
                    Base.ObjectParent = ParsedObjectParent;
                }
                // Both ParentId and ObjectParent are accepted. ObjectParent is read second, so it
                // wins when a row carries both.
                if (DataObject["ObjectParent"] != null)
                {
                    int.TryParse(DataObject["ObjectParent"].ToString(), out int ParsedObjectParent);
                    Base.ObjectParent = ParsedObjectParent;
                }
            }
            if (DataObject["ObjectPlatform"] != null)
            {
                // Code.ToEnum is given ObjectPlatform.Web as its fallback, and a non-numeric value
                // leaves the platform unchanged.
                if (int.TryParse(DataObject["ObjectPlatform"].ToString(), out var Platform))

                    Base.ObjectPlatform = Code.ToEnum<ObjectPlatform>(Platform, ObjectPlatform.Web);
            }
            if (DataObject["ObjectCode"] != null)
            {
                Base.ObjectCode = DataObject["ObjectCode"].ToString();
            }
            if (DataObject["ObjectHash"] != null)
            {
                Base.ObjectHash = DataObject["ObjectHash"].ToString();
            }
            if (DataObject["TypeCode"] != null)
            {
                // TypeCode resolves through ObjectTypeControl, and 0 means not found, which stops
                // the load with ErrorFindObject and the code.
                var TypeId = ObjectTypeControl.GetByCode(User, RunOption, DataObject["TypeCode"].ToString());
                if (TypeId != 0)
                {
                    Base.ObjectType = TypeId;
                }
                else
                {
                    Message = new ActionMessage(ResultType.Error, Messages.ErrorFindObject, DataObject["TypeCode"].ToString());
                    return null;
                }
            }
            else
            {
                if (DataObject["ObjectType"] != null)
                {
                    int.TryParse(DataObject["ObjectType"].ToString(), out int ParsedObjectType);
                    Base.ObjectType = ParsedObjectType;
                }
            }
            if (DataObject["ObjectStructure"] != null)
            {
                Base.ObjectStructure = DataObject["ObjectStructure"].ToString();
            }
            if (DataObject["ObjectSpecial"] != null)
            {
                int.TryParse(DataObject["ObjectSpecial"].ToString(), out int ParsedObjectSpecial);
                    Base.ObjectSpecial = ParsedObjectSpecial;
            }
            if (DataObject["GroupCode"] != null)
            {
                var GroupId = ObjectGroupControl.GetByCode(User, RunOption, DataObject["GroupCode"].ToString());
                if (GroupId != 0)
                {
                    Base.ObjectGroup = GroupId;
                }
                else
                {
                    Message = new ActionMessage(ResultType.Error, Messages.ErrorFindObject, DataObject["GroupCode"].ToString());
                    return null;
                }
            }
            else
            {
                if (DataObject["ObjectGroup"] != null)
                {
                    int.TryParse(DataObject["ObjectGroup"].ToString(), out int ParsedObjectGroup);
                    Base.ObjectGroup = ParsedObjectGroup;
                }
            }
            if (DataObject["CategoryCode"] != null)
            {
                var CategoryId = ObjectCategoryControl.GetByCode(User, RunOption, DataObject["CategoryCode"].ToString());
                if (CategoryId != 0)
                {
                    Base.ObjectCategory = CategoryId;
                }
                else
                {
                    Message = new ActionMessage(ResultType.Error, Messages.ErrorFindObject, DataObject["CategoryCode"].ToString());
                    return null;
                }
            }
            else
            {
                if (DataObject["ObjectCategory"] != null)
                {
                    int.TryParse(DataObject["ObjectCategory"].ToString(), out int ParsedObjectCategory);
                    Base.ObjectCategory = ParsedObjectCategory;
                }
            }
            // Info
            if (DataObject["ObjectName"] != null)
            {
                Base.ObjectName = DataObject["ObjectName"].ToString();
            }
            if (DataObject["ObjectTitle"] != null)
            {
                Base.ObjectTitle = new AdvObjectPart(DataObject["ObjectTitle"].ToString());
            }
            // For query
            if (DataObject["ObjectQuery"] != null)
            {
                Base.ObjectQuery = DataObject["ObjectQuery"].ToString();
            }
            if (DataObject["ObjectImg"] != null)
            {
                Base.ObjectImg = DataObject["ObjectImg"].ToString();
            }
            if (DataObject["ObjectUrl"] != null)
            {
                Base.ObjectUrl = DataObject["ObjectUrl"].ToString();
            }
            if (DataObject["ObjectNote"] != null)
            {
                Base.ObjectNote = DataObject["ObjectNote"].ToString();
            }
            // Value
            if (DataObject["ObjectValue"] != null)
            {
                // The stored value is wrapped in an ActionResult; Open later checks it and parses
                // it into ultra items.
                Base.ObjectValue = new ActionResult(DataObject["ObjectValue"].ToString());
            }
            if (DataObject["ObjectModel"] != null)
            {
                int.TryParse(DataObject["ObjectModel"].ToString(), out int ParsedObjectModel);
                    Base.ObjectModel = ParsedObjectModel;
            }
            if (DataObject["ObjectJava"] != null)
            {
                Base.ObjectJava = DataObject["ObjectJava"].ToString();
            }
            if (DataObject["ObjectCss"] != null)
            {
                Base.ObjectCss = DataObject["ObjectCss"].ToString();
            }
            if (DataObject["ObjectThemes"] != null)
            {
                int.TryParse(DataObject["ObjectThemes"].ToString(), out int ParsedObjectThemes);
                    Base.ObjectThemes = ParsedObjectThemes;
            }
            if (DataObject["ObjectTheme"] != null)
            {
                Base.ObjectTheme = DataObject["ObjectTheme"].ToString();
            }
            if (DataObject["ObjectContent"] != null)
            {
                Base.ObjectContent = DataObject["ObjectContent"].ToString();
            }
            if (DataObject["ObjectDebug"] != null)
            {
                Base.ObjectDebug = Code.CheckBoolean(DataObject["ObjectDebug"].ToString());
            }
            if (DataObject["ShowPage"] != null)
            {
                Base.ShowPage = Code.CheckBoolean(DataObject["ShowPage"].ToString());
            }
            if (DataObject["ObjectSecurity"] != null)
            {
                // Security is a plain cast, so any integer becomes a SecurityType value without a
                // range check.
                if (int.TryParse(DataObject["ObjectSecurity"].ToString(), out var Platform))
                    Base.ObjectSecurity = (SecurityType)Platform;
            }
            if (DataObject["ObjectGlobal"] != null)
            {
                Base.ObjectGlobal = Code.CheckBoolean(DataObject["ObjectGlobal"].ToString());
            }
            if (DataObject["ObjectSecure"] != null)
            {
                Base.ObjectSecure = Code.CheckBoolean(DataObject["ObjectSecure"].ToString());
            }
            if (DataObject["ObjectTrust"] != null)
            {
                Base.ObjectTrust = Code.CheckBoolean(DataObject["ObjectTrust"].ToString());
            }
            if (DataObject["ObjectOrder"] != null)
            {
                int.TryParse(DataObject["ObjectOrder"].ToString(), out int ParsedObjectOrder);
                    Base.ObjectOrder = ParsedObjectOrder;
            }
            if (DataObject["ObjectNormal"] != null)
            {
                Base.ObjectNormal = Code.CheckBoolean(DataObject["ObjectNormal"].ToString());
            }
            if (DataObject["ObjectSystem"] != null)
            {
                Base.ObjectSystem = Code.CheckBoolean(DataObject["ObjectSystem"].ToString());
            }
            if (DataObject["ObjectBase"] != null)
            {
                Base.ObjectBase = Code.CheckBoolean(DataObject["ObjectBase"].ToString());
            }
            if (DataObject["ObjectDevelop"] != null)
            {
                Base.ObjectDevelop = Code.CheckBoolean(DataObject["ObjectDevelop"].ToString());
            }
            if (DataObject["ObjectAdmin"] != null)
            {
                Base.ObjectAdmin = Code.CheckBoolean(DataObject["ObjectAdmin"].ToString());
            }
            if (DataObject["ObjectHidden"] != null)
            {
                Base.ObjectHidden = Code.CheckBoolean(DataObject["ObjectHidden"].ToString());
            }
            if (DataObject["ObjectTools"] != null)
            {
                Base.ObjectTools = Code.CheckBoolean(DataObject["ObjectTools"].ToString());
            }
            if (DataObject["ObjectObject"] != null)
            {
                Base.ObjectObject = Code.CheckBoolean(DataObject["ObjectObject"].ToString());
            }
            if (DataObject["ObjectNotification"] != null)
            {
                Base.ObjectNotification = Code.CheckBoolean(DataObject["ObjectNotification"].ToString());
            }
            if (DataObject["ObjectSearch"] != null)
            {
                Base.ObjectSearch = Code.CheckBoolean(DataObject["ObjectSearch"].ToString());
            }
            if (DataObject["ObjectSiteMap"] != null)
            {
                Base.ObjectSiteMap = Code.CheckBoolean(DataObject["ObjectSiteMap"].ToString());
            }
            // The ObjectOption key fills ObjectSetting, matching what SaveObject and ObjectToJson
            // write.
            if (DataObject["ObjectOption"] != null)
            {
                Base.ObjectSetting = Code.CheckBoolean(DataObject["ObjectOption"].ToString());
            }
            if (DataObject["ObjectWidget"] != null)
            {
                Base.ObjectWidget = Code.CheckBoolean(DataObject["ObjectWidget"].ToString());
            }
            if (DataObject["ObjectHelpType"] != null)
            {
                int.TryParse(DataObject["ObjectHelpType"].ToString(), out int ParsedObjectHelpType);
                    Base.ObjectHelpType = ParsedObjectHelpType;
            }
            if (DataObject["ObjectHelp"] != null)
            {
                Base.ObjectHelp = DataObject["ObjectHelp"].ToString();
            }
            if (DataObject["ObjectBoardingType"] != null)
            {
                int.TryParse(DataObject["ObjectBoardingType"].ToString(), out int ParsedObjectBoardingType);
                    Base.ObjectBoardingType = ParsedObjectBoardingType;
            }
            if (DataObject["ObjectBoarding"] != null)
            {
                Base.ObjectBoarding = DataObject["ObjectBoarding"].ToString();
            }

            if (DataObject["UpdateDate"] != null)
            {
                // An unreadable date becomes DateTime.MinValue, since TryParse writes its default
                // on failure.
                DateTime.TryParse(DataObject["UpdateDate"].ToString(), out DateTime ParsedUpdateDate);
                    Base.UpdateDate = ParsedUpdateDate;
            }
            if (DataObject["ObjectCache"] != null)
            {
                // Enum.Parse with ignoreCase accepts a member name in any case or a numeric
                // string. Any other text throws, is caught below, and the whole load returns null.
                Base.ObjectCache = (ActionCache)Enum.Parse(typeof(ActionCache), DataObject["ObjectCache"].ToString(), true);
            }

            Message =  new ActionMessage(ResultType.Success);
            return Base;
        }
        catch (Exception ex)
        {
            Application.Savelog(User,RunOption,LogType.Warning, ResultType.UnKnown, "Create Object", "load object from data base", ex.Message);
            Message = new ActionMessage(ResultType.Error, Messages.ErrorInParser, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Finds the first live object with the given code and, on success, opens it by the id taken
    /// from the ObjectId column. Any other result type gives null.
    /// </summary>
    public static AdvObject Open(AdvUser User, RunOption RunOption, string ObjectCode)
    {
        using (SqlOption Option = new SqlOption())
        {
            SqlResult Result = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select top 1 * from Objects where (ObjectCode=" + Code.Quote(ObjectCode, "'") + ")and(Deleted=0)", "ObjectId");
            if (Result.ResultType == ResultType.Success)
            {
                return AdvObjectControl.Open(User, RunOption, Convert.ToInt32(Result.ResultId));
            }
            return null;
        }
    }

    /// <summary>
    /// Loads a complete object by id. It reads the Objects row, parses its ObjectValue into ultra
    /// items, then loads items (with their events), object-level options, settings, menus, filters,
    /// rules, parameters and the user-setting flag. A section whose table has no rows keeps its
    /// existing value instead of an empty collection. Point records the current stage, so a failure
    /// log names where loading stopped; any exception returns null.
    /// </summary>
    public static AdvObject Open(AdvUser User, RunOption RunOption, int ObjectId)
    {
        // Every section flag is set true here, so all sections load; setting one false would skip
        // that query and leave the section unloaded.
        bool LoadObjectItem = true;
        bool LoadObjectOption = true;
        bool LoadObjectSetting = true;
        bool LoadObjectMenu = true;
        bool LoadObjectFilter = true;
        bool LoadObjectRule = true;
        bool LoadObjectParameter = true;
        bool LoadUserSetting = true;
        var Point = Status.Start;
        try
        {
            // The per-request LoadObject counter goes up before any query, so failed opens are
            // counted too.
            User.Business(RunOption).RequestCount.LoadObject++;
            Point = Status.Lookup;
            AdvObject Base;
            // Object rows are read through SqlSource.Platform rather than the default source.
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * from Objects where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)"))
                {
                    
                    if (Data.Read())
                    {
                        Base = AdvObjectControl.Load(User,RunOption, new DetailList(Data.Table.RowToDetail()),out ActionMessage Message);
                        if (Base != null)
                        {
                            if (Base.ObjectValue != null && Base.ObjectValue.IsNullOrEmpty() == false)
                            {
                                string Value = Base.ObjectValue.ToString();
                                // ObjectValue is compiled with the object's column and row counts,
                                // and UltraCompiler.OnBaseDetail is set as the detail callback
                                // before the code is parsed into the object's ultra items.
                                Ultra Ultra = new Ultra(Value, null, Base.ColCount, Base.RowCount, 0, 0);
                                Ultra.OnDetail = (BaseOnDetail)UltraCompiler.OnBaseDetail;
                                Base.SetUltraItems(RunOption, UltraCompiler.ParserCode(User, RunOption, Ultra, null, Value, 0));
                            }
                        }
                    }
                    else
                    {
                        // A missing or deleted row is logged as a warning and returns null without
                        // touching any child table.
                        Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Application.Message(Messages.ErrorInLoadObject, null), "load object from data base", "Can Not load ObjectId:" + ObjectId.ToString());
                        return null;
                    }
                }
            }
            // Load can return null for a present row (for example an unreadable ObjectCache). In
            // that case every child query is skipped and null is returned.
            if (Base != null)
            {
                using (SqlOption Option = new SqlOption(SqlSource.Platform))
                {
                    if (LoadObjectItem == true)
                    {
                        Point = Status.LoadItem;
                        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from ObjectDetails where (ObjectId=" + ObjectId.ToString() +")and(Deleted=0) Order by DetailOrder"))
                        {
                            if (!Data.Empty())
                            {
                                Base.Items = new AdvObjectItems();
                                while (Data.Read())
                                {
                                    var Item = new AdvObjectItem(User, RunOption, Data.Table.RowToDetail(), "Detail");
                                    // Each item gets its events loaded with its own query, so the
                                    // query count grows with the number of details.
                                    Item.Events = ObjectItemEventHandler.Opens(User, RunOption, ObjectId, Item.Id);
                                    Base.Items.Add(Item);
                                }
                                  // The tree is built on the existing collection; the returned
                                  // value is not assigned here.
                                  Base.Items.ToTree();
                            }
                        }
                    }
                    if (LoadObjectOption == true)
                    {
                        Point = Status.LoadOption;
                        // Only options with no ObjectDetailId, or 0, belong to the object itself;
                        // options tied to a detail are not loaded here.
                        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * from ObjectOptions where (ObjectId="+ObjectId.ToString() +")and((ObjectDetailId is null)or(ObjectDetailId=0))and(Deleted=0)"))
                        {
                            if (!Data.Empty())
                            {
                                Base.Options = new AdvObjectOptions();
                                while (Data.Read())
                                {
                                    var Item = Base.Options.Add(new AdvObjectOption(User, RunOption, Data.Table.RowToDetail()));
                                    Item.UltraItems = UltraCompiler.ParserFunction(User, RunOption, Item.OptionValue.ToString());
                                    // Options with the Item structure also load their item lists;
                                    // each option value is parsed into ultra functions before
                                    // that.
                                    if (Item.OptionStructure == ObjectOptionStructure.Item)
                                    {
                                        Item.LoadItems(User, RunOption);
                                    }
                                }
                            }
                        }
                    }
                    if (LoadObjectSetting == true)
                    {
                        Point = Status.LoadSetting;
                        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "select * from ObjectSettings where (ObjectId="+ObjectId.ToString() +")and(Deleted=0)"))
                        {
                            if (!Data.Empty())
                            {
                                Base.Settings = new AdvObjectSettings();
                                while (Data.Read())
                                {
                                    Base.Settings.Add(new AdvObjectSetting(Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }
                    if (LoadObjectMenu == true)
                    {
                        Point = Status.LoadMenu;
                        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "select * from ObjectMenus where (ObjectId="+ObjectId.ToString() +")and(Deleted=0) Order by MenuOrder"))
                        {
                            if (!Data.Empty())
                            {
                                Base.Menus = new AdvObjectMenus();
                                while (Data.Read())
                                {
                                    Base.Menus.Add(new AdvObjectMenu(User, RunOption, Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }
                    if (LoadObjectFilter == true)
                    {
                        Point = Status.LoadFilter;
                        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "select * from ObjectFilters where (ObjectId="+ObjectId.ToString() +")and(Deleted=0) Order by FilterOrder"))
                        {
                            // IsLoadObjectFilter records whether any live filters exist, and is
                            // set whether or not rows come back.
                            Base.IsLoadObjectFilter = !Data.Empty();

                            if (!Data.Empty())
                            {
                                Base.Filters = new AdvObjectFilters();
                                while (Data.Read())
                                {
                                    Base.Filters.Add(new AdvObjectFilter(User, RunOption, Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }
                    if (LoadObjectRule == true)
                    {
                        Point = Status.LoadRule;
                        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "select * from ObjectRules where (ObjectId="+ObjectId.ToString() +")and(Deleted=0)"))
                        {
                            if (!Data.Empty())
                            {
                                Base.Rules = new AdvObjectRules();
                                while (Data.Read())
                                {
                                    Base.Rules.Add(new AdvObjectRule(Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }
                    if (LoadObjectParameter == true)
                    {
                        Point = Status.LoadParameter;
                        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "select * from ObjectParameters where (ObjectId="+ObjectId.ToString() +")and(Deleted=0)"))
                        {
                            if (!Data.Empty())
                            {
                                Base.Parameters = new AdvObjectParameters();
                                while (Data.Read())
                                {
                                    Base.Parameters.Add(new AdvObjectParameter(Data.Table.RowToDetail()));
                                }
                            }
                        }
                    }

                    if (LoadUserSetting == true)
                    {
                        // Only the number of user settings is read. IsLoadUserSetting becomes true
                        // for a positive count and false for zero, and stays unset if the scalar
                        // query does not succeed.
                        SqlResult sResult = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "select Count(1) as ACount from UserSettings where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)", "ACount");
                        if (sResult.ResultType == ResultType.Success)
                        {
                            if (sResult.ResultId > 0)
                            {
                                Base.IsLoadUserSetting = true;
                            }
                            else
                            {
                                Base.IsLoadUserSetting = false;
                            };
                        }
                    }
                }
            }
            return Base;
        }
        catch (Exception ex)
        {
            Application.Savelog(User,RunOption,LogType.CriticalError, ResultType.UnKnown, Application.Message(Messages.ErrorInLoadObject, null), Application.Message(Messages.ErrorInLoadObject, null) + ":Status" + Point.ToString(), ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Saves a function definition through Application.Query instead of the user's business query.
    /// An id of -1 marks a new function. The name must be non-empty, pass CheckName, and not match
    /// another live function case-insensitively. A history snapshot is written with ObjectId 0
    /// before the row is updated or inserted, and the ProInsert/ProUpdate result is returned
    /// directly.
    /// </summary>
    public static SqlResult SaveFunction(AdvUser User, RunOption RunOption, Function Function)
    {
        string Name = Function.FunctionName;
        if (string.IsNullOrEmpty(Name))
        {
            return new SqlResult(ResultType.NotValid, -1, User.Message(Messages.ErrorNameIsEmpty));
        }
        if (!Code.CheckName(Name))
        {
            return new SqlResult(ResultType.NotValid, -1, User.Message(Messages.ErrorNameIsNotValid));
        }
        string sWhere = "and(lower(FunctionName)=" + Code.Quote(Name.ToLower(), "'") + ")";
        // For an existing function its own id is excluded from the clash check, so re-saving it
        // under the same name passes.
        if (Function.ApplicationFunctionId != -1)
        {
            sWhere = sWhere + "and(FunctionId<>" + Function.ApplicationFunctionId.ToString() + ")";
        }
        using (SqlOption Option = new SqlOption())
        {
            string SearchId = Application.Query.ExecSQLScaler(User,RunOption, Option, "Select FunctionId from Functions where (Deleted=0)" + sWhere + "", "FunctionId").Result.ToString();
            if (!string.IsNullOrEmpty(SearchId))
            {
                return new SqlResult(ResultType.Exist, -1, User.Message(Messages.ErrorExistData));
            }
        };
        SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.Function, Function.ApplicationFunctionId, Function.FunctionName, Function.ToJson());
        using (SqlOption Option = new SqlOption())
        {
            using (DetailList Details = new DetailList())
            {
                Details.Add("FunctionId", Function.ApplicationFunctionId, FieldType.AutoInc);
                Details.Add("FunctionName", Function.FunctionName);
                Details.Add("FunctionTitle", Function.FunctionTitle);
                Details.Add("FunctionValue", Function.FunctionValue);
                Details.Add("FunctionNote", Function.FunctionNote);
                Details.Add("Deleted", "false", FieldType.Boolean);
                // The same -1 test decides between update and insert; the new id is not copied
                // back onto Function.
                if (Function.ApplicationFunctionId != -1)
                {
                    Details.Add("FunctionId", Function.ApplicationFunctionId, FieldType.AutoInc);
                    return Application.Query.ProUpdate(User, RunOption, Option, "Functions", Details, "FunctionId");
                }
                else
                {
                    return Application.Query.ProInsert(User, RunOption, Option, "Functions", Details, "FunctionId");
                }
            }
        }
    }

    /// <summary>
    /// Saves a test definition the same way SaveFunction saves a function: -1 means new, the name
    /// is validated and checked case-insensitively against live Tests rows, a history snapshot is
    /// written, and the Tests row is updated or inserted through Application.Query.
    /// </summary>
    public static SqlResult SaveObjectTest(AdvUser User, RunOption RunOption, AdvObjectTest ObjectTest)
    {
        string Name = ObjectTest.TestName;
        if (string.IsNullOrEmpty(Name))
        {
            return new SqlResult(ResultType.NotValid, -1, User.Message(Messages.ErrorNameIsEmpty));
        }
        if (!Code.CheckName(Name))
        {
            return new SqlResult(ResultType.NotValid, -1, User.Message(Messages.ErrorNameIsNotValid));
        }
        string sWhere = "and(lower(TestName)=" + Code.Quote(Name.ToLower(), "'") + ")";
        // An existing test's own TestId is excluded, so renaming it to its current name does not
        // report Exist.
        if (ObjectTest.ObjectTestId != -1)
        {
            sWhere = sWhere + "and(TestId<>" + ObjectTest.ObjectTestId.ToString() + ")";
        }
        using (SqlOption Option = new SqlOption())
        {
            string SearchId = Application.Query.ExecSQLScaler(User, RunOption, Option, "Select TestId from Tests where (Deleted=0)" + sWhere + "", "TestId").Result.ToString();
            if (!string.IsNullOrEmpty(SearchId))
            {
                return new SqlResult(ResultType.Exist, -1, User.Message(Messages.ErrorExistData));
            }
        };
        SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.Test, ObjectTest.ObjectTestId, ObjectTest.TestName, ObjectTest.ToJson());
        using (SqlOption Option = new SqlOption())
        {
            using (DetailList Details = new DetailList())
            {
                Details.Add("ObjectTestId", ObjectTest.ObjectTestId, FieldType.AutoInc);
                Details.Add("TestName", ObjectTest.TestName);
                Details.Add("TestTitle", ObjectTest.TestTitle);
                Details.Add("TestValue", ObjectTest.TestValue);
                Details.Add("TestNote", ObjectTest.TestNote);
                Details.Add("TestResult", ObjectTest.TestResult);
                Details.Add("Deleted", "false", FieldType.Boolean);
                if (ObjectTest.ObjectTestId != -1)
                {
                    Details.Add("TestId", ObjectTest.ObjectTestId, FieldType.AutoInc);
                    return Application.Query.ProUpdate(User, RunOption, Option, "Tests", Details, "TestId");
                }
                else
                {
                    return Application.Query.ProInsert(User, RunOption, Option, "Tests", Details, "TestId");
                }
            }
        }
    }

    public static SqlResult DeleteObjectTest(AdvUser User, RunOption RunOption, AdvObjectTest ObjectTest)
    {
        return new SqlResult();
    }

}
