/*
 * Imports program objects from JSON into a program. It first settles which program to use, then
 * imports either a single object or every object in the list through ObjectHandler.ImportObject.
 * It returns one SqlResult, which carries the new ObjectId on a successful single import and -1
 * for a batch.
 */
using System;
using System.CodeDom;

namespace SmartPlatform.TransferManager;

/// <summary>
/// Transfer Object Data
/// </summary>
public static class TransferObject
{

    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        // Defaults the target program to the user's current program for the given RunOption; the
        // overload below may replace it.
        return Run(User, RunOption, User.Program(RunOption), Option, BaseDetail);
    }

    /// <summary>
    /// Run Transfer Object Data
    /// </summary>
    /// <param name="User">Woking Entity</param>
    public static SqlResult Run(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram, ImportOption Option, JsonList BaseDetail)
    {
        //اگر آبجکت به صورت تنها زده شده باشد
        if (Option.SelectProgram != null)
        {
            // A program set on the ImportOption takes precedence over both the passed program and
            // any ProgramCode in the JSON. BaseDetail is indexed right after this check, so it
            // must not be null on this path.
            SelectProgram = Option.SelectProgram;
        }
        else if (BaseDetail["Object"] != null && BaseDetail["Object"].Items != null && BaseDetail["Object"].Items["ProgramCode"] != null)
        {
            //بازیابی اطلاعات از حافظه نصب برنامه
            Programs Installs = Application.Programs;
            // The ProgramCode from the JSON must match an installed program. If
            // Application.Programs is null or has no program with that code, the import stops with
            // ErrorFindProgram before any object is loaded.
            if (Installs != null)
            {
                ProgramInfo Setup = Installs.GetByCode(BaseDetail["Object"].Items["ProgramCode"].ToString());
                if (Setup != null)
                {
                    SelectProgram = Setup;
                }
                else
                {
                    //برنامه فعالی یافت نشد
                    return new SqlResult(ResultType.Faults, -1, User.Message(Messages.ErrorFindProgram));
                }
            }
            else
            {
                //برنامه فعالی یافت نشد
                return new SqlResult(ResultType.Faults, -1, User.Message(Messages.ErrorFindProgram));
            }
        }

        //این گزینه زمانی بکار می رود که آبجکت تنها روی آن کلیک شده باشد
        if (BaseDetail["Object"] != null)
        {
            // When the list itself has an "Object" entry, the whole list is read as one object
            // rather than as a batch.
            var Object = ObjectHandler.LoadFromJson(User, RunOption, BaseDetail, out ActionMessage action);
            try
            {
                // A load failure returns a fault with the load note; the finally block still runs,
                // and it does nothing because the object is null.
                if (Object == null) return new SqlResult(ResultType.Faults, action.Note.ToString());
                // The object is assigned to the resolved program before import, whatever program
                // id the JSON carried.
                Object.ProgramId = SelectProgram.ProgramId;
                var res = ObjectHandler.ImportObject(User, RunOption, SelectProgram, Object, Option);
                if (res.ResultType == ResultType.Successfull)
                {
                    // On success the result carries Object.ObjectId, read after the import, so the
                    // caller receives the id the import left on the object.
                    return new SqlResult(res.ResultType, Object.ObjectId, res.Note);
                }
                else
                {
                    return res;
                }
            }
            finally
            {
                Object?.Dispose();
            }
        }
        else
        {
            // Batch path: every entry is imported on its own, and the result of each is recorded
            // under that entry's object name.
            SqlResults result = new();
            foreach (JsonItem Detail in BaseDetail)
            {
                if (Detail.Items != null)
                {
                    string ObjectName = "";
                    // The name is read only for the result key. An entry without Object.ObjectName
                    // is recorded under an empty name.
                    if (Detail.Items != null && Detail.Items.ContainsKey("Object") && Detail.Items["Object"].Items != null && Detail.Items["Object"].Items["ObjectName"] != null)
                    {
                        ObjectName = Detail.Items["Object"].Items["ObjectName"].ToString();
                    }

                    var Item = ObjectHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);
                    try
                    {
                        if (Item == null)
                        {
                            result.Add(ObjectName, new SqlResult(ResultType.Faults, action.Note.ToString()));
                            // continue inside try still runs the finally block, so the item is
                            // disposed before the next entry. Both branches continue, so the fault
                            // line below is reached only when Items is null.
                            continue;
                        }
                        else
                        {
                            result.Add(ObjectName, ObjectHandler.ImportObject(User, RunOption, SelectProgram, Item, Option));
                            continue;
                        }
                    }
                    finally
                    {
                        Item?.Dispose();
                    }
                }

                // An entry with no Items is recorded as an ErrorFindItem fault under an empty key.
                result.Add("", new SqlResult(ResultType.Faults, User.Message(Messages.ErrorFindItem)));
            }

            // The batch result always carries -1 as its id, because each entry may create a
            // different object.
            return new SqlResult(result.ResultType, -1, result.Note);
        }
    }
}
