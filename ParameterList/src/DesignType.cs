/// <summary>
/// Eight numbered design modes, from None at zero to SelectObject at seven.
/// </summary>
public enum DesignType
{
    None = 0,
    Design = 1,
    Action = 2,
    Designer = 3,
    FormDetail = 4,
    NoDesign = 5,
    Object = 6,
    SelectObject = 7
}
