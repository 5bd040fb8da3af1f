/*
 * Compares the objects stored for a program with the sync list held in Application.ObjectSyncs and
 * returns only the differences. Compare builds a fresh ObjectSync per object, hashing its JSON
 * export, then sorts entries by ObjectCode into three groups: present only in the application
 * list, present only in the fresh list (marked Addition), or present in both with different hashes
 * (the application entry, marked Change). GetObjects separately returns the raw non-deleted
 * ObjectSyncs rows of a program.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class ObjectSyncHandler
{
    #region Internal Methods

    public static AdvData GetObjects(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectSyncs"))
        {
            Sql.Append("ProgramId", SelectProgram.ProgramId, FieldType.Number, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            return Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
        }
    }

    public static ObjectSyncs Compare(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram)
    {
        ObjectSyncs TempObject = new ObjectSyncs();
        using (AdvObjects Objects = ObjectHandler.Loads(User, RunOption, SelectProgram, false, false, false, false))
        {
            foreach (AdvObject Object in Objects)
            {
                ObjectSync OpenObject = new ObjectSync(Object.ObjectName, Object.ObjectCode, Object.ObjectHash);
                Json ObjectValue = ObjectHandler.SaveToJson(User, RunOption, Object, out ActionMessage Message);
                try
                {
                    if (ObjectValue != null)
                        OpenObject.ObjectHash = Code.Md5(ObjectValue.SaveToJson(DataType.DockType));
                    else OpenObject.SyncNote = Message.Note.ToString();
                    TempObject.Add(OpenObject);
                }
                finally { ObjectValue?.Dispose(); }
            }
        }
        ObjectSyncs TempObjects = new ObjectSyncs();
        // Entries found only in the application list keep whatever SyncType they already carry.
        IEnumerable<Sync> Objects1 = Application.ObjectSyncs.Where(x => TempObject.GetByCode(((ObjectSync)x).ObjectCode) == null);
        foreach (ObjectSync Object in Objects1)
            TempObjects.Add(Object);
        IEnumerable<Sync> Objects2 = TempObject.Where(x => Application.ObjectSyncs.GetByCode(((ObjectSync)x).ObjectCode) == null);
        foreach (ObjectSync Object in Objects2)
            TempObjects.Add(Object).SyncType = SyncType.Addition;
        foreach (ObjectSync AppObject in Application.ObjectSyncs)
        {
            ObjectSync TObject = TempObject.GetByCode(AppObject.ObjectCode);
            // Case is ignored, so 'AB12' and 'ab12' count as equal; objects with matching hashes
            // are left out of the result.
            if (TObject != null && !string.Equals(AppObject.ObjectHash, TObject.ObjectHash, StringComparison.OrdinalIgnoreCase))
                TempObjects.Add(AppObject).SyncType = SyncType.Change;
        }
        return TempObjects;
    }

    #endregion
}
