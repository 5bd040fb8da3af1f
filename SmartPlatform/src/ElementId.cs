/// <summary>
/// Element ids as an item's ElementId (an int) stores them: the numbers of their ComponentType
/// counterparts, the same numbers that UltraApp sets from the field type names.
/// </summary>
public static class ElementId
{
    public const int RichText = (int)ComponentType.SubDetail;
    public const int Label = (int)ComponentType.Label;
    public const int TextBox = (int)ComponentType.TextBox;
    public const int Select = (int)ComponentType.Select;
    public const int CheckBox = (int)ComponentType.CheckBox;
    public const int Radio = (int)ComponentType.Radio;
    public const int TextArea = (int)ComponentType.TextArea;
    public const int Button = (int)ComponentType.Button;
    public const int DateBox = (int)ComponentType.DatePicker;
    public const int TimeBox = (int)ComponentType.TimePicker;
    public const int Image = (int)ComponentType.Image;
    public const int HTMLEditor = (int)ComponentType.Editor;
    public const int Files = (int)ComponentType.File;
    public const int Barcode = (int)ComponentType.Barcode;
    public const int Choice = (int)ComponentType.ListBox;
    public const int Location = (int)ComponentType.Location;
    public const int AutoComplete = (int)ComponentType.Suggest;
    public const int HiddenField = (int)ComponentType.Hidden;
}
