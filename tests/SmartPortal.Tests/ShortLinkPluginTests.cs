using System;
using System.Linq;
using Xunit;
using ZalteLin;

namespace SmartPortal.Tests;

/// <summary>
/// Needs ShortLink.dll beside the tests: tests/SmartPortal.Tests.csproj gets
/// &lt;ProjectReference Include="../../004_ZalteLin/ShortLink.csproj" /&gt;.
/// </summary>
public class ShortLinkPluginTests
{
    [Fact]
    public void ConstructorRegistersBothPagesTheUltraListAndTheStartupCheck()
    {
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        {
            new ShortLink(User, RunOption);

            // The admin page answers at its BaseUrl and under its sub-pages.
            ActionItem Manage = Application.Actions.CheckUrl(0, "/admin/shortlink/insert/");
            Assert.NotNull(Manage);
            Assert.Equal("ManageShortLink", Manage.ActRun.Method.DeclaringType.Name);

            // A link code below the public address reaches the redirect page.
            ActionItem Show = Application.Actions.CheckUrl(0, "/platform/shortlink/AbC123/");
            Assert.NotNull(Show);
            Assert.Equal("ShowShortLink", Show.ActRun.Method.DeclaringType.Name);

            // The data list is known by its name (a missing name answers NotfoundData).
            using (AdvData Data = DataList.GetData(User, RunOption, "shortlink", null, null, null))
                Assert.NotEqual(ResultType.NotfoundData, Data.SqlResult.ResultType);

            bool Checked = false;
            foreach (ApplicationValidation Item in Application.Verifications)
                Checked |= Item.ValidateName == "ShortLink" && Item.ValidateAction != null;
            Assert.True(Checked);
        }
    }

    [Fact]
    public void RandomCodesHaveTheAskedLengthAndOnlyLettersAndDigits()
    {
        string[] Codes = Enumerable.Range(0, 50).Select(_ => ShortLinkCode.GenerateRandomCode(8)).ToArray();
        Assert.All(Codes, x => Assert.Matches("^[A-Za-z0-9]{8}$", x));
        Assert.Equal(6, ShortLinkCode.GenerateRandomCode().Length);
        // Fifty codes of 62^8 possibilities do not all repeat one value.
        Assert.True(Codes.Distinct().Count() > 1);
    }
}
