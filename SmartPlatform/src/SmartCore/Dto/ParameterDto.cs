/*
 * Record for an application parameter with an id, code, name, string value and an optional
 * FieldType.
 */
namespace SmartCore.Dto;

public record ParameterDto
{
    public int ApplicationParameterId { get; set; }
    public string ParameterCode { get; set; }
    public string ParameterName { get; set; }
    public string ParameterValue { get; set; }
    public FieldType? ParameterType { get; set; }
}
