/*
 * Compares two event sets matched by event name and records the outcome in Message, which callers
 * treat as no difference when empty. The constructor checks counts first, then looks up each Desc
 * event in Base and calls the static Compare to build a string of field labels for the pair.
 * Events that differ, or that are missing from Base, get a Sync mark written onto the Desc event
 * object itself, so the comparison changes its input.
 */
using System;
using System.Text;

/// <summary>
/// 比較事件的相同(兩個設定物件比較)
/// </summary>
public class ObjectCompareEvents : AdvCompare
{
    internal ObjectCompareEvents(AdvObjectEvents Base, AdvObjectEvents Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        int NewCount = 0;
        if (Desc != null && Desc.Count > 0)
        {
            NewCount = Desc.Count;
        }
        // When Base has events, a count mismatch adds one message and skips the per-event checks.
        // For example, 3 events against 2 yield only "Option not Match" and set no Sync marks.
        if (Base != null && Base.Count > 0)
        {
            if (NewCount != Base.Count)
            {
                Result.Append("Option not Match");
            }
            else
            {
                // Only Desc entries are looked up in Base. With equal counts, a Base event that
                // has no Desc counterpart is therefore not named.
                foreach (AdvObjectEvent objectEvent in Desc)
                {
                    if (Base[objectEvent.EventName] != null)
                    {
                        string Message = Compare(objectEvent, Base[objectEvent.EventName], false);
                        if (!string.IsNullOrEmpty(Message))
                        {
                            Result.Append(objectEvent.EventName + "<" + Message + ">");
                            objectEvent.Sync = new Sync(objectEvent.EventName, SyncType.Change, SyncStatus.NotEqual);
                        }
                    }
                    else
                    {
                        Result.Append("Item not find" + objectEvent.EventName);
                        objectEvent.Sync = new Sync(objectEvent.EventName, SyncType.Lack, SyncStatus.NotEqual);
                    }
                }
            }
        }
        else
        {
            // When Base is null or empty, any Desc event at all counts as a mismatch. When both
            // are empty, nothing is appended.
            if (NewCount != 0)
            {
                Result.Append("Option not Match");
            }
        }
        base.Message = Result.ToString();
    }
    /// <summary>
    /// 單一選項比對
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="Desc"></param>
    /// <param name="CheckOptionId"></param>
    /// <returns></returns>
    public static string Compare(AdvObjectEvent Base, AdvObjectEvent Desc, bool CheckOptionId)
    {
        // Labels go in with a leading underscore, in the order of the checks. For example, a
        // differing type and log flag give "_Type_SaveLog", which the constructor wraps as
        // name<_Type_SaveLog>.
        StringBuilder Result = new StringBuilder();
        // Ultra items are compared only when the first argument has them. The event value is
        // compared by its text, ignoring case.
        if (Base.UltraItems != null)
        {
            if (!string.IsNullOrEmpty(new ObjectCompareUltra(Desc.UltraItems, Base.UltraItems).Message))
            {
                Result.Append("_Ultra");
            }
        }
        if (Desc.EventName != Base.EventName)
        {
            Result.Append("_Name");
        }
        if (!string.Equals(Desc.EventValue.ToString(), Base.EventValue.ToString(), StringComparison.OrdinalIgnoreCase))
        {
            Result.Append("_Value");
        }
        if (Desc.EventType != Base.EventType)
        {
            Result.Append("_Type");
        }
        if (Desc.EventStructure != Base.EventStructure)
        {
            Result.Append("_Structure");
        }
        if (Desc.EventRule != Base.EventRule)
        {
            Result.Append("_Rule");
        }
        if (Desc.EventDebug != Base.EventDebug)
        {
            Result.Append("_Debug");
        }
        if (Desc.EventLog != Base.EventLog)
        {
            Result.Append("_SaveLog");
        }
        if (Desc.EventSecure != Base.EventSecure)
        {
            Result.Append("_Secured");
        }
        if (Desc.EventNote != Base.EventNote)
        {
            Result.Append("_Note");
        }
        return Result.ToString();
    }
}
