/// <summary>
/// How a part is edited; the number is stored as the EditType attribute. Control is 0.
/// </summary>
public enum EditType
{
    Control,
    TextArea
}
