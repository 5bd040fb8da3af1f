using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Needs IranTax.dll beside the tests: tests/SmartPortal.Tests.csproj gets
/// &lt;ProjectReference Include="../../002_taxCollector/IranTax.csproj" /&gt;.
/// </summary>
public class IranTaxPluginTests
{
    [Fact]
    public void ConstructorRegistersTheTaxPagesAndLoadsTheErrorTexts()
    {
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        {
            new IranTax(User, RunOption);

            foreach (string Url in new[] { "/Platform/IranTax/", "/Platform/IranTax/Start/", "/Platform/IranTax/Send/",
                "/Platform/IranTax/Sends/", "/Platform/IranTax/check/", "/Platform/IranTax/verify/", "/Platform/IranTax/TaxId/" })
            {
                ActionItem Item = Application.Actions.CheckUrl(0, Url);
                Assert.NotNull(Item);
                Assert.Equal("IranTax", Item.ActRun.Method.DeclaringType.Name);
            }

            // ShowResult explains a numeric error code of the tax server from this table.
            Assert.True(TaxError.List.ContainsKey(4017));
        }
    }
}
