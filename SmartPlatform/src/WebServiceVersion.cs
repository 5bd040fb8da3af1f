/// <summary>
/// Version of a web service call; V1 is 0.
/// </summary>
public enum WebServiceVersion
{
    V1,
    Version2,
    v1
}
