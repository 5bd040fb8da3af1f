/// <summary>
/// Element kinds stored as an item's ElementId, which holds ComponentType numbers; each member
/// takes the number of its ComponentType counterpart. Toggle has none and takes 1000.
/// </summary>
public enum HtmlElementType
{
    Button = (int)ComponentType.Button,
    CheckBox = (int)ComponentType.CheckBox,
    Label = (int)ComponentType.Label,
    Line = (int)ComponentType.Line,
    RadioButton = (int)ComponentType.Radio,
    Toggle = 1000
}
