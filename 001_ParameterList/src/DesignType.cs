/// <summary>
/// Whether rendering is in design mode.
/// </summary>
public enum DesignType
{
    None = 0,
    Design = 1
}
