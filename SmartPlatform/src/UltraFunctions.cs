using System.Collections.Generic;
using System.Linq;
/// <summary>
/// UltraFunction is a function of Ultra class
/// </summary>
public static partial class UltraFunctions
{
    /// <summary>
    /// Registry of script functions keyed by name, compared without regard to case, so "sql", "SQL"
    /// and "Sql" all resolve to the same entry.
    /// </summary>
    private static SortedDictionary<string, UltraFunctionItem> Items = new SortedDictionary<string, UltraFunctionItem>(StringComparer.OrdinalIgnoreCase);
    public static void Initial()
    {
        // ItemOption holds the option template for each function; the return or Name forms match
        // what GetOption strips to find the variable name.
        Add("Sql", "", UltraSql).ItemOption = "return [fieldName]";
        Add("Data", "", UltraData).ItemOption = "Name=[fieldName]";
        Add("Json", "", UltraJson).ItemOption = "Name=[fieldName]";
        Add("JsonParser", "", UltraJsonParser).ItemOption = "Name=[fieldName]";
        Add("View", "", UltraView);
        Add("JavaScript", "", UltraJavascript);
        Add("Script", "", UltraScript);
        Add("Run", "", UltraRun);
        // The Web and WebService templates list the bracket tags that UltraWeb and UltraWebservice
        // cut out of the function body before sending the request.
        Add("Web", "", UltraWeb).ItemOption = "[WEBSITE][/WEBSITE]\n[METHOD][/METHOD]\n[HEADER][/HEADER]\n[TIMEOUT][/TIMEOUT]\n[CONTENTTYPE][/CONTENTTYPE]";
        Add("WebService", "", UltraWebservice).ItemOption = "[WEBSITE][/WEBSITE]\n[TYPE][/TYPE]\n[ACTION][/ACTION]\n[HEADER][/HEADER]\n[CONTENTTYPE][/CONTENTTYPE]\n[RESULTTAG][/RESULTTAG][RESULTTYPE][/RESULTTYPE]";
    }

    public static IEnumerator<UltraFunctionItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.Values.GetEnumerator();
        }
        return Enumerable.Empty<UltraFunctionItem>().GetEnumerator();
    }

    /// <summary>
    /// Số các đối tượng trong tập hợp
    /// </summary>
    public static int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            return 0;
        }
    }

    public static List<string> Keys()
    {
        return Items.Keys.ToList();
    }
    /// <summary>
    /// Lấy đối tượng UltraItem, trả về giá trị Null nếu không tồn tại đối tượng này
    /// </summary>
    /// <param name="name">Tên đối tượng có sắp xếp ngữ cảnh [programid]_Program; Ví dụ Program, Customer</param>
    public static UltraFunctionItem GetItem(string name)
    {
        // "objectview" is an alias of "view" and resolves to the UltraView function.
        if (string.Equals(name, "objectview", StringComparison.OrdinalIgnoreCase))
        {
            name = "view";
        }
        // An unknown name returns null rather than throwing, so callers must check the result.
        if (Items.ContainsKey(name))
        {
            return Items[name];
        }
        return null;
    }

    /// <summary>
    /// Thêm một Function và danh sách Function
    /// </summary>
    /// <param name="ItemCode">Tên fucntion</param>
    /// <param name="ItemParam">Giá trị fucntion</param>
    /// <param name="Action">hàm thực thi</param>
    public static UltraFunctionItem Add(string ItemCode, string ItemParam, BaseOnUltraFunction Action)
    {
        UltraFunctionItem item;
        // A repeated code keeps the first registration and returns the existing item; the new
        // Action is ignored, so calling Initial twice does not replace handlers.
        if (!Items.ContainsKey(ItemCode))
        {
            item = new UltraFunctionItem(ItemCode, ItemParam, Action);
            Items.Add(ItemCode, item);
        }
        else
        {
            item = Items[ItemCode];
        }
        return item;
    }

    private static string GetOption(FunctionDetail FunctionDetail,string Default)
    {
        string Result;
        if (FunctionDetail.Option != null)
        {
            // An option starting with "return" keeps its original case after the prefix is
            // removed, e.g. "return Total" gives "Total".
            if (FunctionDetail.Option.ToString().StartsWith("return", StringComparison.OrdinalIgnoreCase))
            {
                Result = FunctionDetail.Option.Replace("return ", string.Empty, StringComparison.OrdinalIgnoreCase).Replace("return=", string.Empty, StringComparison.OrdinalIgnoreCase);
            }
            else if (FunctionDetail.Option.ToString().StartsWith("name", StringComparison.OrdinalIgnoreCase))
            {
                // An option starting with "name" is lowercased as a whole, e.g. "Name=MyList"
                // gives "mylist".
                Result = FunctionDetail.Option.ToString().ToLower().Replace("name ", string.Empty).Replace("name=", string.Empty);
            }
            else
            {
                // Any other option, or a missing one, falls back to Default, so the caller decides
                // whether there is a target variable.
                Result = Default;
            }
        }
        else
        {
            Result = Default;
        }
        return Result;

    }
}

/// <summary>
/// UltraItem của từng Function
/// </summary>
public class UltraFunctionItem : Disposable
{
    public UltraFunctionItem(string ItemCode, string ItemParam, BaseOnUltraFunction Action)
    {
        this.ItemCode = ItemCode;
        this.ItemParam = ItemParam;
        this.Action = Action;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

    /// <summary>
    /// Item Code
    /// </summary>
    public string ItemCode { get; set; }
    /// <summary>
    /// Item Param
    /// </summary>
    public string ItemParam { get; set; }
    /// <summary>
    /// Item option
    /// </summary>
    public string ItemOption { get; set; }
    /// <summary>
    /// Hàm event
    /// </summary>
    public BaseOnUltraFunction Action { get; set; }

    public string ItemHint { get; set; } = "";
}
