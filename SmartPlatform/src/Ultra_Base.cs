/// <summary>
/// None is 0: the behaviour is written as one ultra script. Any other base writes the action
/// and type as separate attributes.
/// </summary>
public enum Ultra_Base
{
    None,
    Role
}
