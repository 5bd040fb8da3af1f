/// <summary>
/// Holds one static Initial method that takes an AdvUser and a RunOption.
/// </summary>
public static class ManageStart
{
    public static void Initial(AdvUser User, RunOption RunOption)
    {
    }
}
