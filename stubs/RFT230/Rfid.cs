// Stand-in for the RFT230 library: the .NET wrapper generated from the RFT-230 USB Mifare (S50)
// card reader's vendor driver, which no NuGet package serves. Only the members RfidMifare calls.
// It drives no device: the reader on a port is the file RFT230/<Port> in the temp folder (e.g.
// /tmp/RFT230/USB for the default port "USB"; a Port that is a full path is that file). The reader
// is found while that file exists, and the card on it is the number written in the file's first
// line; without the file, or with an empty one, a read answers an error text (which RfidMifare
// reports as "N/A"). The LED and buzzer calls do nothing.
using System.IO;

namespace RFT230
{
    public static class Rfid
    {
        public const string NoReader = "Error: no RFT-230 reader found";
        public const string NoCard = "Error: no card on the reader";

        private static string Device;

        /// <summary>
        /// Opens the reader on Port (Baud is not used); false when no reader is found there.
        /// </summary>
        public static bool RFT230_INIT(string Port, int Baud)
        {
            string File = Path.Combine(Path.GetTempPath(), "RFT230", Port ?? "");
            Device = System.IO.File.Exists(File) ? File : null;
            return Device != null;
        }

        /// <summary>
        /// The ID of the card on the opened reader, or the reader's error text.
        /// </summary>
        public static string RFT230_GetID()
        {
            if (Device == null || !File.Exists(Device))
                return NoReader;
            foreach (string Line in File.ReadAllLines(Device))
                if (Line.Trim().Length > 0)
                    return Line.Trim();
            return NoCard;
        }

        /// <summary>
        /// Would set the green and red LEDs; a file has none.
        /// </summary>
        public static void RFT230_LED(int Green, int Red)
        {
        }

        /// <summary>
        /// Would sound the buzzer for Time; a file has none.
        /// </summary>
        public static void RFT230_Buzzer(int Time)
        {
        }

        public static void RFT230_Close()
        {
            Device = null;
        }
    }
}
