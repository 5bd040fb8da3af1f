/*
 * In-process checks, with no portal host, of how the shared collections treat a key that is
 * already present. Adding or setting an item under an existing name replaces it and the count
 * stays the same. Other tests cover removal by a dotted path and a row read once into a
 * DetailList. Each test builds its own collection in a using block, except the Application.Add
 * test, which calls the static registration.
 */
using System;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Jobs of the shared types that many pages go through: the action registry, and a row read into a
/// DetailList.
/// </summary>
public class SharedTypesTests
{
    /// <summary>
    /// Builds a base action with high security and no theme, whose URL is the action wrapped in
    /// slashes; for example, OldAction gives /OldAction/.
    /// </summary>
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
            // GetUrl at index 0 finds no /OldAction/ address, so the old URL left together with
            // the old item.
            Assert.Null(List.GetUrl(0, "/OldAction/"));
        }
    }

    /// <summary>
    /// A handler with the Parameters signature. The test only checks which method gets registered.
    /// </summary>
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

            // Data keeps its place between calls: the first call reads the single row.
            using (DetailList First = Data.ToRowDetail())
            {
                Assert.Equal(2, First.Count);
                // Values come back as text, so the integer 7 reads as "7".
                Assert.Equal("7", First["BusinessId"].DetailValue.ToString());
                Assert.Equal("Shop", First["BusinessName"].DetailValue.ToString());
            }
            // With the only row already read, a second call yields an empty list.
            using (DetailList After = Data.ToRowDetail())
                Assert.Equal(0, After.Count);
        }
    }

    [Fact]
    public void AddReplaceEventOnAPageElementKeepsTheNewValue()
    {
        PlatformSmart.ObjectElementItem Item = new PlatformSmart.ObjectElementItem("Field", ComponentType.Division);
        Item.AddReplaceEvent(new PlatformSmart.ObjectElementEvent("OnChange", "Old()", ObjectOptionType.Event, ObjectOptionStructure.Script));
        Item.AddReplaceEvent(new PlatformSmart.ObjectElementEvent("OnChange", "New()", ObjectOptionType.Event, ObjectOptionStructure.Script));

        // The same event name replaces: one event remains, and it holds New().
        Assert.Equal(1, Item.Events.Count);
        Assert.Equal("New()", Item.Events["OnChange"].EventValue.ToString());
    }

    [Fact]
    public void PlatformModelsAddByNameRegistersTheModel()
    {
        using (PlatformModels Models = new PlatformModels())
        {
            // A model is registered by schema, name, an empty third value and the table type, and
            // is then found by its name alone.
            BaseModel Added = Models.Add("dbo", "Shops", "", DataModelType.Table);

            Assert.Equal(1, Models.Count);
            Assert.Same(Added, Models["Shops"]);
        }
    }

    [Fact]
    public void SettingADetailByItsNameReplacesThatDetail()
    {
        using (DetailList List = new DetailList())
        {
            List.Add("First", "1");
            List.Add("Second", "2");
            // A copy of the existing Second item with the value 3. Assigning it by name must swap
            // it in, so two items remain.
            DetailItem Newer = new DetailItem(List["Second"]) { DetailValue = "3" };
            List["Second"] = Newer;

            Assert.Equal(2, List.Count);
            Assert.Same(Newer, List["Second"]);
            Assert.Equal("3", List["Second"].DetailValue.ToString());
        }
    }

    [Fact]
    public void RemovingAParameterByItsPathTakesItOutOfItsParent()
    {
        using (Parameters List = new Parameters())
        {
            JsonItem Parent = List.Add("Parent", "");
            Parent.Items = new JsonArray();
            Parent.Items.Add("Child", "1");
            Parent.Items.Add("Other", "2");

            // The dotted path reaches into Parent's Items. Remove answers true, and the sibling
            // Other stays.
            Assert.True(List.Remove("Parent.Child"));
            Assert.Null(List["Parent.Child"]);
            Assert.Equal(1, Parent.Items.Count);
            Assert.NotNull(List["Parent.Other"]);
        }
    }
}
