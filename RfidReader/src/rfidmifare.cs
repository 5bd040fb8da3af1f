using System;
using System.Threading;
using RFT230;

/// <summary>
///  Rfid reader Mifare
///  อ่านรหัส RFT-230 - USB - S50
///  V.230115
/// </summary>
public static class RfidMifare
{
    /// <summary>
    /// Reads one card and answers with its ID, or "N/A" when the reader reports a read error, or
    /// "Error" when a call throws. Every path closes the reader before returning, so each request
    /// opens it again.
    /// </summary>
    public static ActionResult GetRFID(AdvUser User, RunOption RunOption, DetailList Detail)
    {
        // These defaults apply when the AppRfidPort or AppRfidBaud setting is absent.
        string Port = "USB";
        int Baud = 9600;

        // ตรวจก่อนว่า มีการ config ค่า Port และ Baud หรือไม่
        if (Application.Settings["AppRfidPort"] != null)
            Port = Application.Settings["AppRfidPort"].ToString();

        // A baud setting that is not a whole number throws here, before the try block, so no
        // "Error" result or buzzer signal follows.
        if (Application.Settings["AppRfidBaud"] != null)
            Baud = Convert.ToInt32(Application.Settings["AppRfidBaud"].ToString());

        Application.Savelog(User, RunOption, LogType.Webform, ResultType.Ok, "RFID", Port + ":B:" + Baud.ToString(), "");
        
        // เปิดเรียกใช้งาน มาจาก Library ที่ gen จาก rfid ของ RFT
        RFT230.Rfid.RFT230_INIT(Port, Baud);
        RFT230.Rfid.RFT230_LED(0, 0);

        // เริ่มอ่านบัตร
        try
        {
            // LED ขาวติด
            RFT230.Rfid.RFT230_LED(0, 0);

            // A failed read is returned as text, not thrown. Any ID containing "error" in any
            // letter case is treated as a failure.
            string RFIDCode = RFT230.Rfid.RFT230_GetID();

            // ถ้าอ่าน บัตรไม่ได้
            if (RFIDCode.ToLower().Contains("error"))
            {
                Application.Savelog(User, RunOption, LogType.Webform, ResultType.Ok, "RFID", RFIDCode, "");
                // LED แดงติด
                RFT230.Rfid.RFT230_LED(0, 1);
                // Buzzer ยาวๆ 2 ที
                RFT230.Rfid.RFT230_Buzzer(20);
                // The pause keeps the two long beeps apart so they are heard separately.
                Thread.Sleep(100);
                RFT230.Rfid.RFT230_Buzzer(20);
                RFT230.Rfid.RFT230_Close();
                return new ActionResult("N/A");
            }
            else
            {
                //
                // อ่านผ่าน
                //

                // Buzzer สั้นๆ 1 ที
                RFT230.Rfid.RFT230_Buzzer(10);

                // LED เขียว ติด
                RFT230.Rfid.RFT230_LED(1, 0);

                // ปิด
                RFT230.Rfid.RFT230_Close();
                return new ActionResult(RFIDCode);
            }
        }
        catch (Exception Err)
        {
            // The entry is logged as a system error but still with ResultType.Ok.
            Application.Savelog(User, RunOption, LogType.SytemError, ResultType.Ok, "GetRFID", "Can not Read", Err.Message);
            RFT230.Rfid.RFT230_Buzzer(20);
            // LED แดง
            RFT230.Rfid.RFT230_LED(0, 1);
            RFT230.Rfid.RFT230_Close();
            return new ActionResult("Error");
        }
    }
}
