/// <summary>
/// Kind of a text box element, passed as the element type when it is added (ManageBusiness shows
/// the central-business flag as an information box).
/// </summary>
public enum HtmlTextBoxType
{
    Information
}
