using System.Collections.Generic;
using UHF_Reader.Public;
using SmartPlatform;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The RfidReader plugin (012_part; the test project needs a ProjectReference to
/// 012_part/RfidReader.csproj). No reader is attached here: the stand-ins under stubs/RFT230 and
/// stubs/UHF_Reader find none.
/// </summary>
public class RfidReaderTests
{
    /// <summary>
    /// The plugin's construction registers its four routes and the RFID setting page, whose port
    /// item is stored under the key that RfidMifare reads (AppRfidPort).
    /// </summary>
    [Fact]
    public void ConstructionRegistersTheRoutesAndThePortSettingThatMifareReads()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Startup", ActType.Run))
        {
            new RfidReader(User, RunOption);
        }

        foreach (string url in new[] { "/platform/rfid/", "/platform/rfid/mifare/", "/platform/rfid/uhf/", "/admin/rfid/" })
        {
            ActionItem item = Application.Actions.CheckUrl(0, url);
            Assert.True(item != null && item.ActRun != null, "no route for " + url);
        }

        List<ProgramSettingPage> pages = Application.SettingPages["RFID"];
        Assert.NotNull(pages);
        var keys = new List<string>();
        foreach (ProgramSettingPage page in pages)
            foreach (ProgramSettingPageItem item in page.Items)
                keys.Add(item.ItemName);
        Assert.Contains("AppRfidType", keys);
        Assert.Contains("AppRfidPort", keys);
    }

    /// <summary>
    /// "read" lists the collected tags with a leading "3000" cut off and keeps them; "scan" lists
    /// them the same way and then empties the list.
    /// </summary>
    [Fact]
    public void ReadAndScanListTheTagsWithoutThe3000PrefixAndScanClearsThem()
    {
        DemoPublic.uiiList.Clear();
        DemoPublic.uiiList.Add("3000E2801160");
        DemoPublic.uiiList.Add("E2003412");

        using (var User = new AdvUser())
        using (var RunOption = new RunOption("RfidUhf", ActType.Run))
        {
            using (var Read = new DetailList())
            {
                Read.Add("ActionType", "read");
                DetailList Result = JsonParser.ParserDetail(User, RunOption, RfidUHF.GetRFID(User, RunOption, Read).ToString());
                Assert.Equal("Ok", Result["Status"].ToString());
                Assert.Equal("2", Result["Count"].ToString());
                Assert.Equal(new[] { "E2801160", "E2003412" }, Values(Result["Items"].Detail));
                Assert.Equal(2, DemoPublic.uiiList.Count);
            }

            using (var Scan = new DetailList())
            {
                Scan.Add("ActionType", "scan");
                DetailList Result = JsonParser.ParserDetail(User, RunOption, RfidUHF.GetRFID(User, RunOption, Scan).ToString());
                Assert.Equal(new[] { "E2801160", "E2003412" }, Values(Result["Items"].Detail));
                Assert.Empty(DemoPublic.uiiList);
            }
        }
    }

    /// <summary>
    /// With no Mifare reader the read gives the reader's error text, which the page answers as
    /// "N/A" rather than as a card ID.
    /// </summary>
    [Fact]
    public void MifareAnswersNotAvailableWhenTheReaderGivesAnError()
    {
        using (var User = new AdvUser())
        using (var RunOption = new RunOption("RfidMifare", ActType.Run))
        using (var Detail = new DetailList())
        {
            Assert.Equal("N/A", RfidMifare.GetRFID(User, RunOption, Detail).ToString());
        }
    }

    private static string[] Values(DetailList List)
    {
        var Result = new List<string>();
        foreach (DetailItem Item in List)
            Result.Add(Item.ToString());
        return Result.ToArray();
    }
}
