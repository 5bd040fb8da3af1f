/*
 * Finds the differences between the sync list held in Application.ObjectSyncs and the current
 * objects of a program, and lists the stored sync rows for a program. Compare fingerprints each
 * object as an MD5 of its JSON, then gathers the removed, added and changed entries into one
 * ObjectSyncs result.
 */
using System;

namespace ultra_library;

public static class ObjectSyncControl
{
    /// <summary>
    /// BaseDetail is not used; rows are filtered only by program and Deleted false.
    /// </summary>
    public static AdvData GetObjects(AdvUser User, RunOption RunOption, DetailList BaseDetail,
        ProgramBase SelectProgram)
    {
        using (var Sql = new AdvSql("ObjectSyncs"))
        {
            Sql.Append("ProgramId", SelectProgram.ProgramId, FieldType.Integer, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);

            return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
        }
    }

    public static ObjectSyncs Compare(AdvUser User, RunOption RunOption, ProgramBase SelectProgram)
    {
        var newItem = new ObjectSyncs();
        //خواندن سیستجم جدید
        using (var Objects = ObjectControl.Load(User, RunOption, SelectProgram.ProgramId))
        {
            foreach (AdvObject Object in Objects)
            {
                var ObjectSync = new ObjectSync(Object.ObjectName, Object.ObjectCode);
                // The hash covers the object's full saved JSON, so any change in that content
                // changes the hash.
                ObjectSync.ObjectHash =
                    Code.Md5(DetailCompiler.SaveToJson(AdvObjectControl.SaveToJson(User, RunOption, Object), DetailType.Object));
                newItem.Add(ObjectSync);
            }
        }

        //دریافت تغییرات
        var ResultItem = new ObjectSyncs();

        //همه حذف شده ها
        var Compare = Application.ObjectSyncs.Where(x => newItem.GetByCode(((ObjectSync)x).ObjectCode) == null);
        // Entries whose code is missing from the new list are removed objects; they are added to
        // the result without a SyncType being set here.
        foreach (var Item in Compare)
        {
            ResultItem.Add(Item);
        }

        //همه اصافه شده
        Compare = newItem.Where(x => Application.ObjectSyncs.GetByCode(((ObjectSync)x).ObjectCode) == null);
        foreach (var Item in Compare)
        {
            // Objects that are new to this program are marked Addition.
            var ResultSync = ResultItem.Add(Item);
            ResultSync.SyncType = ObjectSyncType.Addition;
        }

        foreach (ObjectSync Item in Application.ObjectSyncs)
        {
            // New entries are looked up by the old entry's ObjectCode; the hash comparison ignores
            // case, so hex case differences do not count as a change.
            var OldResult = newItem.GetByCode(Item.ObjectCode);
            if (OldResult != null &&
                !string.Equals(Item.ObjectHash, OldResult.ObjectHash, StringComparison.OrdinalIgnoreCase))
            {
                // A changed object is reported using its old entry, marked Change.
                var ResultSync = ResultItem.Add(Item);
                ResultSync.SyncType = ObjectSyncType.Change;
            }
        }

        return ResultItem;
    }
}
