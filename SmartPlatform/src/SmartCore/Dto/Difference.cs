/*
 * Describes one property mismatch: both values as strings, with "null" standing for null, plus the
 * two compared objects.
 */
namespace SmartCore.Dto;

public class Difference
{
    public string PropertyName { get; set; }
    public string Object1Value { get; set; }
    public string Object2Value { get; set; }
    public string ParentPropertyName { get; set; }
    public object ParentObject1 { get; set; }
    public object ParentObject2 { get; set; }
}
