/*
 * Holds one parsed [IF] block: its condition text, the branch used when the condition holds, and
 * the branch used otherwise.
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
    public class AdvCondition
    {
        public UltraString False { get; internal set; }
        public UltraString True { get; internal set; }
        public string Condition { get; internal set; }
    }
}
