/*
 * Drives a UHF reader through sub-actions chosen by the path segment after /platform/rfid/uhf/,
 * each returning a JSON object with a Status and either a Message or a tag list. Device search,
 * connection, inventory start and stop, and tag listing all go through static PublicFunction calls
 * and share state in static DemoPublic fields. Enabel_flg is set by a successful connect,
 * LoopEnable and EPCThread track the running inventory, and uiiList and tagList hold collected
 * tags. The expected order is connect, start, scan or read, then stop and disconnect. With no
 * known sub-action it renders an HTML menu of links.
 */
using System;
using System.Text;
using System.Threading;
using UHF_Reader.Public;
using Microsoft.Win32;
using System.Collections.Generic;

/// <summary>
///
/// UHH-000
/// V.230513
/// 
/// </summary>
public static class RfidUHF
{
    public static ActionResult GetRFID(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/platform/rfid/uhf/");
        switch (ActionType)
        {
            case "device":
                return Device(User, RunOption, BaseDetail);
            case "connect":
                return Connect(User, RunOption, BaseDetail);
            case "disconnect":
                return DisConnect(User, RunOption, BaseDetail);
            case "isconnect":
                return IsConnect(User, RunOption, BaseDetail);
            case "start":
                return Start(User, RunOption, BaseDetail);
            case "isstart":
                return IsStart(User, RunOption, BaseDetail);
            case "stop":
                return Stop(User, RunOption, BaseDetail);
            case "scan":
                return Scan(User, RunOption, BaseDetail);
            case "read":
                return Read(User, RunOption, BaseDetail);
            case "clear":
                return Clear(User, RunOption, BaseDetail);
            // Any unmatched or empty action falls through to the HTML menu built below.
            default:
                break;
        }

        ActionResult Result = new ActionResult();
        Result.Append("<div>Version:2022-08-15 10:16</div>");

        // The menu probes the hardware by calling Device and parsing its JSON back; the links are
        // shown only when Status equals "ok" in any casing, and the raw JSON is embedded in the
        // page.
        ActionResult ResultScan = Device(User, RunOption, BaseDetail);
        using (DetailList ResultStatus = JsonParser.ParserDetail(User, RunOption, ResultScan.ToString()))
        {
            if (ResultStatus["Status"] == null || ResultStatus["Status"].ToString().ToLower() != "ok")
            {
                Result.Append("<div>No device was found</div>");
            }
            else
            {
                Result.Append("<div><a href=\"/platform/rfid/uhf/device/\">" + User.Title(Titles.DeviceList) + "</a></div>");
                Result.Append("<div>" + ResultScan + "</div>");
                Result.Append("<div><a href=\"/platform/rfid/uhf/connect/\">" + User.Title(RfidTitles.Connect) + "</a></div>");
                Result.Append("<div><a href=\"/platform/rfid/uhf/disconnect/\">" + User.Title(RfidTitles.Disconnect) + "</a></div>");
                Result.Append("<div><a href=\"/platform/rfid/uhf/IsConnect/\">" + User.Title(Titles.Status) + "</a></div>");
                Result.Append("<div><a href=\"/platform/rfid/uhf/start/\">" + User.Title(Titles.Start) + "</a></div>");
                Result.Append("<div><a href=\"/platform/rfid/uhf/IsStart/\">" + User.Title(Titles.Status) + "</a></div>");
                Result.Append("<div><a href=\"/platform/rfid/uhf/stop/\">" + User.Title(RfidTitles.Stop) + "</a></div>");
                Result.Append("<div><a href=\"/platform/rfid/uhf/scan/\">" + User.Title(RfidTitles.Scan) + "</a></div>");
                Result.Append("<div><a href=\"/platform/rfid/uhf/read/\">" + User.Title(RfidTitles.Read) + "</a></div>");
                Result.Append("<div><a href=\"/platform/rfid/uhf/clear/\">" + User.Title(Titles.Clear) + "</a></div>");
            }
        }

        return UltraPage.ShowHtml(User, RunOption, "", Result);
    }

    /// <summary>
    /// ยังไม่รู้วิธีเอาค่าออกหมด แต่ถ้าใช้ arr 64 จะ error
    /// เมื่อเรียก dll ที่ Reader.Public ตัวนี้ Namespace UHF_Reader.Public.PublicFunction.SearchHids ตัว dll เดิม จะมี output 13 tag
    /// </summary>
    /// <returns></returns>
    private static string GetDeviceCode()
    {
        // Concatenates the first HidCount entries from SearchHids into one string; an empty string
        // means no device, and callers test it with Length or IsNullOrEmpty. Two ids "A" and "B"
        // give "AB", and that joined string is what ConnectRLM receives.
        try
        {
            // The array size is fixed at 32 slots. If HidCount were larger than 32, the loop would
            // index past the end, and that exception also ends in the empty result.
            string[] HidStrList = new string[32];
            int HidCount = PublicFunction.SearchHids(ref HidStrList);

            if (HidCount != 0)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < HidCount; i++)
                    sb.Append(HidStrList[i]);

                return sb.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    private static ActionResult Device(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string DeviceCode = GetDeviceCode();

        using (DetailList Detail = new DetailList())
        {
            // Reports only whether a device exists; the DeviceCode key is written as an empty
            // string, so the found code is not in this response.
            if (DeviceCode.Length > 0)
            {
                Detail.Add("Status", "Ok");
                Detail.Add("Message", User.Message(RfidMessages.SuccessFindDevice));
                Detail.Add("DeviceCode", "");
            }
            else
            {
                Detail.Add("Status", "Error");
                Detail.Add("Message", User.Message(RfidMessages.ErrorFindDevice));
            }

            return new ActionResult(Detail.SaveToJson());
        }
    }

    private static ActionResult Connect(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            string DeviceCode = GetDeviceCode();

            if (string.IsNullOrEmpty(DeviceCode))
            {
                Detail.Add("Status", "Error");
                Detail.Add("Message", User.Message(RfidMessages.ErrorFindDevice));
            }
            else
            {
                // A repeated connect returns Ok with the ConnectedDevice message without
                // reconnecting.
                if (!PublicFunction.GetConnectStatus())
                {
                    // Baud 57600 and the second argument 1 are set before both connecting and
                    // disconnecting.
                    PublicFunction.SelectBaudAndCrc(57600, 1);
                    if (PublicFunction.ConnectRLM(DeviceCode))
                    {
                        // Start checks this flag, and only a successful ConnectRLM sets it, so
                        // Start refuses until a connect has succeeded.
                        DemoPublic.Enabel_flg = true;

                        Detail.Add("Status", "Ok");
                        Detail.Add("Message", User.Message(RfidMessages.SuccessConnectDevice));
                    }
                    else
                    {
                        Detail.Add("Status", "Error");
                        Detail.Add("Message", User.Message(RfidMessages.ErrorConnectDevice));
                    }
                }
                else
                {
                    Detail.Add("Status", "Ok");
                    Detail.Add("Message", User.Message(RfidMessages.ConnectedDevice));
                }
            }

            // Tags left from an earlier session are cleared whatever the connect outcome; the JSON
            // that Clear returns is discarded.
            if (DemoPublic.uiiList != null && 0 < DemoPublic.uiiList.Count)
                Clear(User, RunOption, BaseDetail);

            return new ActionResult(Detail.SaveToJson());
        }
    }

    private static ActionResult DisConnect(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            // Only uiiList is emptied here, and it is emptied before the device check, so it
            // happens even when no device is found.
            if (DemoPublic.uiiList != null)
                DemoPublic.uiiList.Clear();

            string DeviceCode = GetDeviceCode();

            if (string.IsNullOrEmpty(DeviceCode))
            {
                Detail.Add("Status", "Error");
                Detail.Add("Message", User.Message(RfidMessages.ErrorFindDevice));
            }
            else
            {
                if (PublicFunction.GetConnectStatus())
                {
                    // A running inventory is stopped first so its thread is interrupted before the
                    // link drops; the JSON that Stop returns is discarded.
                    if (DemoPublic.LoopEnable)
                        Stop(User, RunOption, BaseDetail);

                    PublicFunction.SelectBaudAndCrc(57600, 1);
                    if (PublicFunction.DisConnectRLM())
                    {
                        // Once cleared, later Start calls fail with ErrorFindDevice until a new
                        // connect succeeds.
                        DemoPublic.Enabel_flg = false;

                        Detail.Add("Status", "Ok");
                        Detail.Add("Message", User.Message(RfidMessages.SuccessDisconnectDevice));
                    }
                    else
                    {
                        Detail.Add("Status", "Error");
                        Detail.Add("Message", User.Message(RfidMessages.ErrorDisconnectDevice));
                    }
                }
                else
                {
                    Detail.Add("Status", "Ok");
                    Detail.Add("Message", User.Message(RfidMessages.DisconnectedDevice));
                }
            }

            return new ActionResult(Detail.SaveToJson());
        }
    }

    private static ActionResult IsConnect(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            if (PublicFunction.GetConnectStatus())
            {
                Detail.Add("Status", "Ok");
                Detail.Add("Message", User.Message(RfidMessages.ConnectedDevice));
            }
            else
            {
                // The not-connected status is "NO" rather than "Error", so clients see three
                // distinct Status values across these actions.
                Detail.Add("Status", "NO");
                Detail.Add("Message", User.Message(RfidMessages.DisconnectedDevice));
            }

            return new ActionResult(Detail.SaveToJson());
        }
    }

    private static ActionResult Start(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            // When the flag is unset, Status and Message are added here and the result is
            // returned at once.
            if (!DemoPublic.Enabel_flg)
            {
                Detail.Add("Status", "Error");
                Detail.Add("Message", User.Message(RfidMessages.ErrorFindDevice));
                return new ActionResult(Detail.SaveToJson());
            }

            // If the link dropped after an earlier successful connect, one reconnect is tried; the
            // second GetConnectStatus check decides whether it worked.
            if (!PublicFunction.GetConnectStatus())
                Connect(User, RunOption, BaseDetail);

            if (PublicFunction.GetConnectStatus())
            {
                // bQ is reset to 1 before every start and passed to Inventory with the first
                // argument 1.
                DemoPublic.bQ = 1;
                if (PublicFunction.Inventory(1, DemoPublic.bQ))
                {
                    DemoPublic.Para para = new DemoPublic.Para();
                    // LoopEnable is set before the thread starts, so IsStart and Stop treat the
                    // inventory as running. The thread receives a fresh Para instance and is a
                    // background thread, so it does not keep the process alive on exit.
                    DemoPublic.LoopEnable = true;

                    DemoPublic.EPCThread = new Thread(PublicFunction.GetUiiThread_Timer);
                    DemoPublic.EPCThread.IsBackground = true;
                    DemoPublic.EPCThread.Start(para);
                    Detail.Add("Status", "Ok");
                    Detail.Add("Message", "Inventory starts");
                }
                else
                {
                    Detail.Add("Status", "Error");
                    Detail.Add("Message", "Inventory failed");
                }
            }
            else
            {
                Detail.Add("Status", "Error");
                Detail.Add("Message", "Device is Not Connect");
            }

            // Starting empties the collected tags, so a later scan or read shows only tags
            // gathered after this start.
            if (DemoPublic.uiiList != null && 0 < DemoPublic.uiiList.Count)
                Clear(User, RunOption, BaseDetail);

            return new ActionResult(Detail.SaveToJson());
        }
    }

    private static ActionResult IsStart(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            if (PublicFunction.GetConnectStatus())
            {
                if (DemoPublic.LoopEnable)
                {
                    Detail.Add("Status", "Ok");
                    Detail.Add("Message", "");
                }
                else
                {
                    Detail.Add("Status", "NO");
                    Detail.Add("Message", "Not Start");
                }
            }
            else
            {
                Detail.Add("Status", "NO");
                Detail.Add("Message", "Not Connect");
            }

            return new ActionResult(Detail.SaveToJson());
        }
    }

    private static ActionResult Read(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            Detail.Add("Status", "Ok");
            // Unlike Scan, Read leaves uiiList intact, so repeated reads return the same tags
            // until a scan, clear, start, connect or disconnect empties it.
            Detail.Add("Count", DemoPublic.uiiList.Count);
            DetailItem ListDetail = Detail.Add("Items", "");
            ListDetail.DetailType = DetailType.One;
            ListDetail.Detail = new DetailList();

            foreach (string Code in DemoPublic.uiiList)
            {
                // Codes that begin with "3000" lose those four characters: "3000ABCD" becomes
                // "ABCD", while "E200ABCD" is kept whole.
                if (Code.StartsWith("3000"))
                    ListDetail.Detail.Append("", Code.Substring(4));
                else
                    ListDetail.Detail.Append("", Code);
            }

            // The beep is enabled on every read, even when the list is empty.
            PublicFunction.SetBeep(true);
            return new ActionResult(Detail.SaveToJson());
        }
    }

    private static ActionResult Scan(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            Detail.Add("Status", "Ok");
            // Count is taken before the list is cleared below, so it matches the items returned.
            Detail.Add("Count", DemoPublic.uiiList.Count);
            DetailItem ListDetail = Detail.Add("Items", "");
            ListDetail.DetailType = DetailType.One;
            ListDetail.Detail = new DetailList();


            foreach (string Code in DemoPublic.uiiList)
            {
                if (Code.StartsWith("3000"))
                    ListDetail.Detail.Append("", Code.Substring(4));
                else
                    ListDetail.Detail.Append("", Code);
            }

            // Scan returns the current tags, then empties both uiiList and tagList, so each scan
            // reports only tags gathered since the previous scan, start, connect or clear.
            if (DemoPublic.uiiList != null && 0 < DemoPublic.uiiList.Count)
                Clear(User, RunOption, BaseDetail);

            PublicFunction.SetBeep(true);
            return new ActionResult(Detail.SaveToJson());
        }      
    }

    private static ActionResult Stop(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            try
            {
                if (DemoPublic.LoopEnable)
                {
                    // LoopEnable is cleared before PublicFunction.Stop is called, so even when
                    // Stop fails the inventory counts as stopped and the thread is still
                    // interrupted below.
                    DemoPublic.LoopEnable = false;
                    if (PublicFunction.Stop())
                    {
                        Detail.Add("Status", "Ok");
                        Detail.Add("Message", "Inventory stops");
                    }
                    else
                    {
                        Detail.Add("Status", "Error");
                        Detail.Add("Message", "Stop fail");
                    }

                    // Interrupt does not wait for the thread to end, and EPCThread keeps its
                    // reference after this call.
                    if (DemoPublic.EPCThread != null)
                        DemoPublic.EPCThread.Interrupt();
                }
                else
                {
                    // Stopping when no inventory is running still returns Ok.
                    Detail.Add("Status", "Ok");
                    Detail.Add("Message", "Stoped");
                }
            }
            catch (Exception Err)
            {
                // Any exception from stopping or interrupting becomes an Error status carrying the
                // exception message.
                Detail.Add("Status", "Error");
                Detail.Add("Message", Err.Message);
            }

            return new ActionResult(Detail.SaveToJson());
        }
    }

    private static ActionResult Clear(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (DetailList Detail = new DetailList())
        {
            // Connect, Start and Scan also call this internally, and there the result is ignored;
            // it matters only when reached through the clear route.
            DemoPublic.uiiList.Clear();
            DemoPublic.tagList.Clear();

            Detail.Add("Status", "Ok");
            Detail.Add("Message", "Clear List");
            return new ActionResult(Detail.SaveToJson());
        }
    }
}
