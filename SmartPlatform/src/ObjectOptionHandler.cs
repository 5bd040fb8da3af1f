/*
 * Reads, validates, saves, copies and deletes the ObjectOptions rows that belong to an object, and
 * hands each option's items to ObjectOptionItemHandler. Saves drives an import. ResetObject stamps
 * the target object id, then each option is matched to an existing row by code or given a fresh
 * code. Save writes it, and ImportOptionItems writes its items under the resulting option id. Save
 * is the single write path. It runs its checks in a fixed order before any insert or update, and
 * afterwards callers rely on ObjectOptionId being filled in. DeleteExtraOptions and DeleteByCode
 * prune rows whose codes are no longer supplied. The Load, Loads and Opens methods return raw data
 * or built option lists.
 */
using Microsoft.AspNetCore.Http.Features;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using TwoFactorAuthNet;

public static class ObjectOptionHandler
{
    /// <summary>
    /// Finds the id of the live option with this code on the given object. It returns 0 both when
    /// the query fails and when it succeeds with a result that does not parse as an integer, so
    /// callers must read Message to tell these apart. For example, a scalar of "17" gives 17 with a
    /// Success message, while a successful query whose result is not numeric gives 0, still with
    /// Success.
    /// </summary>
    public static int GetByCode(AdvUser User, RunOption RunOption, int ObjectId, string OptionCode, out ActionMessage Message)
    {
        // Without a business for this run, or with an empty code, no query is made and the call
        // reports ErrorFindBusiness.
        if (User.Business(RunOption) != null && !string.IsNullOrEmpty(OptionCode))
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectOptions"))
            {
                Sql.Output = "ObjectOptionId";
                Sql.Append("ObjectId", ObjectId, FieldType.Int, "=");
                Sql.Append("OptionCode", OptionCode, FieldType.NVarChar, "=");
                Sql.Append("Deleted", false, FieldType.Bool);

                SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ObjectOptionId");
                if (Result.ResultType == ResultType.Success)
                {
                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                    if (int.TryParse(Result.ToString(), out int OptionId))
                    {
                        return OptionId;
                    }
                    return 0;
                }

                Message = new ActionMessage(Result);
                return 0;
            }
        }
        else
        {
            Message = new ActionMessage(ResultType.gError, Messages.ErrorFindBusiness);
            return 0;
        }
    }
    /// <summary>
    /// Writes every item under ObjectOptionId and returns the notes of all item saves joined into
    /// one string. Before each save, the item's Id is reset to 0 and its ObjectId is set to the
    /// option id. Null or empty Items saves nothing and returns the text of a plain Success result.
    /// </summary>
    public static string ImportOptionItems(AdvUser User, RunOption RunOption, AdvObjectOptionItems Items, int ObjectOptionId)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        try
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvObjectOptionItem ObjectOptionItem in Items)
                {
                    ObjectOptionItem.Id = 0;
                    ObjectOptionItem.ObjectId = ObjectOptionId;

                    SqlResult ItemResult = ObjectOptionItemHandler.Save(User, RunOption, ObjectOptionItem);
                    Result.Append(ItemResult.Note);
                }
            }
        }
        catch (Exception ex)
        {
            // An exception stops the loop. Items saved before it stay saved, and its message is
            // added after the notes already gathered.
            Result.Append(ex.Message);
        }

        return Result.ToString();
    }
    /// <summary>
    /// Imports a set of options into object ObjectId and returns one result per option, keyed by
    /// OptionName. Option.Replace chooses between overwriting and copying. Any value other than No
    /// looks up an existing row with the same code, so Save updates it, or inserts when the lookup
    /// yields 0. No clears the id and issues a new GUID code, so every option is inserted as a new
    /// copy beside the existing ones.
    /// </summary>
    public static SqlResults Saves(AdvUser User, RunOption RunOption, AdvObjectOptions Options, int ObjectId, ImportOption Option)
    {
        // Stamps ObjectId on every option and its items before the loop, so the code lookups and
        // saves below work against the target object.
        ResetObject(Options, ObjectId);

        SqlResults Results = new SqlResults();
        foreach (AdvObjectOption Option1 in Options)
        {
            if (Option.Replace != ReplaceType.No)
            {
                // The lookup's message is not examined. A failed lookup yields 0, and the option
                // is then inserted.
                Option1.ObjectOptionId = GetByCode(User, RunOption, ObjectId, Option1.OptionCode, out ActionMessage Message);
            }
            else
            {
                Option1.ObjectOptionId = 0;
                Option1.OptionCode = Code.GetGuid();
            }
            Option1.ObjectId = ObjectId;

            // On insert, Save writes the new id back into Option1, and the item import below uses
            // that id.
            SqlResult Result = Save(User, RunOption, Option1);
            // Only item-structured options import items, and only when LoadItems reports that it
            // loaded them. The notes returned by the import are not kept.
            if (Option1.OptionStructure == ObjectOptionStructure.Item && Option1.LoadItems(User, RunOption))
            {
                ImportOptionItems(User, RunOption, Option1.Items, Option1.ObjectOptionId);
            }

            Results.Add(Option1.OptionName, Result);
        }

        return Results;
    }
    /// <summary>
    /// Validates and writes one option, inserting when ObjectOptionId is 0 and updating otherwise.
    /// It returns either the first failed check or the database result. The checks run in this
    /// order: empty name, name pattern via Code.CheckName, reserved names, duplicate name on the
    /// same object and detail, code uniqueness through GuidCode, then an empty value for simple
    /// options.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, AdvObjectOption ObjectOption)
    {
        SqlResult Result = new SqlResult();
        if (string.IsNullOrEmpty(ObjectOption.OptionName))
        {
            Result.ResultType = ResultType.Warning;
            Result.Note = User.Message(Messages.ErrorNameIsEmpty);
            return Result;
        }

        if (!Code.CheckName(ObjectOption.OptionName))
        {
            Result.ResultType = ResultType.gError;
            Result.Note = User.Message(Messages.ErrorNameIsNotValid);
            return Result;
        }

        // Reserved names are compared after lower-casing, so "Setting" or "EVENT" are rejected
        // with a Warning just like "setting".
        string[] BaseNames = { "platform", "setting", "event", "object" };
        if (Array.IndexOf(BaseNames, ObjectOption.OptionName.ToLower()) != -1)
        {
            Result.ResultType = ResultType.Warning;
            Result.Note = User.Message(Messages.ErrorOptionIsBase);
            return Result;
        }
        

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The duplicate check matches names case-insensitively within the same ObjectId and
            // ObjectDetailId, among rows not deleted. When updating, the option's own row is
            // excluded, so saving it under its current name is not a clash. For example, renaming
            // option 8 to "Color" fails if another live option on that object and detail is named
            // "color".
            StringBuilder Options = new StringBuilder($"and(lower(OptionName)=N{Code.Quote(ObjectOption.OptionName.ToLower(), "'")})");
            if (ObjectOption.ObjectOptionId != 0)
            {
                Options.Append($"and(ObjectOptionId<>{ObjectOption.ObjectOptionId})");
            }

            // Any non-empty scalar means another row already holds the name, and the save stops
            // with ErrorExistData before anything is written.
            if (!string.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select ObjectOptionId from ObjectOptions where (ObjectId=" + ObjectOption.ObjectId.ToString() + ")and(ObjectDetailId=" + ObjectOption.ObjectDetailId.ToString() + ")and(Deleted=0)" + (Options == null ? null : Options.ToString()), "ObjectOptionId").Result.ToString()))
            {
                Result.ResultType = ResultType.Invalid;
                Result.Note = User.Message(Messages.ErrorExistData);
                return Result;
            }
        }

        // The uniqueness check below needs a code, so a missing one is replaced by a new GUID. The
        // new code stays on the object passed in.
        if (string.IsNullOrEmpty(ObjectOption.OptionCode))
        {
            ObjectOption.OptionCode = Code.GetGuid();
        }
        using (GuidCode Guid = new GuidCode("ObjectOptions", ObjectOption.OptionCode))
        {
            // When CheckExist returns false, the save stops and returns the result type and
            // message it produced, the message passed through User.Message.
            if (!Guid.CheckExist(User, RunOption, "ObjectOptionId", ObjectOption.ObjectOptionId, "OptionCode", out ActionMessage Message))
            {
                Result.ResultType = Message.ResultType;
                Result.Note = User.Message(Message.Message);
                return Result;
            }
        }

        // Before an existing option is overwritten, the option as passed in is serialized to JSON
        // and recorded in the object's history under its id and name.
        if (ObjectOption.ObjectOptionId != 0)
        {
            Json BackupJson = ObjectOption.ToJson(User, RunOption, ObjectItemType.Option, out ActionMessage Message);
            ObjectHandler.SaveObjectHistory(User, RunOption, ObjectOption.ObjectId, ObjectHistoryType.Option, ObjectOption.ObjectOptionId, ObjectOption.OptionName, BackupJson);
        }

        // Simple options must carry a value unless the name starts with an underscore. An option
        // named "_temp" may be saved empty, while "temp" with an empty ToString() is rejected as
        // Invalid.
        if (ObjectOption.OptionStructure == ObjectOptionStructure.Simple && !ObjectOption.OptionName.StartsWith("_") && string.IsNullOrEmpty(ObjectOption.ToString()))
        {
            Result.ResultType = ResultType.Invalid;
            Result.Note = User.Message(Messages.ErrorValueIsEmpty);
            return Result;
        }

        // Builds the column list shared by insert and update. Deleted is always written as false.
        using (JsonList Json = new JsonArray())
        {

            Json.Add("ObjectId", ObjectOption.ObjectId, FieldType.Int);
            Json.Add("ObjectDetailId", ObjectOption.ObjectDetailId, FieldType.Int);
            Json.Add("OptionCode", ObjectOption.OptionCode, FieldType.NVarChar);
            Json.Add("OptionName", ObjectOption.OptionName, FieldType.NVarChar);
            Json.Add("OptionValue", ObjectOption.OptionValue, FieldType.NVarChar);
            Json.Add("OptionType", (int)ObjectOption.OptionType, FieldType.Int);
            Json.Add("OptionStructure", (int)ObjectOption.OptionStructure, FieldType.Int);
            Json.Add("OptionRule", ObjectOption.OptionRule, FieldType.Int);
            Json.Add("OptionDebug", ObjectOption.OptionDebug, FieldType.Bool);
            Json.Add("OptionLog", ObjectOption.OptionLog, FieldType.Bool);
            Json.Add("OptionSecure", ObjectOption.OptionSecure, FieldType.Bool);
            Json.Add("OptionNote", ObjectOption.OptionNote, FieldType.NVarChar);
            Json.Add("Deleted", "false", FieldType.Bool);

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                if (ObjectOption.ObjectOptionId != 0)
                {
                    // The primary key is added only for updates, naming the row ProUpdate changes.
                    Json.Add("ObjectOptionId", ObjectOption.ObjectOptionId, FieldType.Primary);
                    Result = Application.Query.ProUpdate(User, RunOption, SqlOption, "ObjectOptions", Json, "ObjectOptionId");
                }
                else
                {
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "ObjectOptions", Json, "");
                    if (Result.ResultType == ResultType.Success)
                    {
                        // The new id is written back so the caller and the item loop below see it.
                        ObjectOption.ObjectOptionId = (int)Result.ResultId;
                    }
                }
            }

            // Items are saved whatever the option's result was, and their results are not folded
            // into the returned result. Each item receives the option id in its ObjectId.
            if (ObjectOption.Items != null)
            {
                foreach (AdvObjectOptionItem Item in ObjectOption.Items)
                {
                    Item.ObjectId = ObjectOption.ObjectOptionId;

                    SqlResult ItemResult = ObjectOptionItemHandler.Save(User, RunOption, Item);
                }
            }

            return Result;
        }
    } 
    public static SqlResult SaveObjectOptionFunction(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new SqlResult();
    }    
    /// <summary>
    /// Deletes an option only when it has no live items. Otherwise it returns Error with no note
    /// and deletes nothing.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ObjectOptionId)
    {
        SqlResult Result = new SqlResult();
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            if (Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select Count(1)as ACount from ObjectOptionItems where (ObjectOptionId=" + ObjectOptionId.ToString() + ")and(Deleted=0)", "ACount").Result.ToString() != "0")
            {
                Result.ResultType = ResultType.Error;
                return Result;
            }

            using (JsonList Json = new JsonArray())
            {
                Json.Add("ObjectOptionId", ObjectOptionId, FieldType.Primary);
                Result = Application.Query.ProDelete(User, RunOption, SqlOption, "ObjectOptions", Json, "ObjectOptionId");
                // A positive ResultId is taken to mean the delete happened. After that, any items
                // still live for the option are marked deleted.
                if (Result.ResultId > 0)
                {
                    Application.Query.RunSQL(User, RunOption, SqlOption, "Update ObjectOptionItems set Deleted=1 where (ObjectOptionId=" + ObjectOptionId.ToString() + ")And(Deleted=0)");
                }

                return Result;
            }
        }
    }
    /// <summary>
    /// Deletes by OptionCode alone. The key passed to ProDelete names no object, so the code is the
    /// only filter supplied.
    /// </summary>
    public static SqlResult DeleteByCode(AdvUser User, RunOption RunOption, string OptionCode)
    {
        SqlResult Result = new SqlResult();
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Json = new JsonArray())
            {
                Json.Add("OptionCode", OptionCode, FieldType.NVarChar);
                return Application.Query.ProDelete(User, RunOption, SqlOption, "ObjectOptions", Json, "ObjectOptionId");
            }
        }
    }

    /// <summary>
    /// Brings an object's stored options in line with an incoming set by deleting every stored
    /// option whose code is absent from it. For example, stored codes A, B, C with incoming A, C
    /// delete only B. A null Options deletes every stored option that has a code. Options without a
    /// code are neither kept nor deleted. Individual delete results are ignored, and the call
    /// always returns Success with ResultId -1.
    /// </summary>
    public static SqlResult DeleteExtraOptions(AdvUser User, RunOption RunOption, AdvObjectOptions Options, int ObjectId)
    {
        using (AdvObjectOptions OldOptions = ObjectOptionHandler.Opens(User, RunOption, ObjectId))
        {
            // A HashSet keeps each membership test constant-time and absorbs duplicate codes in
            // the incoming set.
            HashSet<string> KeepSet = new HashSet<string>();
            if (Options != null)
            {
                foreach (AdvObjectOption Options1 in Options)
                {
                    if (!string.IsNullOrEmpty(Options1.OptionCode))
                    {
                        KeepSet.Add(Options1.OptionCode);
                    }
                }
            }

            foreach (AdvObjectOption Options2 in OldOptions)
            {
                if (!string.IsNullOrEmpty(Options2.OptionCode) && !KeepSet.Contains(Options2.OptionCode))
                {
                    DeleteByCode(User, RunOption, Options2.OptionCode);
                }
            }

            return new SqlResult(ResultType.Success, -1, "");
        }
    }

    /// <summary>
    /// Returns, as text, the ObjectOptionId of the live item with this id, exactly as the scalar
    /// query's Result gives it.
    /// </summary>
    public static string GetByItemId(AdvUser User, RunOption RunOption, string ObjectOptionItemId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectOptionItems"))
        {
            Sql.Output = "ObjectOptionId";
            Sql.Append("ObjectOptionItemId", ObjectOptionItemId, FieldType.Int, "=");
            Sql.Append("Deleted", false, FieldType.Bool);

            return Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ObjectOptionId").Result.ToString();
        }
    }
    /// <summary>
    /// Fetches the first live option on the object whose name matches, or null when none does.
    /// Unlike the duplicate check in Save, the name is not lower-cased here, so case handling comes
    /// from the database comparison.
    /// </summary>
    public static AdvObjectOption GetByName(AdvUser User, RunOption RunOption, int ObjectId, string OptionName)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ObjectOptions where (ObjectId=" + ObjectId.ToString() + ")and(OptionName=" + Code.Quote(OptionName, "'") + ")and(Deleted=0)"))
            {
                if (Data.Read())
                {
                    return new AdvObjectOption(User, RunOption, Data.RowToDetail());
                }
                return null;
            }
        }
    }    
    /// <summary>
    /// Returns the data for at most one live option. The caller owns the returned AdvData and
    /// disposes it.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectOptionId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ObjectOptions where (ObjectOptionId=" + ObjectOptionId.ToString() + ")and(Deleted=0)");
        }
    }
    /// <summary>
    /// Returns all live options of an object with no ordering. Opens builds option objects from
    /// this data.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "select * from ObjectOptions where (ObjectId=" + ObjectId.ToString() + ")and(deleted=0)");
        }
    }
    /// <summary>
    /// Turns the rows from Loads into an AdvObjectOptions list, one AdvObjectOption per row, and
    /// disposes the data when done. An object without options gives an empty list, never null.
    /// </summary>
    public static AdvObjectOptions Opens(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Loads(User, RunOption, ObjectId))
            {
                AdvObjectOptions Result = new AdvObjectOptions();
                while (Data.Read())
                {
                    Result.Add(new AdvObjectOption(User, RunOption, Data.RowToDetail()));
                }
                return Result;
            }
        }
    }
    /// <summary>
    /// Narrows Loads to the live options attached to one detail of the object.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectId, int ObjectDetailId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ObjectOptions where (ObjectId=" + ObjectId.ToString() + ")and(ObjectDetailId=" + ObjectDetailId.ToString() + ")and(Deleted=0)");
        }
    }
    public static AdvData Loads(AdvUser User, RunOption RunOption, AdvObjectConditions Conditions)
    {
        return new AdvData();
    }

    /// <summary>
    /// Prepares options for insertion as copies. Each option gets id 0 and a new GUID code, its
    /// items get new codes through ObjectItemHandler.ResetCode, and each of its direct items has
    /// ParentId cleared to 0. Null or empty input is left untouched.
    /// </summary>
    internal static void ResetCode(AdvObjectOptions Items)
    {
        if (Items != null && Items.Count > 0)
        {
            foreach (AdvObjectOption Option in Items)
            {
                Option.ObjectOptionId = 0;
                Option.OptionCode = Code.GetGuid();

                if (Option.Items != null && Option.Items.Count > 0)
                {
                    ObjectItemHandler.ResetCode(Option.Items);
                    foreach (ObjectItem Item1 in Option.Items)
                    {
                        Item1.ParentId = 0;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Moves options and their items onto ObjectId without touching ids or codes. A later save of
    /// an option with a nonzero id therefore still targets its existing row.
    /// </summary>
    internal static void ResetObject(AdvObjectOptions Items, int ObjectId)
    {
        if (Items != null && Items.Count > 0)
        {
            foreach (AdvObjectOption Option in Items)
            {
                Option.ObjectId = ObjectId;

                if (Option.Items != null && Option.Items.Count > 0)
                {
                    ObjectItemHandler.ResetObject(Option.Items, ObjectId);
                }
            }
        }
    }
    /// <summary>
    /// Lists id, object and name of the object's options that are bound to no detail, sorted by
    /// name. In and OptionKind are inserted verbatim as the operator and the list. Query is
    /// appended verbatim after the name test, so it must be empty or begin with a connective such
    /// as and(...). For example, In "not in" with OptionKind "'a','b'" lists every other option.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectId, string In, string OptionKind, string Query)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption, $"Select ObjectOptionId,ObjectId,OptionName from ObjectOptions where (ObjectId={ObjectId.ToString()})and((ObjectDetailId is null)or(ObjectDetailId=0))and(OptionName {In} ({OptionKind})){Query}and(Deleted=0) order by OptionName");
        }
    }
}
