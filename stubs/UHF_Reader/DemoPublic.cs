// Stand-in for DemoPublic of the UHF RFID reader's vendor SDK (UHF_Reader.Public), which no NuGet
// package serves: the shared state of the reader's read loop. Only the members RfidUHF uses. The
// read loop of PublicFunction fills uiiList with the tags of the reader's file.
using System.Collections.Generic;
using System.Threading;

namespace UHF_Reader.Public
{
    public static class DemoPublic
    {
        public static bool Enabel_flg = false;
        public static bool LoopEnable = false;
        public static byte bQ = 0;
        public static Thread EPCThread;
        public static List<string> uiiList = new List<string>();
        public static List<string> tagList = new List<string>();

        /// <summary>
        /// The argument handed to the read-loop thread.
        /// </summary>
        public class Para
        {
        }
    }
}
