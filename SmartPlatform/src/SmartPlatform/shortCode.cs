/*
 * Pairs a shortcode item code with the delegate that handles it, along with an optional hint and
 * an Items array that starts out empty.
 */
using System;
using System.Text.Json;
using System.Net.Mail;
using System.Net.Sockets;
using System.Management;
using System.IO.Compression;
using System.Web;
using System.CodeDom.Compiler;

namespace SmartPlatform
{
    public class ShortCode
    {
        public string ItemCode { get; set; }
        public BaseOnShort Action { get; set; }
        public string[] Items = new string[] { };

        public string Hint { get; set; }

        public ShortCode(string ItemCode, BaseOnShort Action)
        {
            this.ItemCode = ItemCode;
            this.Action = Action;
        }
    }
}
