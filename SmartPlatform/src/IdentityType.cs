/// <summary>
/// Identity of a model column. None is 0; BaseModel writes IDENTITY(1, 1) for any nonzero value.
/// </summary>
public enum IdentityType
{
    None,
    TableId
}
