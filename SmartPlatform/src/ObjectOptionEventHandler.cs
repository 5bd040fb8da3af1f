/*
 * Stores and reads event entries that belong to an object option item, all against the Platform
 * SQL source. Save validates an event in a fixed order (name present, name format, reserved names,
 * uniqueness within its option item, event code), records history for an existing event, then
 * inserts or updates the row and writes a new id back onto the event. Load, Loads and Opens read
 * only rows whose Deleted flag is 0; Opens wraps the rows as event objects while Loads returns the
 * raw data. Delete sends the id to the shared delete procedure call.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Web;

public static class ObjectOptionEventHandler
{
    /// <summary>
    /// Removes one event by id through the shared ProDelete call, which is given the table name and
    /// the key column; the returned SqlResult reports the outcome.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ObjectOptionEventId)
    {
        SqlResult Result = new SqlResult();
        using (SqlOption sOption = new SqlOption(SqlSource.Platform))
        {
            using (JsonList jPrams = new JsonArray())
            {
                // The id is passed as an Identity field so the delete call can use it as the key
                // that matches the row.
                jPrams.Add("ObjectOptionEventId", ObjectOptionEventId, FieldType.Identity);
                Result = Application.Query.ProDelete(User, RunOption, sOption, "ObjectOptionEvents", jPrams, "ObjectOptionEventId");
            }
        }

        return Result;
    }
    /// <summary>
    /// Returns at most one row ("top 1") for the id, and only if it is not flagged as deleted, so a
    /// deleted event gives an empty result.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectOptionEventId)
    {
        using (SqlOption sOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, sOption, "Select top 1 * from ObjectOptionEvents where (ObjectOptionEventId=" + ObjectOptionEventId.ToString() + ")and(Deleted=0)");
        }
    }
    /// <summary>
    /// Lists every live event of one option item as raw data, with no ordering applied.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectOptionItemId)
    {
        using (SqlOption sOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, sOption, "Select * from ObjectOptionEvents where (ObjectOptionItemId=" + ObjectOptionItemId.ToString() + ")and(Deleted=0)");
        }
    }

    /// <summary>
    /// Each failed check returns at once with its own ResultType and a message in the user's
    /// language; later checks and the save never run, and ObjectEvent is only changed once all
    /// checks pass.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, AdvObjectOptionEvent ObjectEvent)
    {
        SqlResult Result = new SqlResult();

        #region ==== Check Valid ===
        if (string.IsNullOrEmpty(ObjectEvent.EventName))
        {
            Result.ResultType = ResultType.Warning;
            Result.Note = User.Message(Messages.ErrorNameIsEmpty);
            return Result;
        }
        if (!Code.CheckName(ObjectEvent.EventName))
        {
            Result.ResultType = ResultType.InvalidData;
            Result.Note = User.Message(Messages.ErrorNameIsNotValid);
            return Result;
        }
        // The reserved names are compared after lowering, so "Event" or "OBJECT" are refused as
        // well as "event" and "object".
        if (Array.IndexOf(new[] { "platform", "setting", "event", "object" }, ObjectEvent.EventName.ToLower()) != -1)
        {
            Result.ResultType = ResultType.Warning;
            Result.Note = User.Message(Messages.ErrorOptionIsBase);
            return Result;
        }
        using (SqlOption sOption = new SqlOption(SqlSource.Platform))
        {
            // The name check is case-insensitive: "OnSave" builds and(lower(EventName)=N'onsave'),
            // with the value quoted by Code.Quote.
            StringBuilder wh = new StringBuilder("and(lower(EventName)=N" + Code.Quote(ObjectEvent.EventName.ToLower(), "'") + ")");
            // When editing an existing event, for example id 12, and(ObjectOptionEventId<>12) is
            // added so the row being saved does not count as its own duplicate.
            if (ObjectEvent.ObjectOptionEventId != 0)
            {
                wh.Append("and(ObjectOptionEventId<>" + ObjectEvent.ObjectOptionEventId.ToString() + ")");
            }
            // Uniqueness is scoped to the same ObjectOptionId and ObjectOptionItemId among live
            // rows; any id returned means another event already uses the name there.
            if (!string.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, sOption, "Select ObjectOptionEventId from ObjectOptionEvents where (ObjectOptionId=" + ObjectEvent.ObjectOptionId.ToString() + ")and(ObjectOptionItemId=" + ObjectEvent.ObjectOptionItemId.ToString() + ")and(Deleted=0)" + wh.ToString(), "ObjectOptionEventId").Result.ToString()))
            {
                Result.ResultType = ResultType.ExistInDatabase;
                Result.Note = User.Message(Messages.ErrorExistData);
                return Result;
            }
        }

        // The event code is checked next, with the current event id and the EventCode column
        // handed to CheckExist; on failure its ResultType and message are passed back to the
        // caller.
        using (GuidCode gCode = new GuidCode("ObjectOptionEvents", ObjectEvent.EventCode))
        {
            ActionMessage aMessage;
            if (!gCode.CheckExist(User, RunOption, "ObjectOptionEventId", ObjectEvent.ObjectOptionEventId, "EventCode", out aMessage))
            {
                Result.ResultType = aMessage.ResultType;
                Result.Note = User.Message(aMessage.Message);
                return Result;
            }
        }
        // For an existing event, a JSON snapshot is written to the object history before the row
        // is changed, keyed by object id, event id and name.
        if (ObjectEvent.ObjectOptionEventId != 0)
        {
            Json jHistory = ObjectEvent.ToJson(User, RunOption, ObjectItemType.Option, out ActionMessage Message);
            ObjectHandler.SaveObjectHistory(User, RunOption, ObjectEvent.ObjectId, ObjectHistoryType.Event, ObjectEvent.ObjectOptionEventId, ObjectEvent.EventName, jHistory);

        }

        if (ObjectEvent.EventStructure == ObjectOptionStructure.Value && !ObjectEvent.EventName.StartsWith("_") && string.IsNullOrEmpty(ObjectEvent.ToString()))
        {
            Result.ResultType = ResultType.ExistInDatabase;
            Result.Note = User.Message(Messages.ErrorValueIsEmpty);
            return Result;
        }
        #endregion

        #region ==== Save ===
        using (JsonList jPara = new JsonArray())
        {
            // A missing EventCode is filled with a new GUID before the parameters are built, so a
            // new row always gets a code and the caller's object keeps it.
            if (string.IsNullOrEmpty(ObjectEvent.EventCode))
            {
                ObjectEvent.EventCode = Code.GetGuid();
            }

            jPara.Add("ObjectOptionId", ObjectEvent.ObjectOptionId, FieldType.Integer);
            jPara.Add("ObjectOptionItemId", ObjectEvent.ObjectOptionItemId, FieldType.Integer);

            jPara.Add("EventCode", ObjectEvent.EventCode, FieldType.Text);
            jPara.Add("EventName", ObjectEvent.EventName, FieldType.Text);
            jPara.Add("EventValue", ObjectEvent.EventValue, FieldType.Text);

            jPara.Add("EventType", (int)ObjectEvent.EventType, FieldType.Integer);
            jPara.Add("EventStructure", (int)ObjectEvent.EventStructure, FieldType.Integer);
            jPara.Add("EventRule", ObjectEvent.EventRule, FieldType.Integer);

            jPara.Add("EventDebug", ObjectEvent.EventDebug, FieldType.Boolean);
            jPara.Add("EventLog", ObjectEvent.EventLog, FieldType.Boolean);
            jPara.Add("EventSecure", ObjectEvent.EventSecure, FieldType.Boolean);
            jPara.Add("EventNote", ObjectEvent.EventNote, FieldType.Text);
            // Deleted is always written as false, so saving clears the flag on the row.
            jPara.Add("Deleted", "false", FieldType.Boolean);

            using (SqlOption sOption = new SqlOption(SqlSource.Platform))
            {
                // A non-zero id means update by ObjectOptionEventId; zero means insert.
                if (ObjectEvent.ObjectOptionEventId != 0)
                {
                    jPara.Add("ObjectOptionEventId", ObjectEvent.ObjectOptionEventId, FieldType.Identity);
                    Result = Application.Query.ProUpdate(User, RunOption, sOption, "ObjectOptionEvents", jPara, "ObjectOptionEventId");
                }
                else
                {
                    Result = Application.Query.ProInsert(User, RunOption, sOption, "ObjectOptionEvents", jPara, "ObjectOptionEventId");
                    if (Result.ResultType == ResultType.Successful)
                    {
                        // On a successful insert the new identity from ResultId is stored on the
                        // event, so a later Save of the same object updates instead of inserting
                        // again.
                        ObjectEvent.ObjectOptionEventId = (int)Result.ResultId;
                    }
                }
            }

            return Result;
        }
        #endregion
    }
    /// <summary>
    /// Unlike Loads, this wraps each live row of the option item in an AdvObjectOptionEvent built
    /// from the row's detail.
    /// </summary>
    internal static AdvObjectOptionEvents Opens(AdvUser User, RunOption RunOption, int ObjectOptionItemId)
    {
        using (SqlOption sOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData tData = Application.Query.ExecSQL(User, RunOption, sOption, "Select * from ObjectOptionEvents where (ObjectOptionItemId=" + ObjectOptionItemId.ToString() + ")and(Deleted=0)"))
            {
                // When the item has no live events the method returns null, not an empty
                // collection, so callers must check for null.
                if (!tData.Empty())
                {
                    AdvObjectOptionEvents rbOptions = new AdvObjectOptionEvents();

                    while (tData.Read())
                    {
                        rbOptions.Add(new AdvObjectOptionEvent(User, RunOption, tData.RowToDetail()));
                    }
                    return rbOptions;
                }
                else
                {
                    return null;
                }
            }

        }
    }
}
