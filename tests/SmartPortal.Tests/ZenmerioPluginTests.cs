using System;
using System.Linq;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Needs Zenmerio.dll beside the tests: tests/SmartPortal.Tests.csproj gets
/// &lt;ProjectReference Include="../../006_Zenmerio/Zenmerio.csproj" /&gt;.
/// </summary>
public class ZenmerioPluginTests
{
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

        Assert.Equal(4, Symbols.GetSymbols.Count);
        Assert.Equal(3, Symbols[1].DecimalNumber);
        Assert.Equal(2, Symbols[1].SymbolTypeId);
        Assert.Equal("S7", Symbols[7].SymbolTitle);
        Assert.True(Symbols[8].IsActive);
        Assert.Null(Symbols[99]);

        Assert.Equal(new[] { 1, 7 }, Symbols.FindBySymbolTypeId(2).Select(x => x.SymbolId).ToArray());
        Assert.Equal(new[] { 1, 7, 8 }, Symbols.FindBySymbolTypeId().Select(x => x.SymbolId).ToArray());
        Assert.Empty(Symbols.FindBySymbolTypeId(4));
    }

    [Fact]
    public void ConstructorRegistersItsPageFunctionsAndVerification()
    {
        using (AdvUser User = new AdvUser())
        using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
        {
            new Zenmerio(User, RunOption);

            // The admin page answers at its BaseUrl under the action the verification grants.
            ActionItem Page = Application.Actions.CheckUrl(0, "/admin/zenmerio/");
            Assert.NotNull(Page);
            Assert.Equal("ManageZenmerio", Page.ActAction);

            // The symbol lookups are registered with their parameters.
            Function Round = Application.Functions["SymbolRound"];
            Assert.NotNull(Round?.FunctionRun);
            Assert.Equal(new[] { "SymbolId", "Price" }, Round.Params.Select(x => x.Name).ToArray());
            Assert.NotNull(Application.WhileFunctions["SymbolInfo"]?.FunctionWhile);
            Assert.NotNull(Application.WhileFunctions["Symbols"]?.FunctionWhile);

            bool Verified = false;
            foreach (ApplicationValidation Item in Application.Verifications)
                Verified |= Item.ValidateName == "Zenmerio" && Item.ValidateAction != null;
            Assert.True(Verified, "no Zenmerio verification");
        }
    }
}
