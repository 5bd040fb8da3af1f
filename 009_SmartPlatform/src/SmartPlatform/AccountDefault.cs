using SmartFramework.Engine.Core;
using SmartFramework.Engine.Data;
using SmartFramework.Engine.Managers;
using SmartFramework.Engine.Managers.Application;
using SmartFramework.Engine.Managers.Configs;
using SmartFramework.Engine.Managers.User;
using SmartFramework.Storage;
using SmartFramework.System;
using SmartFramework.System.Collections;
using SmartFramework.System.Computer;
using SmartFramework.System.Configuration;
using SmartFramework.System.Configuration.Storage;
using SmartFramework.System.Enterprise;
using SmartFramework.System.IO.Compression;
using SmartFramework.System.IO.Upload;
using SmartFramework.System.IO.Resources;
using SmartFramework.System.Logs;
using SmartFramework.System.Uploader;
using SmartFramework.System.Security.Cryptography;
using SmartFramework.System.Caching;
using SmartFramework.System.Security;
using SmartFramework.System.Security.Cryptography.Text;
using SmartFramework.System.Net.Mail;
using SmartFramework.System.Uploader.Data;
using SmartFramework.System.IO;

namespace SmartPlatform
{
    /// <summary>
    /// Stores the user's default landing page.
    /// </summary>
    internal class AccountDefault
    {
        private static string BaseUrl = UltraUrl.Combine(Application.DefaultUserUrl, "/default/");
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            int ProgramId = User.Program(RunOption).ProgramId;
            // The "page" and "program" actions are handled the same way; any other action returns
            // success without changes.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "page":
                    return SetDefaultPage(User, RunOption, ProgramId, BaseDetail);
                case "program":
                    return SetDefaultProgram(User, RunOption, ProgramId, BaseDetail);
                default:
                    return new ActionResult(ResultType.Success);
            }
        }
        public static ActionResult SetDefaultPage(AdvUser User, RunOption RunOption, int ProgramId, Parameters BaseDetail)
        {
            // Path is assigned as given, with no check on its value. A missing Path stores
            // whatever Get returns.
            User.DefaultPage = BaseDetail.Get("Path");
            return JavaScript.ShowNotice( LogType.Update, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
        }

        public static ActionResult SetDefaultProgram(AdvUser User, RunOption RunOption, int ProgramId, Parameters BaseDetail)
        {
            // This does the same as SetDefaultPage: it writes DefaultPage, not a program.
            User.DefaultPage = BaseDetail.Get("Path");
            return JavaScript.ShowNotice( LogType.Update, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
        }
    }
}
