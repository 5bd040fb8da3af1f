/// <summary>
/// Holds campaign tracking fields: source, medium, name, term and content.
/// </summary>
public class Campaign : Disposable
{
    /// <summary>
    /// 流入元
    /// </summary>
    string Source { get; set; }
    /// <summary>
    /// 流入経路
    /// </summary>
    string Medium { get; set; }
    /// <summary>
    /// キャンペーン名
    /// </summary>
    string Name { get; set; }
    /// <summary>
    /// 流入単語
    /// </summary>
    string Term { get; set; }
    /// <summary>
    /// 広告コンテンツ
    /// </summary>
    string Content { get; set; }
}
