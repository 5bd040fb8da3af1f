/*
 * Brings the platform database in line with the built-in data models, then runs the registered
 * application validations. Schemas go first, then tables, views, procedures and functions; for
 * each model the checker reports as out of sync, a fixer builds SQL that is run at once. The first
 * SQL result other than OK or None, a failing validation, or an exception ends the run with a
 * Faulted TaskResult; for SQL failures it carries the script followed by the result's note.
 * Otherwise the task finishes as RanToCompletion.
 */
using System.Linq;
using System.Threading.Tasks;

public static class PlatformVerificaion
{
    public static TaskResult Verify(AdvUser User, RunOption RunOption)
    {
        try
        {
            TaskResult Base = new TaskResult();
            // The built-in models are initialised before GetItems is asked for schemas, tables,
            // views, procedures and functions.
            PlatformDataModels.Initial();
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                PlatformModels Schemas = PlatformDataModels.GetItems(DataModelType.Schema);
                Option.ProgramId = 0;
                using (BaseModels Files = Application.Query.Schemas(User, RunOption, Option))
                {
                    // Each built-in schema is checked against the database schema of the same name
                    // from Files; when they differ, the fixer's script, if any, runs immediately,
                    // and the first failed run stops the whole verification.
                    foreach (PlatformModel Item in Schemas)
                    {
                        DataModelSync Result = DataModelChecker.checkSchema(User, RunOption, Item, Files[Item.ModelName]);
                        if (Result.SyncType != SyncType.None)
                        {
                            ActionResult sql = DataModelFixer.Fix(User, RunOption, Item, Files[Item.ModelName]);
                            if (!sql.IsNullOrEmpty())
                            {
                                SqlResult sr = Application.Query.RunSQL(User, RunOption, Option, sql.ToString());
                                // None counts as success alongside OK; on failure the script and
                                // the result's note are returned together.
                                if (sr.ResultType != ResultType.OK && sr.ResultType != ResultType.None)
                                {
                                    return Base.Finish(TaskStatus.Faulted, Code.Message(sr.ResultType), sql + sr.Note);
                                }
                            }
                        }
                    }
                }
            }
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                using (ProgramModels Tables = Application.Query.Tables(User, RunOption, Option, "*", "*"))
                {
                    PlatformModels Items = PlatformDataModels.GetItems(DataModelType.Table);
                    // Fields and indexes are loaded for every existing table, including tables
                    // with no built-in model, before any checking, so the checker compares full
                    // table definitions.
                    foreach (ProgramModel Item in Tables)
                    {
                        Item.Append(Application.Query.Fields(User, RunOption, Option, Item.ModelSchema, Item.ModelName));
                        Item.AppendIndex(Application.Query.Indexes(User, RunOption, Option, Item.ModelSchema, Item.ModelName));
                    }
                    foreach (PlatformModel Item in Items)
                    {
                        // A table out of sync first gets a migration script built from the
                        // checker's result; only when that is empty does Fix build a script
                        // instead, and either script is run once.
                        DataModelSync Result = DataModelChecker.checkTables(User, RunOption, Item, Tables[Item.ModelName]);
                        if (Result.SyncType != SyncType.None)
                        {
                            ActionResult sql = DataModelFixer.Migration(User, RunOption, Item, Tables[Item.ModelName], Result);
                            if(sql.IsNullOrEmpty())
                            {
                                sql = DataModelFixer.Fix(User, RunOption, Item, Tables[Item.ModelName]);
                                if (!sql.IsNullOrEmpty())
                                {
                                    SqlResult sr = Application.Query.RunSQL(User, RunOption, Option, sql.ToString());
                                    if (sr.ResultType != ResultType.OK && sr.ResultType != ResultType.None)
                                    {
                                        return Base.Finish(TaskStatus.Faulted, Code.Message(sr.ResultType), sql + sr.Note);
                                    }
                                }
                            }
                            else
                            {
                                SqlResult sr = Application.Query.RunSQL(User, RunOption, Option, sql.ToString());
                                if (sr.ResultType != ResultType.OK && sr.ResultType != ResultType.None)
                                {
                                    return Base.Finish(TaskStatus.Faulted, Code.Message(sr.ResultType), sql + sr.Note);
                                }
                            }
                        }
                    }
                }
                using (ProgramModels Views = Application.Query.Views(User, RunOption, Option, "*", "*"))
                {
                    // Views, procedures and functions follow the same pattern: the fix script is
                    // split by ScriptSplitter and the parts are run through RunSQLs, whereas
                    // schema and table scripts run whole through RunSQL.
                    PlatformModels Items = PlatformDataModels.GetItems(DataModelType.View);
                    foreach (PlatformModel Item in Items)
                    {
                        DataModelSync Result = DataModelChecker.CheckViews(User, RunOption, Item, Views[Item.ModelName]);
                        if (Result.SyncType != SyncType.None)
                        {
                            ActionResult sql = DataModelFixer.Fix(User, RunOption, Item, Views[Item.ModelName]);
                            if (!sql.IsNullOrEmpty())
                            {
                                ScriptSplitter Splitter = new ScriptSplitter(sql.ToString());
                                SqlResults sr = Application.Query.RunSQLs(User, RunOption, Option, Splitter.ToArray());
                                if (sr.ResultType != ResultType.OK && sr.ResultType != ResultType.None)
                                {
                                    return Base.Finish(TaskStatus.Faulted, Code.Message(sr.ResultType), sql + sr.Note);
                                }
                            }
                        }
                    }
                }
                using (ProgramModels Procedures = Application.Query.Procedures(User, RunOption, Option, "*", "*"))
                {
                    PlatformModels Items = PlatformDataModels.GetItems(DataModelType.StoreProcedure);
                    foreach (PlatformModel Item in Items)
                    {
                        DataModelSync Result = DataModelChecker.checkProcedures(User, RunOption, Item, Procedures[Item.ModelName]);
                        if (Result.SyncType != SyncType.None)
                        {
                            ActionResult sql = DataModelFixer.Fix(User, RunOption, Item, Procedures[Item.ModelName]);
                            if (!sql.IsNullOrEmpty())
                            {
                                ScriptSplitter Splitter = new ScriptSplitter(sql.ToString());
                                SqlResults sr = Application.Query.RunSQLs(User, RunOption, Option, Splitter.ToArray());
                                if (sr.ResultType != ResultType.OK && sr.ResultType != ResultType.None)
                                {
                                    return Base.Finish(TaskStatus.Faulted, Code.Message(sr.ResultType), sql + sr.Note);
                                }
                            }
                        }
                    }
                }
                using (ProgramModels Functions = Application.Query.Functions(User, RunOption, Option, "*", "*"))
                {
                    PlatformModels Items = PlatformDataModels.GetItems(DataModelType.Function);
                    foreach (PlatformModel Item in Items)
                    {
                        DataModelSync Result = DataModelChecker.checkFunctions(User, RunOption, Item, Functions[Item.ModelName]);
                        if (Result.SyncType != SyncType.None)
                        {
                            ActionResult sql = DataModelFixer.Fix(User, RunOption, Item, Functions[Item.ModelName]);
                            if (!sql.IsNullOrEmpty())
                            {
                                ScriptSplitter Splitter = new ScriptSplitter(sql.ToString());
                                SqlResults sr = Application.Query.RunSQLs(User, RunOption, Option, Splitter.ToArray());
                                if (sr.ResultType != ResultType.OK && sr.ResultType != ResultType.None)
                                {
                                    return Base.Finish(TaskStatus.Faulted, Code.Message(sr.ResultType), sql + sr.Note);
                                }
                            }
                        }
                    }
                }
            }
            // Registered validations run only after every model step succeeded. A null result
            // counts as passing, and the first non-success status ends the run with the
            // validation's name and message.
            if (Application.Verifications != null && Application.Verifications.Count > 0)
            {
                try
                {
                    foreach (ApplicationValidation Item in Application.Verifications)
                    {
                        InitialResult Result = Item.ValidateAction(User, RunOption);
                        if (Result != null)
                        {
                            if (Result.Status != InitialStatus.Success)
                            {
                                return Base.Finish(TaskStatus.Faulted, Messages.ErrorInProcess, Item.ValidateName + ":" + Result.Message);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // An exception from any validation is reported as a fault whose text is
                    // "Validation" followed directly by the exception message.
                    return Base.Finish(TaskStatus.Faulted, Messages.ErrorInProcess, "Validation" + ex.Message);
                }
            }
            // Reached only when all models and validations passed.
            return Base.Finish(TaskStatus.RanToCompletion);
        }
        catch (System.Exception ex)
        {
            // Any other exception yields a new faulted TaskResult instead of finishing Base.
            return new TaskResult(TaskStatus.Faulted, Messages.ErrorInProcess, ex.Message);
        }
    }
}
