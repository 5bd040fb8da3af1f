// Stand-in for the RFT230 library: the .NET wrapper generated from the RFT-230 USB Mifare (S50)
// card reader's vendor driver, which no NuGet package serves. Only the members RfidMifare calls.
// It drives no device: no reader is ever found, so every read answers with an error text (which
// RfidMifare reports as "N/A"), and the LED, buzzer and close calls do nothing.
namespace RFT230
{
    public static class Rfid
    {
        public const string NoReader = "Error: no RFT-230 reader found";

        /// <summary>
        /// Would open the reader on Port at Baud; false, no reader is found.
        /// </summary>
        public static bool RFT230_INIT(string Port, int Baud)
        {
            return false;
        }

        /// <summary>
        /// Would read the card's ID; gives the reader's error text, as no reader is found.
        /// </summary>
        public static string RFT230_GetID()
        {
            return NoReader;
        }

        /// <summary>
        /// Would set the green and red LEDs; no reader, nothing to set.
        /// </summary>
        public static void RFT230_LED(int Green, int Red)
        {
        }

        /// <summary>
        /// Would sound the buzzer for Time; no reader, nothing sounds.
        /// </summary>
        public static void RFT230_Buzzer(int Time)
        {
        }

        /// <summary>
        /// Would close the reader; nothing is open.
        /// </summary>
        public static void RFT230_Close()
        {
        }
    }
}
