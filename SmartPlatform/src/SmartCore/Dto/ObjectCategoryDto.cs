/*
 * Record for an object category with status, code, name, title and order. The id is nullable and
 * UpdateDate starts as null.
 */
using System;

namespace SmartCore.Dto;

public record ObjectCategoryDto
{
    public int CategoryStatus { get; set; }
    public string CategoryCode { get; set; }
    public string CategoryName { get; set; }
    public string CategoryTitle { get; set; }
    public string CategoryOrder { get; set; }
    public int? ObjectCategoryId { get; set; }
    public DateTime? UpdateDate { get; set; } = null;
}
