/// <summary>
/// Draw does no work and always returns a Successful result.
/// </summary>
public static class InitialSoftwareSecure
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Successful);
    }

}
