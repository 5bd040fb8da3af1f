using System;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Jobs of the shared types that many pages go through: the action registry, a row read into a
/// DetailList, and the .ini form of a DetailList.
/// </summary>
public class SharedTypesTests
{
    private static ActionItem Item(string ActName, string ActAction)
    {
        return new ActionItem(ActName, ActAction, null, new ActionType[] { ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/" + ActAction + "/", "");
    }

    [Fact]
    public void AddingAnActionWithTheSameNameReplacesTheOldOne()
    {
        using (ActionList List = new ActionList())
        {
            List.Add(Item("Shared.Page", "OldAction"));
            ActionItem Newer = List.Add(Item("Shared.Page", "NewAction"));

            // The name is the key: the old item (a different action) leaves the list.
            Assert.Equal(1, List.Count);
            Assert.Same(Newer, List[0]);
            Assert.Null(List.GetUrl(0, "/OldAction/"));
        }
    }

    private static ActionResult PageWithParameters(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult("page");
    }

    [Fact]
    public void ApplicationAddKeepsAParametersPageAsItsOwnHandler()
    {
        // A page taking Parameters goes to the BaseOnPage form, not through the DetailList wrapper.
        ActionItem Registered = Application.Add("Shared.Test.Page", "SharedTestPage", PageWithParameters, new ActionType[] { ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/sharedtestpage/");
        Assert.NotNull(Registered);
        Assert.Equal(nameof(PageWithParameters), Registered.ActRun.Method.Name);
    }

    [Fact]
    public void ToRowDetailReadsOneRowAtATimeAndIsEmptyAfterTheLast()
    {
        using (AdvData Data = new AdvData())
        {
            AdvDataRow Row = new AdvDataRow();
            Row.Add("BusinessId", 7);
            Row.Add("BusinessName", "Shop");
            Data.Table.Add(Row);

            using (DetailList First = Data.ToRowDetail())
            {
                Assert.Equal(2, First.Count);
                Assert.Equal("7", First["BusinessId"].DetailValue.ToString());
                Assert.Equal("Shop", First["BusinessName"].DetailValue.ToString());
            }
            using (DetailList After = Data.ToRowDetail())
                Assert.Equal(0, After.Count);
        }
    }

    [Fact]
    public void IniTextLoadsIntoADetailListAndIsWrittenBack()
    {
        using (DetailList Info = new DetailList())
        {
            Info.LoadFromText(null, null, "; theme\r\nCaption=Dark\r\nType=Admin\r\n[Colors]\r\nPrimary=#123456\r\n");

            Assert.Equal("Dark", Info["Caption"].DetailValue.ToString());
            Assert.Equal("Admin", Info["Type"].DetailValue.ToString());
            Assert.Equal("#123456", Info["Colors"].Detail["Primary"].DetailValue.ToString());

            Info.Remove("Type");
            string Text = Info.SaveToText(null, null).ToString();
            Assert.Contains("Caption=Dark", Text);
            Assert.DoesNotContain("Type=", Text);
            Assert.Contains("[Colors]", Text);
            Assert.Contains("Primary=#123456", Text);
        }
    }
}
