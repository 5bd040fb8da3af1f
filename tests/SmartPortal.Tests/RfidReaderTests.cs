/*
 * Exercises the RfidReader plugin two ways: through its pages with reader files in the temp
 * folder, and by calling RfidUHF.GetRFID directly on the shared DemoPublic.uiiList. The page test
 * first saves the reader type and port as settings. It then reads a card, and after that connects,
 * starts, waits, stops and scans the UHF reader. Both files are deleted in finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UHF_Reader.Public;
using SmartPlatform;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The RfidReader plugin as the program loads it, with the readers' stand-ins (stubs/RFT230,
/// stubs/UHF_Reader): a Mifare reader is the file RFT230/&lt;port&gt; of the temp folder, a UHF
/// reader any file of its UHF_Reader folder; the tags are the lines written there.
/// </summary>
[Collection("Portal")]
public class RfidReaderTests
{
    private readonly PortalHost Portal;

    public RfidReaderTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    [Fact]
    public async Task TheSettingsPageNamesTheMifarePortAndTheUhfReaderCollectsItsTags()
    {
        // A random file name makes the port unique, so files left by other runs are not read as
        // this run's tags.
        string Port = "sp-test-" + Path.GetRandomFileName();
        string Card = Path.Combine(Path.GetTempPath(), "RFT230", Port);
        string Reader = Path.Combine(Path.GetTempPath(), "UHF_Reader", Port);
        Directory.CreateDirectory(Path.GetDirectoryName(Card));
        Directory.CreateDirectory(Path.GetDirectoryName(Reader));
        try
        {
            Assert.Contains("AppRfidPort", await PluginTests.Post(Portal, "/admin/rfid/"));
            await PluginTests.Post(Portal, "/admin/setting/save/", ("AppRfidType", "mifare"), ("AppRfidPort", Port));
            // Before the card file exists the request answers N/A. After the line is written, the
            // same request answers the tag without its newline.
            Assert.Equal("N/A", await PluginTests.Post(Portal, "/platform/rfid/"));
            File.WriteAllText(Card, "04A2B3C4D5\n");
            Assert.Equal("04A2B3C4D5", await PluginTests.Post(Portal, "/platform/rfid/"));

            File.WriteAllText(Reader, "3000E28011606000020D8A1B2C3D\n");
            Assert.Contains("\"Ok\"", await PluginTests.Post(Portal, "/platform/rfid/uhf/connect/"));
            Assert.Contains("Inventory starts", await PluginTests.Post(Portal, "/platform/rfid/uhf/start/"));
            // The half-second pause gives the started inventory time to pick up the tag line
            // before stop.
            await Task.Delay(500);
            // The answers of stop and scan are joined, so the tag may come from either one.
            Assert.Contains("E28011606000020D8A1B2C3D", await PluginTests.Post(Portal, "/platform/rfid/uhf/stop/") + await PluginTests.Post(Portal, "/platform/rfid/uhf/scan/"));
            await PluginTests.Post(Portal, "/platform/rfid/uhf/disconnect/");
        }
        finally
        {
            File.Delete(Card);
            File.Delete(Reader);
        }
    }

    /// <summary>
    /// "read" lists the collected tags with a leading "3000" cut off and keeps them; "scan" lists
    /// them the same way and then empties the list.
    /// </summary>
    [Fact]
    public void ReadAndScanListTheTagsWithoutThe3000PrefixAndScanClearsThem()
    {
        // uiiList is static and shared, so it is cleared first and then holds exactly the two tags
        // added here.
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
                // 3000E2801160 loses its leading 3000 and becomes E2801160. E2003412 has no such
                // prefix and is listed as it is.
                Assert.Equal(new[] { "E2801160", "E2003412" }, Values(Result["Items"].Detail));
                Assert.Equal(2, DemoPublic.uiiList.Count);
            }

            using (var Scan = new DetailList())
            {
                Scan.Add("ActionType", "scan");
                DetailList Result = JsonParser.ParserDetail(User, RunOption, RfidUHF.GetRFID(User, RunOption, Scan).ToString());
                Assert.Equal(new[] { "E2801160", "E2003412" }, Values(Result["Items"].Detail));
                // Scan lists the same two tags and then leaves the shared list empty, unlike read
                // above.
                Assert.Empty(DemoPublic.uiiList);
            }
        }
    }

    /// <summary>
    /// Turns a parsed item list into its items' strings, in list order, so it can be compared with
    /// an array.
    /// </summary>
    private static string[] Values(DetailList List)
    {
        var Result = new List<string>();
        foreach (DetailItem Item in List)
            Result.Add(Item.ToString());
        return Result.ToArray();
    }
}
