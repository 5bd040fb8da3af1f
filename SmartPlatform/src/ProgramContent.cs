using System;
using Smart;
using System.Text.Json.Serialization;

/// <summary>
/// 實做ProgramContent類別
/// </summary>
public class ProgramContent:Disposable
{
    /// <summary>
    /// 系統編號
    /// </summary>
    [JsonIgnore]
    public int ProgramContentId { get; set; }
    /// <summary>
    /// ProgramId
    /// </summary>
    [JsonIgnore]
    public int ProgramId { get; set; }
    /// <summary>
    /// ContentType
    /// </summary>
    [Equal()] 
    public ProgramContentType ContentType { get; set; }
    /// <summary>
    /// ContentCode
    /// </summary>
    [Equal()] 
    public string ContentCode { get; set; }
    /// <summary>
    /// ContentName
    /// </summary>
    [Equal()] 
    public string ContentName { get; set; }
    /// <summary>
    /// ContentText
    /// </summary>
    [Equal()] 
    public string ContentText { get; set; }
    /// <summary>
    /// ContentDate
    /// </summary>
    [Equal()] 
    public DateTime ContentDate { get; set; }
    /// <summary>
    /// 程式雜奏
    /// </summary>
    [Equal()] 
    public string ContentHash { get; set; }

    /// <summary>
    /// ProgramContent
    /// </summary>
    /// <param name="Base">一維陣列資料</param>
    public ProgramContent(JsonList Base)
    {
        // A null Base leaves every field at its default, so ContentName can stay null and the item
        // cannot be found by name.
        if (Base != null)
        {
            Load(Base);
        }
    }

    /// <summary>
    /// 轉換Json資料
    /// </summary>
    /// <returns>Json</returns>
    public override JsonObject ToDetail()
    {
        // The serialized fields are the ones not marked JsonIgnore, so both ids are left out.
        return new JsonObject(this);
    }

    /// <summary>
    /// 轉換AdvDataRow資料
    /// </summary>
    /// <param name="Index">編號</param>
    /// <returns>AdvDataRow</returns>
    public override AdvDataRow ToData(int Index)
    {
        return new AdvDataRow(this, Index);
    }

    /// <summary>
    /// 轉換目前資料為字串
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return ContentName;
    }

    /// <summary>
    /// Only the flag is set; this class owns no resources of its own.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(disposing: true);
    }
}
