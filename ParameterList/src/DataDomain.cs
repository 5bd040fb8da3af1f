/// <summary>
/// Four domain values, from Global to Private, numbered zero to three.
/// </summary>
public enum DataDomain
{
    Global = 0,
    Public = 1,
    Protected = 2,
    Private = 3
}
