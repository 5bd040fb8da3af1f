#pragma warning disable

/// <summary>
/// نوع درخواست
/// </summary>
public enum RequestType
{
    /// <summary>
    /// Implicit values in this order; GET is 0 and is the default.
    /// </summary>
    GET,
    POST,
    HEAD,
    PUT,
    DELETE,
    CONNECT,
    OPTIONS

}
