/// <summary>
/// Protocol a web service is called with. XML is 0 and the default.
/// </summary>
public enum WebServiceType
{
    XML,
    SOAP,
    SOAP2,
    JSON,
    JSON2,
    Get,
    Post,
    Soap
}
