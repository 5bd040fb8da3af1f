using SmartPortal._App.Kernel.Temps;
using SmartFramework.Kernel.Compilations;
using SmartFramework.Kernel.Execute;
using SmartFramework.Kernel.Objects;
using SmartFramework.Kernel.Types;
using SmartPlatform.Accounts;
using SmartPlatform.Archives;
using SmartPlatform.Blocks;
using SmartPlatform.Contents;
using SmartPlatform.Data;
using SmartPlatform.Files;
using SmartPlatform.Items;
using SmartPlatform.Logs;
using SmartPlatform.Managers;
using SmartPlatform.Platforms;
using SmartPlatform.Projects;
using SmartPlatform.Reports;
using SmartPlatform.Services.Works;
using SmartPlatform.Tasks;
using SmartPlatform.Triggers;
using System;

namespace SmartPortal.App_Code.Worker
{
    /// <summary>
    /// Worker placeholder. It has no members besides a URL prefix.
    /// </summary>
    public class Worker
    {
        public Worker()
        {
        }

        /// <summary>
        /// Route prefix for worker services. Nothing in this class reads it yet.
        /// </summary>
        private static String BaseUrl = "/services/worker/";

    }
}
