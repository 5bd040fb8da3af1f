/*
 * Holds one field's value, its field type and its validation outcome, which starts as valid with
 * an empty hint. It also holds an optional nested JSON list that the item owns and disposes.
 */
using System;

public class ValidateItem : Disposable
{
    public String Value { get; set; } = "";

    public String FieldName { get; set; } = "";

    public FieldType FieldType { get; set; } = FieldType.Text;

    public Boolean IsValidate { get; set; } = true;

    public String Hint { get; set; } = "";

    public JsonList Items { get; set; }

    public ValidateItem(String FieldName, String value, FieldType FieldType)
    {
        this.FieldName = FieldName;
        Value = value;
        this.FieldType = FieldType;
    }

    /// <summary>
    /// Gives Value unchanged, with no formatting by FieldType.
    /// </summary>
    public override String ToString()
    {
        return Value;
    }

    protected override void Dispose(Boolean disposing)
    {
        if (!disposed)
        {
            if (disposing && Items != null)
            {
                Items.Dispose();
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }

}
