/*
 * Compares incoming object sync records with the current object definitions, matching them by
 * ObjectName, and returns a new ObjectSyncs that describes each difference. A record whose
 * definition exists is compared by hash. A record with no definition is marked as an addition. A
 * definition with no record is serialized to JSON and marked as lacking. Null input or any
 * exception sets ResultType.Error on the returned list.
 */
using System;

/// <summary>
/// 檢查物件
/// </summary>
public static class ObjectChecker
{
    /// <summary>
    /// 檢查物件
    /// </summary>
    /// <param name="Source"></param>
    /// <param name="Desc"></param>
    /// <returns></returns>
    public static ObjectSyncs Check(AdvUser User, RunOption RunOption, ObjectSyncs Source, AdvObjects Desc)
    {
        ObjectSyncs result = new ObjectSyncs();
        try
        {
            // If either list is null, an empty error result is returned rather than an exception.
            if (Source == null || Desc == null)
            {
                result.ResultType = ResultType.Error;
                return result;
            }
            //------------------------------------
            // 在資料庫檢查資料
            foreach (ObjectSync ci in Source)
            {
                AdvObject Model = Desc[ci.ObjectName];
                if (Model != null)
                {
                    //------------------------------------
                    // 檢查雜湊值
                    if (!string.IsNullOrEmpty(Model.ObjectHash) && !string.IsNullOrEmpty(ci.ObjectHash))
                    {
                        // Reached only when both hashes are non-empty; a matched object with
                        // either hash empty adds nothing to the result. Hashes are compared
                        // ignoring case, and a mismatch is reported as a Change.
                        ObjectSync Item = new ObjectSync(ci.ObjectName, ci.ObjectCode, ci.ObjectHash);
                        Item.ObjectJson = ci.ObjectJson;
                        if (string.Equals(Model.ObjectHash, ci.ObjectHash, StringComparison.OrdinalIgnoreCase))
                        {
                            Item.SyncStatus = SyncStatus.Equal;
                            Item.SyncType = SyncType.Equal;
                            Item.SyncNote = "";
                        }
                        else
                        {
                            Item.SyncStatus = SyncStatus.NotEqual;
                            Item.SyncType = SyncType.Change;
                            Item.SyncNote = "Hash check NotValid";
                        }
                        result.Add(Item);
                    }
                }
                else
                {
                    // No definition has this name, so the incoming record is kept with its JSON as
                    // an Addition.
                    ObjectSync Item = new ObjectSync(ci.ObjectName, ci.ObjectCode, ci.ObjectHash);
                    Item.ObjectJson = ci.ObjectJson;
                    Item.SyncNote = "Not find Model";
                    Item.SyncStatus = SyncStatus.NotEqual;
                    Item.SyncType = SyncType.Addition;
                    result.Add(Item);
                }
            }
            //------------------------------------
            // 在資料定義讀取資料
            foreach (AdvObject ci in Desc)
            {
                // Definitions missing from Source are reported as Lack, with JSON produced by
                // ObjectHandler.SaveToJson in Describe form. When serialization returns null, the
                // handler's note is recorded instead and no JSON is assigned.
                if (Source[ci.ObjectName] == null)
                {
                    ObjectSync Item = new ObjectSync(ci.ObjectName, ci.ObjectCode, ci.ObjectHash);
                    using (Json Result = ObjectHandler.SaveToJson(User, RunOption, ci, out ActionMessage _Message))
                    {
                        if (Result != null)
                        {
                            Item.ObjectJson = Result.SaveToJson(DataType.Describe);
                            Item.SyncNote = "Not find";
                            Item.SyncStatus = SyncStatus.NotEqual;
                            Item.SyncType = SyncType.Lack;
                        }
                        else
                        {
                            Item.SyncNote = _Message.Note.ToString();
                            Item.SyncStatus = SyncStatus.NotEqual;
                            Item.SyncType = SyncType.Lack;
                        }
                        result.Add(Item);
                    }
                }
            }
            result.ResultType = ResultType.Successful;
            return result;
        }
        catch (Exception)
        {
            // Items added before the exception stay in the returned list.
            result.ResultType = ResultType.Error;
            return result;
        }
    }
}
