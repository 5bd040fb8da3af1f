/// <summary>
/// Lists result codes: None as the zero default, two successes, many error kinds.
/// </summary>
internal enum FrameworkMessages
{
    None,
    Success,
    ErrorInCompile,
    ErrorInProcess,
    ErrorInParser,
    ErrorTypeIsNotValid,
    SuccessSave,
    ErrorExist,
    ErrorExistChild,
    ErrorNoValidate,
    ErrorNoExist
 }
