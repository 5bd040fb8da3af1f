// Stand-in for the UHF_Reader.Public library of the UHF RFID reader's vendor SDK (a HID device
// driver), which no NuGet package serves. Only the members RfidUHF calls. It drives no device: each
// file in the folder UHF_Reader of the temp folder (e.g. /tmp/UHF_Reader/reader1) is a reader, found
// by the HID search under the file's path; while an inventory runs, the tags in its field are the
// lines of that file (one tag number a line, as the reader gives them, e.g. 3000E2801160...).
using System.IO;
using System.Threading;

namespace UHF_Reader.Public
{
    public static class PublicFunction
    {
        private static string Device;

        public static string Folder
        {
            get { return Path.Combine(Path.GetTempPath(), "UHF_Reader"); }
        }

        /// <summary>
        /// Fills HidList with the paths of the readers found and gives their count.
        /// </summary>
        public static int SearchHids(ref string[] HidList)
        {
            if (!Directory.Exists(Folder))
                return 0;
            string[] Readers = Directory.GetFiles(Folder);
            for (int i = 0; i < Readers.Length; i++)
                HidList[i] = Readers[i];
            return Readers.Length;
        }

        public static bool GetConnectStatus()
        {
            return Device != null;
        }

        /// <summary>
        /// Would set the reader's baud rate and CRC option; a file has none.
        /// </summary>
        public static void SelectBaudAndCrc(int BaudRate, int CrcOption)
        {
        }

        /// <summary>
        /// Connects the reader at DeviceCode (its path); fails when there is no reader there.
        /// </summary>
        public static bool ConnectRLM(string DeviceCode)
        {
            Device = File.Exists(DeviceCode) ? DeviceCode : null;
            return Device != null;
        }

        public static bool DisConnectRLM()
        {
            if (Device == null)
                return false;
            Device = null;
            return true;
        }

        /// <summary>
        /// Starts an inventory with the Q value; fails without a connected reader.
        /// </summary>
        public static bool Inventory(int Mode, byte Q)
        {
            return Device != null;
        }

        /// <summary>
        /// Collects the tags read into DemoPublic.uiiList (each once) while DemoPublic.LoopEnable is
        /// set, reading the reader's file every 100 ms.
        /// </summary>
        public static void GetUiiThread_Timer(object Para)
        {
            try
            {
                while (DemoPublic.LoopEnable && Device != null)
                {
                    if (File.Exists(Device))
                        foreach (string Line in File.ReadAllLines(Device))
                        {
                            string Tag = Line.Trim();
                            lock (DemoPublic.uiiList)
                                if (Tag.Length > 0 && !DemoPublic.uiiList.Contains(Tag))
                                    DemoPublic.uiiList.Add(Tag);
                        }
                    Thread.Sleep(100);
                }
            }
            catch (ThreadInterruptedException)
            {
            }
        }

        public static bool Stop()
        {
            return Device != null;
        }

        /// <summary>
        /// Would switch the reader's beep on or off; a file has none.
        /// </summary>
        public static void SetBeep(bool Enable)
        {
        }
    }
}
