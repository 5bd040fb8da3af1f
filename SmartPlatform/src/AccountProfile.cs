//==============================================================
//==============================================================
internal static class AccountProfile {

    /// <summary>
    /// Draws the profile page by handing all arguments unchanged to the shared template, with no
    /// sign-in check here.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        return PlatformTemplate.Draw(User, RunOption, PageName.Profile, BaseDetail);
    }
}
