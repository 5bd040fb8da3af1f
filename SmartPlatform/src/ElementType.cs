/// <summary>
/// Element kinds stored as an item's ElementId, which holds ComponentType numbers; each member
/// takes the number of its ComponentType counterpart.
/// </summary>
public enum ElementType
{
    AutoComplete = (int)ComponentType.Suggest,
    Barcode = (int)ComponentType.Barcode,
    Button = (int)ComponentType.Button,
    CheckBox = (int)ComponentType.CheckBox,
    Choice = (int)ComponentType.Choice,
    Custom = (int)ComponentType.Custom,
    DateBox = (int)ComponentType.DatePicker,
    Div = (int)ComponentType.Division,
    Editor = (int)ComponentType.Editor,
    File = (int)ComponentType.File,
    GPS = (int)ComponentType.Location,
    Grid = (int)ComponentType.Grid,
    Image = (int)ComponentType.Image,
    InputHidden = (int)ComponentType.Hidden,
    Label = (int)ComponentType.Label,
    Picture = (int)ComponentType.Image,
    Radio = (int)ComponentType.Radio,
    Section = (int)ComponentType.Section,
    Select = (int)ComponentType.Select,
    SubDetail = (int)ComponentType.SubDetail,
    Text = (int)ComponentType.TextBox,
    Textarea = (int)ComponentType.TextArea,
    TimeBox = (int)ComponentType.TimePicker
}
