/// <summary>
/// Seven HTTP request methods, numbered from zero in this order.
/// </summary>
public enum RequestType
{
    GET = 0,
    POST = 1,
    HEAD = 2,
    PUT = 3,
    DELETE = 4,
    CONNECT = 5,
    OPTIONS = 6
}
