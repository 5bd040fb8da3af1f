/*
 * Registers four web routes when the plugin is constructed and builds an admin settings page named
 * RFID whose values choose and configure the reader. The generic route reads the AppRfidType
 * setting on every call and hands the request to either the Mifare reader or the UHF reader. The
 * settings page offers the two type choices and a port text box.
 */
using System;

/// <summary>
/// v. 2022-08-15
/// </summary>
public class RfidReader : Plugin
{
    public RfidReader(AdvUser User, RunOption RunOption)
    {
        try
        {
            Application.Add("RFID", GetRFID, new ActionType[] { ActionType.WebForm }, SecurityType.Login, ThemesType.Blank, "/platform/rfid/", "");
            Application.Add("RfidMifare", RfidMifare.GetRFID, new ActionType[] { ActionType.WebForm }, SecurityType.Login, ThemesType.Blank, "/platform/rfid/mifare/", "");
            Application.Add("RfidUhf", RfidUHF.GetRFID, new ActionType[] { ActionType.WebForm }, SecurityType.Login, ThemesType.Blank, "/platform/rfid/uhf/", "");
            Application.Add("RfidSetting", RfidSetting, new ActionType[] { ActionType.WebForm, ActionType.MenuForm }, SecurityType.Login, ThemesType.Blank, "/admin/rfid/", "");

            // Runs only after all four routes are added; if any Add throws, the exception is
            // logged and this settings page is never built.
            InitialRfidSetting();
        }
        catch (Exception Err)
        {
            Application.Savelog(User, RunOption, LogType.SytemError, ResultType.Ok, "RfidReader", Err.Message, "");
        }
    }

    public ActionResult GetRFID(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Used when AppRfidType is unset, so an unconfigured install reads Mifare cards.
        string RfidType = "mifare";

        // ตรวจก่อนว่า มีการ config ค่า Type หรือไม่
        if (Application.Settings["AppRfidType"] != null)
            RfidType = Application.Settings["AppRfidType"].ToString();
        
        // Only the setting is lowercased, so "mifare" in any casing selects Mifare; every other
        // value, including "UHF" or an unknown word, falls through to the UHF reader.
        if(RfidType.ToLower() == "mifare")
            return RfidMifare.GetRFID(User, RunOption, BaseDetail);
        else
            return RfidUHF.GetRFID(User, RunOption, BaseDetail);
    }

    public ActionResult RfidSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Renders the settings page under the same "RFID" name that InitialRfidSetting registers,
        // then wraps it with a back link to the application admin page.
        ActionResult Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "RFID");
        using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.PageLink))
        {
            PageLink.Items = new AdvObjectItems();
            AdvObjectItem BackLink = PageLink.Items.Add("object", "/admin/application/", User.Title(Titles.AdminPage));
            BackLink.Image = new AdvObjectImage("back.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/rfid/Setting/", User.Title(Titles.Setting), Result, "", "", "", PageLink, BaseDetail);
        }
    }

    public void InitialRfidSetting()
    {
        // The radio values "mifare" and "UHF" are the strings GetRFID compares against
        // AppRfidType.
        ProgramSettingPage RfidPage = Application.SettingPages.Add(SettingType.One, ActionCategory.Admin, "RFID", "RFID", "RFID");
        ProgramSettingPageItem AppRfidType = RfidPage.Add("AppRfidType", Titles.Type, ComponentType.ListRadio);
        AppRfidType.AddData("mifare", "mifare");
        AppRfidType.AddData("UHF", "UHF");

        // RfidMifare reads the reader's port from AppRfidPort.
        ProgramSettingPageItem ApiSerialPort = RfidPage.Add("AppRfidPort", Titles.Port, ComponentType.TextBox);
    }
}
