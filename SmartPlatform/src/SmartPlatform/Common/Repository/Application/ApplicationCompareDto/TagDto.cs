/*
 * Record of one object tag's fields. Unlike the other ids in these types, ObjectTagId is not
 * nullable and defaults to 0 when unset.
 */
namespace SmartPlatform.Common.Repository.Application.ApplicationCompareDto;

using System;

public record TagDto
{
    public int ObjectTagId { get; set; }
    public string TagCode { get; set; }
    public int? TagStatus { get; set; }
    public int? TagType { get; set; }
    public string TagName { get; set; }
    public string TagTitle { get; set; }
    public string TagUrl { get; set; }
    public string TagNote { get; set; }
    /// <summary>
    /// Held as a string, so sorting on it compares text: "10" sorts before "9".
    /// </summary>
    public string TagOrder { get; set; }
    public DateTime? UpdateDate { get; set; }
}
