#region Reference
using System;
using System.Collections.Generic;
#endregion

#pragma warning disable CS1591, CS1573, CS8603

/// <summary>
/// Static class for managing data lists.
/// </summary>
public static class DataList {
    /// <summary>
    /// Represents a collection of data list items indexed by their name.
    /// </summary>
    static Dictionary<string, DataListItem> Items = new Dictionary<string, DataListItem>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Initializes the data list.
    /// </summary>
    public static void Initial() {
        // Each area registers its lists through Add. Because Add ignores duplicates, an area
        // called earlier keeps a name if a later area registers the same one.
        DataListPlatform.Initial();
        DataListUser.Initial();
        DataListObject.Initial();
        DataListBusiness.Initial();
    }

    /// <summary>
    /// Gets the total count of items in the collection.
    /// </summary>
    /// <value>The total count of items.</value>
    public static int Count { get { return Items.Count; } }

    /// <summary>
    /// Retrieves data from the data list based on the provided parameters.
    /// </summary>
    /// <param name="User">The user making the request.</param>
    /// <param name="RunOption">The run options for the request.</param>
    /// <param name="DataName">The name of the data list.</param>
    /// <param name="SqlPaging">The paging information for the request.</param>
    /// <param name="DataRow">The data row for the request.</param>
    /// <param name="BaseDetail">The base detail for the request.</param>
    /// <returns>The retrieved data.</returns>
    public static AdvData GetData(AdvUser User, RunOption RunOption, string DataName, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail) {
        AdvData Data;
        // Lookup ignores case because the dictionary uses OrdinalIgnoreCase. A null DataName
        // throws here instead of returning not-found.
        if (Items.ContainsKey(DataName)) {
            try {
                // Exceptions thrown by the provider are turned into an error result carrying the
                // exception message, so callers always receive an AdvData.
                Data = Items[DataName].BaseData.Invoke(User, RunOption, SqlPaging, DataRow, BaseDetail);
            } catch (Exception Ex) {
                Data = new AdvData(ResultType.MsgError, -1, Ex.Message);
            }
        } else {
            // An unregistered name returns NotfoundData with an empty message, which keeps it
            // distinct from a provider failure.
            return new AdvData(ResultType.NotfoundData, -1, string.Empty);
        }
        return Data;
    }

    /// <summary>
    /// Adds a base data to the store.
    /// </summary>
    /// <param name="name">The name of the base data.</param>
    /// <param name="BaseData">The base data to be added.</param>
    public static void Add(string name, BaseOnDataList BaseData) {
        // The first registration for a name wins, and later calls with that name, in any letter
        // case, are silently ignored. A null name throws.
        if (Items != null && !Items.ContainsKey(name)) {
            Items.Add(name, new DataListItem(BaseData));
        }
    }
}

/// <summary>
/// Represents an item in a data list.
/// </summary>
class DataListItem {
    /// <summary>
    /// Gets or sets the base data on which this instance is built.
    /// </summary>
    /// <value>The base data.</value>
    public BaseOnDataList BaseData { get; set; }

    /// <summary>
    /// Initializes a new instance of the DataListItem class.
    /// </summary>
    /// <param name="baseData">The base data.</param>
    public DataListItem(BaseOnDataList baseData) {
        // The delegate is not checked. A null delegate fails only when GetData invokes it, and
        // that failure is reported as an error result.
        BaseData = baseData;
    }
}
