/// <summary>
/// Format a web service result is read as. XML is 0 and the default.
/// </summary>
public enum WebServiceOutput
{
    XML,
    JSON,
    Data
}
