/// <summary>
/// A three-state value: Depended, False or True, numbered zero to two.
/// </summary>
public enum ChangeType
{
    Depended = 0,
    False = 1,
    True = 2
}
