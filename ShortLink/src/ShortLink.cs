/*
 * Registers a short-link plugin with the platform and supplies a verification step that aligns its
 * database table with the model and grants access for its management action. The constructor
 * initializes the management and display parts, registers a draw handler and a data list under
 * "ShortLink", and adds ShortLinkValidation to the application's verifications. Any exception
 * during registration is logged instead of thrown. When it runs, validation compares the model
 * with the live table and runs a migration or fix script if they differ. It then makes sure the
 * management action has an access row for the first application role.
 */
using System;
using System.Linq;
using SmartPlatform.Models;
using SmartPlatform.Objects;

public class ShortLink : Plugin
{
    public ShortLink(AdvUser User, RunOption RunOption) : base(User, RunOption)
    {
        try
        {
            ManageShortLink.Initial(User, RunOption);
            ShowShortLink.Initial();

            UltraPlatform.Add("ShortLink", ShortLinkApp.Draw);
            DataList.Add("ShortLink", ShortLinkApp.DataList);

            // The verifications collection may not exist yet, so it is created here to keep the
            // Add from failing.
            if (Application.Verifications == null)
                Application.Verifications = new ApplicationVerifications();
            Application.Verifications.Add("ShortLink", ShortLinkValidation);
        }
        catch (Exception ex)
        {
            // Only the exception message is logged, and construction still completes, so
            // registrations after the failing call may be missing.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Info, "", "ErrorCreateShortLink", ex.Message);
        }
    }

    /// <summary>
    /// Returns Error with the script text followed by the database note when a script or save
    /// fails, and Success with an empty message otherwise.
    /// </summary>
    public InitialResult ShortLinkValidation(AdvUser User, RunOption RunOption)
    {
        using (SqlOption SqlOption = new SqlOption())
        {
            // Checking Table
            PlatformModel ModelOnFrameware = new ShortLinkModel();
            ProgramModels ProgramModelsOnDatabase = Application.Query.Tables(User, RunOption, SqlOption, ModelOnFrameware.ModelSchema, ModelOnFrameware.ModelName);
            ProgramModel ModelOnDatabase = (ProgramModel)ProgramModelsOnDatabase[ModelOnFrameware.ModelName];
            // Fields and indexes are loaded only for a table that exists; a null model is still
            // passed on to the checker and fixer.
            if (ModelOnDatabase != null)
            {
                ModelOnDatabase.Append(Application.Query.Fields(User, RunOption, SqlOption, ModelOnDatabase.ModelSchema, ModelOnDatabase.ModelName));
                ModelOnDatabase.AppendIndex(Application.Query.Indexes(User, RunOption, SqlOption, ModelOnDatabase.ModelSchema, ModelOnDatabase.ModelName));
            }

            DataModelSync ModelSynchronize = DataModelChecker.checkTables(User, RunOption, ModelOnFrameware, ModelOnDatabase);
            if (ModelSynchronize.SyncType != SyncType.Equal)
            {
                // Migration is tried first, and Fix runs only when the migration script is empty;
                // both Done and Info count as success.
                ActionResult ScriptMigration = DataModelFixer.Migration(User, RunOption, ModelOnFrameware, ModelOnDatabase, ModelSynchronize);
                if (!ScriptMigration.IsNullOrEmpty())
                {
                    SqlResult MigrateResult = Application.Query.RunSQL(User, RunOption, SqlOption, ScriptMigration.ToString());
                    if (MigrateResult.ResultType != ResultType.Done && MigrateResult.ResultType != ResultType.Info)
                        return new InitialResult(InitialStatus.Error, ScriptMigration?.ToString() + MigrateResult.Note);
                }
                else
                {
                    ActionResult ScriptFix = DataModelFixer.Fix(User, RunOption, ModelOnFrameware, ModelOnDatabase);
                    if (!ScriptFix.IsNullOrEmpty())
                    {
                        SqlResult FixResult = Application.Query.RunSQL(User, RunOption, SqlOption, ScriptFix.ToString());
                        if (FixResult.ResultType != ResultType.Done && FixResult.ResultType != ResultType.Info)
                            return new InitialResult(InitialStatus.Error, ScriptFix?.ToString() + FixResult.Note);
                    }
                }
            }

            // Add Access

            if (Application.Actions != null)
            {
                // The action that ManageShortLink.Initial registers.
                const string ManageShotlink = "ManageShortLink";
                // ObjectId stays 0 when the action exists but has no positive id, and that skips
                // the access step below.
                int ObjectId = 0;
                if (!Application.Actions.ContainsKey(ManageShotlink))
                {
                    using (AdvObject Object = new AdvObject())
                    {
                        Object.ObjectName = ManageShotlink;
                        Object.ObjectTitle = new AdvObjectPart("Manage Shortlink");
                        Object.ObjectType = -1;
                        Object.ProgramId = -1;
                        SqlResult SaveResult = ObjectHandler.SaveObject(User, RunOption, Object, true);
                        if (SaveResult.ResultType == ResultType.Done)
                            ObjectId = (int)SaveResult.ResultId;
                        else
                            return new InitialResult(InitialStatus.Error, SaveResult.Note);
                    }
                }
                else
                {
                    if (Application.Actions[0, ManageShotlink] != null && Application.Actions[0, ManageShotlink].ActionId > 0)
                        ObjectId = Application.Actions[0, ManageShotlink].ActionId;
                }

                if (ObjectId > 0)
                {
                    // An access row is created only if none is found for the object, so repeated
                    // validation does not add duplicates.
                    using (AdvData DataAccess = ProgramAccessHandler.LoadByObject(User, RunOption, ObjectId))
                        if (!DataAccess.Read())
                        {
                            using (ProgramAccess Access = new ProgramAccess())
                            {
                                Access.ObjectId = ObjectId;
                                Access.ProgramId = -1;
                                // The role at index 0 of the application's roles receives view,
                                // insert, edit and delete rights.
                                Access.ApplicationRoleId = Application.ApplicationInfo.Roles.GetIndex(0).ApplicationRoleId;
                                Access.CanView = true;
                                Access.CanInsert = true;
                                Access.CanEdit = true;
                                Access.CanDelete = true;

                                // The outcome of this save does not change the status the method
                                // returns.
                                ProgramAccessHandler.SaveAccess(User, RunOption, Access);
                            }
                        }
                }
            }

            // This is also reached when Application.Actions is null, in which case the access
            // setup is skipped.
            return new InitialResult(InitialStatus.Success, "");
        }
    }
}

enum ShortTitles
{
    ShortLink = 0
}
