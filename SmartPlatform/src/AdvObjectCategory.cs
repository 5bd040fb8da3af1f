/*
 * Describes one category record: ids, status, code, name, title, order and update time, plus type,
 * URL and note fields. An instance is built from another category, from a JsonList, or from
 * explicit values. It leaves as JSON through ToDetail and ToJson, or as an AdvCompare through
 * Equals.
 */
using System;
using System.Text.Json.Serialization;

/// <summary>
/// 報表項目(Advanced Object)
/// </summary>
public class AdvObjectCategory : Disposable, ICompare<AdvObjectCategory>
{
    //======================================================================
    /// <summary>
    /// 索引
    /// </summary>
    [JsonIgnore]
    public int ObjectCategoryId { get; set; }
    /// <summary>
    /// 索引
    /// </summary>
    [JsonIgnore]
    public int ProgramId { get; set; }
    /// <summary>
    /// 索引
    /// </summary>
    [JsonIgnore]
    public int ParentId { get; set; }
    /// <summary>
    /// 狀態 0-Off,1-On
    /// </summary>
    [Equal]
    public int CategoryStatus { get; set; }
    /// <summary>
    /// 代碼
    /// </summary>
    [Equal]
    public string CategoryCode { get; set; }
    /// <summary>
    /// 更新時間
    /// </summary>
    [Equal]
    public DateTime UpdateDate { get; set; }
    //======================================================================
    /// <summary>
    /// 分類名稱
    /// </summary>
    [Equal]
    public string CategoryName { get; set; } = "";
    //======================================================================
    /// <summary>
    /// 標題
    /// </summary>
    [Equal]
    public string CategoryTitle { get; set; } = "";
    //======================================================================
    /// <summary>
    /// 排列順序
    /// </summary>
    [Equal]
    public string CategoryOrder { get; set; } = "";
    /// <summary>
    /// CategoryType, CategoryUrl and CategoryNote have no [Equal] mark, and the explicit-value
    /// constructor does not set them, so they stay 0 and empty there.
    /// </summary>
    public int CategoryType { get; set; }
    public string CategoryUrl { get; set; } = "";
    public string CategoryNote { get; set; } = "";
    //======================================================================
    /// <summary>
    /// 報表項目
    /// </summary>
    public AdvObjectCategory(AdvObjectCategory Base)
    {
        // A null Base leaves every property at its default: ids 0, name, title and order empty,
        // and code null.
        if (Base != null)
        {
            Copy(Base);
        }
    }
    //======================================================================
    /// <summary>
    /// 報表項目
    /// </summary>
    public AdvObjectCategory(JsonList Base)
    {
        // Loading is skipped for null input, which gives the same defaults as a null copy source.
        if (Base != null)
        {
            Load(Base);
        }
    }
    //======================================================================
    /// <summary>
    /// 報表項目
    /// </summary>
    public AdvObjectCategory(int Id, string Name, int ProgramId, int ParentId, int Status, string Title, string Order, string Code, DateTime UpdateDate)
    {
        // Id maps to ObjectCategoryId, Status to CategoryStatus, and Title, Order and Code to the
        // Category-prefixed properties.
        this.ObjectCategoryId = Id;
        this.CategoryName = Name;
        this.CategoryTitle = Title;
        this.UpdateDate = UpdateDate;
        this.ParentId = ParentId;
        this.CategoryStatus = Status;
        this.CategoryOrder = Order;
        this.CategoryCode = Code;
        this.ProgramId = ProgramId;
    }
    //======================================================================
    /// <summary>
    /// 讀取Detail資料型態
    /// </summary>
    /// <returns></returns>
    public override JsonList ToDetail()
    {
        return new JsonObject(this);
    }
    //======================================================================
    /// <summary>
    /// 讀取Ajax傳輸資料型態
    /// </summary>
    /// <returns></returns>
    public override Json ToJson()
    {
        // Adds ProgramCode, looked up in Application.Programs by ProgramId. When no program has
        // that id the value is an empty string, so the key is always present in the result.
        Json result = new Json(this);
        //------------------------------------
        // 讀取程式資料
        ProgramInfo Program = Application.Programs[this.ProgramId];
        if (Program != null)
        {
            result.Add("ProgramCode", Program.ProgramCode);
        }
        else
        {
            result.Add("ProgramCode", "");
        }
        return result;
    }
    /// <summary>
    /// 文字型態
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Returns only CategoryName, which AdvObjectCategories.ToString joins into its summary.
        return CategoryName;
    }

    public AdvCompare Equals(AdvObjectCategory Other)
    {
        // Delegates to AdvCompare with this as the first object and Other as the second.
        return new AdvCompare(this, Other);
    }
    //======================================================================
    /// <summary>
    /// 釋放物件
    /// </summary>
    /// <param name="disposing">設定是否為呼叫或是建構函式呼叫</param>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            // Nothing is owned here beyond the flag, so disposal only marks the object and calls
            // the base class.
            disposed = true;
        }
        // Base
        base.Dispose(true);
    }
}
