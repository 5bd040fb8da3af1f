/*
 * Provides a formula entry point whose Run method ignores every argument and hands back a new
 * default FunctionResult on each call.
 */
using System.Text.Json;
using System.Net.Mail;
using System.Net.Sockets;
using System.Management;
using System.IO.Compression;
using System.Web;
using System.CodeDom.Compiler;

namespace SmartPlatform
{
    internal static class FormulaArea
    {

        /// <summary>
        /// Returns an empty result for every input.
        /// </summary>
        public static FunctionResult Run(AdvUser User, RunOption RunOption, string Formula, string Number, JsonList BaseDetail)
        {
            // A fresh instance is created per call, so no two callers share one result object.
            return new FunctionResult();
        }
    }
}
