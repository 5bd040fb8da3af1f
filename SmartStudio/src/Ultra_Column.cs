/// <summary>
/// Column spans of the 12-column layout that the low-code forms give their fields
/// (ItemAttribute.ColumnSpan takes the number of columns).
/// </summary>
public enum Ultra_Column
{
    Small = 3,
    Large = 6,
    ExtraLarge = 12
}
