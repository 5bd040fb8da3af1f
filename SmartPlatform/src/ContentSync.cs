/*
 * Holds a sync record for one content item: its code, name, hash and JSON text, alongside the
 * status fields inherited from Sync. It is built either from name, code and hash directly or from
 * a Parameters bag, and ToString gives the name.
 */
using Smart;

/// <summary>
/// 實做ContentSync
/// </summary>
public class ContentSync : Sync
{
    public string ContentCode { get; set; }

    public string ContentName { get; set; }

    public string ContentHash { get; set; }

    public string ContentJson { get; set; }

    /// <summary>
    /// ContentSync
    /// </summary>
    /// <param name="ContentName">ContentName</param>
    /// <param name="ContentCode">ContentCode</param>
    /// <param name="ContentHash">ContentHash</param>
    public ContentSync(string ContentName, string ContentCode, string ContentHash)
    {
        this.ContentName = ContentName;
        // The three-argument form leaves ContentJson null; only the Parameters constructor can
        // fill it.
        this.ContentCode = ContentCode;
        this.ContentHash = ContentHash;
    }

    /// <summary>
    /// 實做ContentSync
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    public ContentSync(AdvUser User, RunOption RunOption, Parameters Base)
    {
        // A null Base leaves every property null. User and RunOption are not read here.
        if (Base != null)
        {
            // Each key is copied as text only when present and non-null, so a missing key leaves
            // that property at its default rather than an empty string.
            if (!Base.IsNull("ContentCode")) { ContentCode = Base["ContentCode"].ToString(); }
            if (!Base.IsNull("ContentName")) { ContentName = Base["ContentName"].ToString(); }
            if (!Base.IsNull("ContentHash")) { ContentHash = Base["ContentHash"].ToString(); }
            if (!Base.IsNull("ContentJson")) { ContentJson = Base["ContentJson"].ToString(); }
        }
    }

    /// <summary>
    /// ToString
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return ContentName;
    }

}
