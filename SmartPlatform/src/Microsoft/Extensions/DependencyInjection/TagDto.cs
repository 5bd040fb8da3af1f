/*
 * Holds one object tag's code, status, type, texts, order and last update time.
 */
using System;

namespace Microsoft.Extensions.DependencyInjection;

public record TagDto {
    public int ObjectTagId { get; set; }
    public string TagCode { get; set; }
    public int TagStatus { get; set; }
    public int TagType { get; set; }
    public string TagName { get; set; }
    public string TagTitle { get; set; }
    public string TagUrl { get; set; }
    public string TagNote { get; set; }
    /// <summary>
    /// A string, so sorting by it compares text: "10" sorts before "9".
    /// </summary>
    public string TagOrder { get; set; }
    public DateTime UpdateDate { get; set; }
}
