
namespace SmartPlatform;

public abstract class UltraObject : Disposable
{
    public abstract ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail);

    public abstract ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail);

    public bool IsUpdateVariable
    {
        get;
        set;
    }

    /// <summary>
    /// These switches default to on; IsUpdateVariable alone starts off.
    /// </summary>
    public bool IsUserSetting
    {
        get;
        set;
    } = true;

    public bool IsFilter
    {
        get;
        set;
    } = true;

    public bool IsOnLoad
    {
        get;
        set;
    } = true;

    public bool IsOnEnter
    {
        get;
        set;
    } = true;

    public bool IsOnTitle
    {
        get;
        set;
    } = true;

    public bool IsOnExit
    {
        get;
        set;
    } = true;

    protected ObjectAttribute[] _Attributes
    {
        get;
        set;
    } = new ObjectAttribute[0];

    protected ObjectEvent[] _Events
    {
        get;
        set;
    } = new ObjectEvent[0];


    /// <summary>
    /// Filled by subclass constructors; each instance starts with its own empty set.
    /// </summary>
    public UltraObjectActions BaseActions = new UltraObjectActions();
}
