/*
 * Tests the Zenmerio plugin at two levels. Without the web host, `Symbols` is filled from
 * hand-built `AdvData` rows. Through the host, the control panel, template shortcodes and backup
 * pages are posted with `PluginTests.Post`. The template test first runs the plugin's SQL script
 * and inserts three symbols, because `SymbolRound` and `Symbols(n)` read those rows. The backup
 * test writes a seeded random file into files/backup, then looks for exactly one new file in the
 * backup folder and compares its bytes with the original.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The Zenmerio plugin: its symbols' rules, its control panel as the program loads it, and its
/// symbol functions in a template on the symbols of Zenmerio/sql/Zenmerio.sql.
/// </summary>
[Collection("Portal")]
public class ZenmerioPluginTests
{
    private readonly PortalHost Portal;

    public ZenmerioPluginTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    /// <summary>
    /// Builds one row for each tuple, with the columns `Symbol` reads, a title of "S" plus the id
    /// and IsActive always true.
    /// </summary>
    private static AdvData SymbolRows(params (int Id, int TypeId, int Decimals)[] Rows)
    {
        AdvData Data = new AdvData();
        foreach ((int Id, int TypeId, int Decimals) in Rows)
        {
            AdvDataRow Row = new AdvDataRow();
            Row.Add("SymbolId", Id);
            Row.Add("SymbolTitle", "S" + Id);
            Row.Add("DecimalNumber", Decimals);
            Row.Add("SymbolTypeId", TypeId);
            Row.Add("IsActive", true);
            Data.Table.Add(Row);
        }
        return Data;
    }

    [Fact]
    public void SymbolsReadFromRowsKeepTheFirstOfAnIdAndLeaveSymbolSixOut()
    {
        // The rows as Common.SP_SelectActiveSymbols gives them, read the way LoadSymbols reads them.
        using AdvData Data = SymbolRows((1, 2, 3), (1, 5, 0), (6, 2, 2), (7, 2, 4), (8, 3, 1));
        Symbols Symbols = new Symbols();
        while (Data.Read())
            Symbols.Add(new Symbol(Data));

        // Five rows give four symbols, because the second id 1 and the id 6 are left out.
        Assert.Equal(4, Symbols.GetSymbols.Count);
        Assert.Equal(3, Symbols[1].DecimalNumber);
        Assert.Equal(2, Symbols[1].SymbolTypeId);
        Assert.Equal("S7", Symbols[7].SymbolTitle);
        Assert.True(Symbols[8].IsActive);
        // An id that was never added gives null instead of throwing.
        Assert.Null(Symbols[99]);

        Assert.Equal(new[] { 1, 7 }, Symbols.FindBySymbolTypeId(2).Select(x => x.SymbolId).ToArray());
        // With no argument it returns every kept symbol, including type 3's symbol 8.
        Assert.Equal(new[] { 1, 7, 8 }, Symbols.FindBySymbolTypeId().Select(x => x.SymbolId).ToArray());
        Assert.Empty(Symbols.FindBySymbolTypeId(4));
    }

    [Fact]
    public async Task ThePanelShowsItsSectionsAndATemplateRoundsAndListsTheSymbols()
    {
        Assert.Contains("/admin/zenmerio/Desk/", await PluginTests.Post(Portal, "/admin/zenmerio/"));
        Assert.Contains("Used Space", await PluginTests.Post(Portal, "/admin/zenmerio/desk/status/"));

        // The script has to run before the insert, since it creates the symbol table that the
        // shortcodes read.
        PluginTests.RunScript(Portal.ConnectionString, "Zenmerio/sql/Zenmerio.sql");
        PluginTests.Sql(Portal.ConnectionString, "INSERT INTO Common.Symbols (SymbolId, SymbolTitle, DecimalNumber, SymbolTypeId) VALUES (1, N'Gold', 2, 1), (2, N'Coin', 0, 2), (3, N'Silver', 3, 1)");
        string Page = await PluginTests.Post(Portal, "/admin/studio/develop/shortcode/", ("Code", "R:[SymbolRound(1,12.345)] U:[SymbolRound(9,1.23455)] L:[FOR]Symbols(1)[DO][SymbolTitle]/[DecimalNumber];[/FOR]"));
        // Two decimals for symbol 1, four for an unknown one; type 1 lists Gold and Silver.
        Assert.Contains("R:12.35 U:1.2346 L:Gold/2;Silver/3;", Page);
    }

    [Fact]
    public async Task TheBackupListShowsSizeAndDateAndABackupOfThreePiecesArrivesAsOneFile()
    {
        // Backups is where the list looks for files, and Sent is where a sent backup ends up.
        string Backups = Path.Combine(Portal.Root, "files", "backup"), Sent = Path.Combine(Portal.Root, "backup");
        byte[] Backup = new byte[2621440];
        // A fixed seed gives the same bytes on every run, so any failure can be reproduced.
        new Random(31).NextBytes(Backup);
        Directory.CreateDirectory(Backups);
        File.WriteAllBytes(Path.Combine(Backups, "pieces.bak"), Backup);
        try
        {
            string List = await PluginTests.Post(Portal, "/admin/zenmerio/backup/list/");
            Assert.Contains("data-name=\"FileLength\" value=\"2621440\"", List);
            Assert.Matches("data-name=\"FileLastWriteTime\" value=\"[^\"]+\"", List);
            // Records which files existed before the send, so that the one file the send creates
            // can be picked out by difference.
            string[] Before = Directory.Exists(Sent) ? Directory.GetFiles(Sent) : new string[0];
            Assert.Contains("Successful", await PluginTests.Post(Portal, "/admin/zenmerio/backup/send/?FilePath=/files/backup/pieces.bak"));
            // Assert.Single fails if the send produced no file or more than one, and the whole
            // content must match the original byte for byte.
            Assert.Equal(Backup, File.ReadAllBytes(Assert.Single(Directory.GetFiles(Sent).Except(Before))));
        }
        finally
        {
            // Only the source file is removed, and the sent copy stays in the backup folder.
            File.Delete(Path.Combine(Backups, "pieces.bak"));
        }
    }
}
