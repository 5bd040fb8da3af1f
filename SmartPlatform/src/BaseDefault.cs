
/// <summary>
/// Site defaults compared field by field on every Equal member.
/// </summary>
public abstract class BaseDefault : Disposable, ICompare<BaseDefault>
{
    /// <summary>
    /// DefaultCode has no initializer, so a new instance starts with a null code, unlike the
    /// empty-string fields below.
    /// </summary>
    [Equal]
    public string DefaultCode { get; set; }
    /// <summary>
    /// Most text fields start empty, but DefaultDirectory and DefaultComplete start null.
    /// </summary>
    [Equal]
    public string DefaultThemes { get; set; } = "";
    [Equal]
    public string DefaultAppThemes { get; set; } = "";
    [Equal]
    public string DefaultDirectory { get; set; }
    [Equal]
    public string DefaultPage { get; set; } = "";
    [Equal]
    public string DefaultObject { get; set; } = "";
    [Equal]
    public string DefaultBrowse { get; set; } = "";
    [Equal]
    public string DefaultAlert { get; set; } = "";
    [Equal]
    public string DefaultService { get; set; } = "";
    [Equal]
    public string DefaultWebApp { get; set; } = "";
    [Equal]
    public string DefaultLogin { get; set; } = "";
    [Equal]
    public string DefaultBegin { get; set; } = "";
    [Equal]
    public string DefaultNotification { get; set; } = "";
    [Equal]
    public string DefaultQuickMenu { get; set; } = "";
    [Equal]
    public string DefaultMainMenu { get; set; } = "";
    [Equal]
    public string DefaultProfileMenu { get; set; } = "";
    [Equal]
    public string DefaultApplicationMenu { get; set; } = "";
    /// <summary>
    /// This setting and DefaultSecurity below have no initializer, so each starts at its enum's
    /// zero value.
    /// </summary>
    [Equal]
    public SecurityThirdPartyType DefaultSecurityThirdParty { get; set; }
    [Equal]
    public UserSecurity DefaultSecurity { get; set; }
    [Equal]
    public string DefaultComplete { get; set; }
    [Equal]
    public string DefaultKeyActive { get; set; } = "";
    [Equal]
    public string DefaultKeyTime { get; set; } = "";
    [Equal]
    public string DefaultSelectProgram { get; set; } = "";
    [Equal]
    public string DefaultSelectBusiness { get; set; } = "";

    /// <summary>
    /// This returns an AdvCompare rather than a bool, so it is the ICompare&lt;BaseDefault&gt;
    /// member and an overload that leaves object.Equals(object) unchanged. Callers must read the
    /// AdvCompare to learn how the two sets differ.
    /// </summary>
    public AdvCompare Equals(BaseDefault other)
    {
        return new AdvCompare(this, other);
    }
}
