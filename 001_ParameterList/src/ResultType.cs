/// <summary>
/// HTTP-like result codes: 2xx values are kept as they are, while errors are the HTTP status times
/// ten plus a detail digit, e.g. NotFindPage 4043 is 404 with detail 3.
/// </summary>
public enum ResultType
{
    None = 0,
    Success = 200,
    Created = 201,
    Accepted = 202,
    EmptyData = 204,
    BadRequest = 4000,
    NotValid = 4001,
    PaymentRequired = 4020,
    Forbidden = 4030,
    ExistChild = 4031,
    Exist = 4032,
    NotAccess = 4033,
    NotFindAccess = 4034,
    NotAuthority = 4035,
    NotSecure = 4036,
    NotLogin = 4037,
    NotExist = 4041,
    NotFindAction = 4042,
    NotFindPage = 4043,
    NotFindField = 4044,
    NotFindFile = 4045,
    MethodNotAllowed = 4051,
    NotProgramMatch = 4052,
    NotAcceptable = 4061,
    ProxyAuthentication = 4070,
    RequestTimeout = 4080,
    UnsupportedMediaType = 4150,
    PageExpired = 4190,
    Internal_Server_Error = 5000,
    Error = 5001,
    UnKnown = 5010,
    Service_Unavailable = 5030,
    Loop_Detected = 5080
}
