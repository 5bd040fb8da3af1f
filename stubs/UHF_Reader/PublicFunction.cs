// Stand-in for the UHF_Reader.Public library of the UHF RFID reader's vendor SDK (a HID device
// driver), which no NuGet package serves. Only the members RfidUHF calls. It drives no device:
// the HID search finds no reader, so connecting fails, no inventory runs and no tag is read.
namespace UHF_Reader.Public
{
    public static class PublicFunction
    {
        private static bool Connected = false;

        /// <summary>
        /// Would fill HidList with the HID paths of the readers found and give their count; finds
        /// none.
        /// </summary>
        public static int SearchHids(ref string[] HidList)
        {
            return 0;
        }

        public static bool GetConnectStatus()
        {
            return Connected;
        }

        /// <summary>
        /// Would set the reader's baud rate and CRC option; no reader, nothing to set.
        /// </summary>
        public static void SelectBaudAndCrc(int BaudRate, int CrcOption)
        {
        }

        /// <summary>
        /// Would connect the reader at DeviceCode; there is no reader, so it fails.
        /// </summary>
        public static bool ConnectRLM(string DeviceCode)
        {
            Connected = false;
            return false;
        }

        public static bool DisConnectRLM()
        {
            if (!Connected)
                return false;
            Connected = false;
            return true;
        }

        /// <summary>
        /// Would start an inventory with the Q value; fails without a connected reader.
        /// </summary>
        public static bool Inventory(int Mode, byte Q)
        {
            return Connected;
        }

        /// <summary>
        /// Would collect the tags read into DemoPublic.uiiList while DemoPublic.LoopEnable is set;
        /// with no reader there is nothing to read, so it returns at once.
        /// </summary>
        public static void GetUiiThread_Timer(object Para)
        {
        }

        public static bool Stop()
        {
            return Connected;
        }

        /// <summary>
        /// Would switch the reader's beep on or off; no reader, nothing to switch.
        /// </summary>
        public static void SetBeep(bool Enable)
        {
        }
    }
}
