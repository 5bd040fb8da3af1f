/*
 * Runs the start-up initialization of the portal's modules in one fixed sequence and reports the
 * outcome as an InitialResult. A first group of module initializers runs only for a local
 * application source, and a second group runs for every source. An exception from any call ends
 * the sequence there, and the method logs the error and returns it instead of throwing.
 */
using System;

using SmartPlatform.DataControl;

using System.Reflection.Metadata;
using SmartPlatform.Controllers;
using System.IO.Compression;
using Microsoft.AspNetCore.Http;
using System.Numerics;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Logging.Abstractions;



namespace SmartPortal.App_Code.Defaults.Develop
{
    public class Initial
    {
        public static InitialResult InitialPortal(AdvUser User, RunOption RunOption)
        {
            try
            {
                // For any source other than Local this whole block is skipped, and execution goes
                // straight to ManageStart.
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

                // From here on, every call runs for every application source; ManageStart and
                // ManageUser are the only ones in this group that take the user and run option.
                ManageStart.Initial(User, RunOption);

                ManageActions.Initial();

                ManageThemes.Initial();
                ManageMedia.Initial();
                ManageCache.Initial();
                ManageUser.Initial(User, RunOption);
                ManageGroup.Initial();
                ManageUserReport.Initial();

                // True is returned only when every call above finished without throwing.
                return new InitialResult(InitialStatus.True);

            }
            catch (Exception ex)
            {
                // The calls after the one that threw are skipped, and those that already ran are
                // not undone here; the exception message is both logged and returned with the
                // False status.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Setting, Messages.SystemError, RunOption.SaveToJson(User, ex.Message));
                return new InitialResult(InitialStatus.False, ex.Message);
            }
        }
    }
}
