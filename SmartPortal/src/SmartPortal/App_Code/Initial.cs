/*
 * Starts the portal by calling Initial on each module in a fixed order. A block of modules runs
 * only when the application source is Local, and a common set runs for every source after it.
 * ManagePlatform, ManageStart and ManageUser receive the caller's user and run option. The first
 * exception stops the sequence, so modules after it are left uninitialized. The error is logged
 * and returned as an Exception result with its message; otherwise the result is Success.
 */
using System;
using SmartPlatform.Security;

namespace SmartPortal.App_Code
{
    public class Initial
    {
        public static InitialResult InitialPortal(AdvUser User, RunOption RunOption)
        {
            try
            {
                // Only a Local source runs this block. For any other source, the sequence starts
                // at ManageStart.
                if (Application.ApplicationSource == ApplicationSource.Local)
                {
                    ManageApplication.Initial();

                    AccountBusiness.Initial();
                    ManageBusiness.Initial();

                    AccountProgram.Initial();
                    ManageProgram.Initial();

                    ShowReport.Initial();
                    ManageReport.Initial();

                    ManagePlatform.Initial(User, RunOption);
                    ManagePlugin.Initial();
                    ManageMonitor.Initial();
                    ManageAccess.Initial();
                    ManagePolicy.Initial();
                    ManageRole.Initial();
                    PermissionManage.Initial();
                    ShowHelp.Initial();
                    ManageLanguage.Initial();
                    ManageLogs.Initial();
                    ManageObjectLogs.Initial();
                    ManageProgramLog.Initial();
                    ManageUserLog.Initial();
                    ManageWebLog.Initial();
                    ManageSetting.Initial();
                    ManageSecurity.Initial();
                    ManageSend.Initial();
                    ManageTask.Initial();
                    ManageTrash.Initial();
                    ManageSeo.Initial();
                    ManageBackup.Initial();
                    ManageAdvance.Initial();
                    WebApi.Initial();
                    WebAppManage.Initial();
                    ManageWorker.Initial();
                    DefaultUpgrade.Initial();
                    ManageRepository.Initial();
                }
                // The common set runs after the Local block when that block runs, and first
                // otherwise.
                ManageStart.Initial(User, RunOption);
                ManageActions.Initial();
                ManageThemes.Initial();
                ManageMedia.Initial();
                ManageCache.Initial();
                ManageUser.Initial(User, RunOption);
                ManageGroup.Initial();
                ManageUserReport.Initial();

                return new InitialResult(InitialStatus.Success);
            }
            catch (Exception Ex)
            {
                // The log entry carries the exception message serialized by RunOption.SaveToJson.
                // The same message is returned to the caller inside the InitialResult.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Exception, Messages.Exception, RunOption.SaveToJson(User, Ex.Message));
                return new InitialResult(InitialStatus.Exception, Ex.Message);
            }
        }
    }
}
