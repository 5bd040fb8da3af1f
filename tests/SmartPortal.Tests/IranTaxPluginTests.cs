using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using TaxServerStandIn;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The IranTax plugin as the program loads it, on invoice rows of the stand-in database
/// (IranTax/sql/IranTax.sql), against the tax server stand-in started here.
/// </summary>
[Collection("Portal")]
public class IranTaxPluginTests
{
    private readonly PortalHost Portal;
    private static TaxServer Server;
    private static string ServerFolder;

    public IranTaxPluginTests(PortalHost Portal)
    {
        this.Portal = Portal;
        lock (typeof(IranTaxPluginTests))
        {
            if (Server != null)
                return;
            ServerFolder = Path.Combine(Path.GetTempPath(), "sp-tax-" + Path.GetRandomFileName());
            Server = TaxServer.Start(PluginTests.FreePort(IPAddress.Loopback), ServerFolder);
            // Read by the plugin when it first takes the business's tax settings.
            Application.AppSettings.AddReplace("IranTaxServer", Server.Address + "req/");
            using RSA Key = RSA.Create(2048);
            File.WriteAllText(Path.Combine(ServerFolder, "clients", "A11T1Z.pem"), Key.ExportSubjectPublicKeyInfoPem());
            PluginTests.RunScript(Portal.ConnectionString, "IranTax/sql/IranTax.sql");
            PluginTests.Sql(Portal.ConnectionString, "INSERT INTO BusinessTaxes VALUES (1, 'A11T1Z', @Key);"
                + "INSERT INTO Invoices (BusinessId, InvoiceIndatim, InvoiceInno, InvoiceInty, InvoiceInp, InvoiceIns, InvoiceTins, InvoiceTob, InvoiceTinb, InvoiceTprdis, InvoiceTdis, InvoiceTadis, InvoiceTvam, InvoiceTbill, InvoiceSetm)"
                + " VALUES (1, '2026-12-01 10:00', 17, 1, 1, 1, '14003778990', 2, '10101010101', 1000, 0, 1000, 90, 1090, 1), (1, '2026-12-02 11:00', 18, 1, 1, 1, '14003778990', 2, '10101010101', 500, 0, 500, 45, 9999, 1);"
                + "INSERT INTO InvoiceItems (InvoiceId, ItemSstid, ItemSstt, ItemAm, ItemMu, ItemFee, ItemPrdis, ItemDis, ItemAdis, ItemVra, ItemVam, ItemTsstam)"
                + " VALUES (1, '2720000114542', N'Thing', 1, '164', 1000, 1000, 0, 1000, 9, 90, 1090), (2, '2720000114559', N'Other', 1, '164', 500, 500, 0, 500, 9, 45, 545)",
                ("@Key", Key.ExportPkcs8PrivateKeyPem()));
        }
    }

    [Fact]
    public async Task InvoicesAreSentWithTheirFieldsAndTheirStateIsAskedBack()
    {
        string Sent1 = await PluginTests.Post(Portal, "/Platform/IranTax/Send/", ("InvoiceId", "1"));
        string Sent2 = await PluginTests.Post(Portal, "/Platform/IranTax/Send/", ("InvoiceId", "2"));
        // The server keeps each invoice under the reference number the page shows.
        JObject[] Kept = Directory.GetFiles(Path.Combine(ServerFolder, "invoices")).Select(F => JObject.Parse(File.ReadAllText(F))).ToArray();
        // The invoice number goes as ten hex digits (17 is 11), the tax id is the memory id's.
        JObject First = Kept.Single(K => (string)K["invoice"]["header"]["inno"] == "0000000011");
        Assert.Contains((string)First["referenceNumber"], Sent1);
        Assert.Equal("A11T1Z0513400000000110", (string)First["invoice"]["header"]["taxid"]);
        Assert.Equal("14003778990", (string)First["invoice"]["header"]["tins"]);
        Assert.Equal("2720000114542", (string)First["invoice"]["body"][0]["sstid"]);
        Assert.Equal(1090, (double)First["invoice"]["body"][0]["tsstam"]);
        string Reference2 = (string)Kept.Single(K => (string)K["invoice"]["header"]["inno"] == "0000000012")["referenceNumber"];
        Assert.Contains(Reference2, Sent2);

        // Asked back by reference (the second's total is not its items' sum) and by uid.
        string Check2 = await PluginTests.Post(Portal, "/Platform/IranTax/check2/", ("InvoiceReference", Reference2), ("InvoiceId", "2"), ("InvoiceLogId", "2"));
        Assert.Contains("FAILED", Check2);
        Assert.Contains("TBILL", Check2);
        string Uid = (string)First["uid"];
        Assert.Contains("referenceNumber:" + First["referenceNumber"], await PluginTests.Post(Portal, "/Platform/IranTax/check/", ("Uid", Uid), ("InvoiceId", "1"), ("InvoiceLogId", "1")));
        // The console's verify button asks for the last 30 days, which hold both.
        string Verify = System.Text.RegularExpressions.Regex.Match(await PluginTests.Post(Portal, "/Platform/IranTax/"), "/Platform/IranTax/verify/[^'\"]*").Value;
        Assert.Contains(Reference2, await Portal.Client.GetStringAsync(Portal.Url + Verify.Replace("&amp;", "&")));
        // The log keeps each answer: 3 an accepted invoice, 4 a refused one.
        Assert.Equal("3,4", PluginTests.Sql(Portal.ConnectionString, "SELECT InvoiceStatus FROM InvoiceLogs ORDER BY InvoiceLogId"));
    }

    [Fact]
    public async Task TheTaxIdIsTheMemoryIdDayAndSerialWithItsCheckDigitAndNeedsBoth()
    {
        Assert.Equal("A11T1Z0513400000000110", await PluginTests.Post(Portal, "/Platform/IranTax/TaxId/", ("InvoiceIndatim", "2026-12-01"), ("InvoiceInno", "17")));
        Assert.Equal("A11T1Z0513500000000125", await PluginTests.Post(Portal, "/Platform/IranTax/TaxId/", ("InvoiceIndatim", "2026-12-02"), ("InvoiceInno", "18")));
        string Missing = await PluginTests.Post(Portal, "/Platform/IranTax/TaxId/", ("InvoiceInno", "17"));
        Assert.Equal(Missing, await PluginTests.Post(Portal, "/Platform/IranTax/TaxId/", ("InvoiceIndatim", "no date"), ("InvoiceInno", "17")));
        Assert.DoesNotContain("A11T1Z", Missing);
    }
}

/// <summary>The plugins' tests' shared steps: a free port, a form sent to a page, SQL on the stand-in.</summary>
internal static class PluginTests
{
    public static int FreePort(IPAddress Address)
    {
        TcpListener Free = new TcpListener(Address, 0);
        Free.Start();
        int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
        Free.Stop();
        return Port;
    }

    /// <summary>The page's answer to a form posted by the signed-in administrator, as the page's
    /// script posts it (its _ActType: the answer without the page template).</summary>
    public static Task<string> Post(PortalHost Portal, string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    /// <summary>Runs SQL on the database; the first column of its rows, joined by ",".</summary>
    public static string Sql(string ConnectionString, string Text, params (string Name, object Value)[] Parameters)
    {
        using var Connection = new SqlConnection(ConnectionString);
        Connection.Open();
        using var Command = new SqlCommand(Text, Connection);
        foreach ((string Name, object Value) in Parameters)
            Command.Parameters.AddWithValue(Name, Value);
        using var Reader = Command.ExecuteReader();
        var Values = new List<string>();
        do
            while (Reader.Read())
                Values.Add(Reader[0].ToString());
        while (Reader.NextResult());
        return string.Join(",", Values);
    }

    /// <summary>A script of the repository, batch by batch (split at GO).</summary>
    public static void RunScript(string ConnectionString, string Script)
    {
        string Text = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "../../../../..", Script));
        foreach (string Batch in System.Text.RegularExpressions.Regex.Split(Text, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline))
            if (Batch.Trim().Length > 0)
                Sql(ConnectionString, Batch);
    }
}
