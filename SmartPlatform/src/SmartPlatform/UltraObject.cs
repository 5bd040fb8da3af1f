
/*
 * Defines the base for renderable objects: each subclass implements Draw and may replace Setting,
 * which by default answers with the error title. The base also carries behaviour flags, protected
 * attribute and event arrays, and a BaseActions registry that subclasses fill with the action
 * names they accept. All flags except IsUpdateVariable start true.
 */
namespace SmartPlatform;

public abstract class UltraObject : Disposable
{
    public abstract ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail);

    /// <summary>
    /// An object without a settings page answers with the error title, as the objects that
    /// override this without settings do.
    /// </summary>
    public virtual ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(User.Title(Titles.Error));
    }

    /// <summary>
    /// Starts false, unlike the other flags here.
    /// </summary>
    public bool IsUpdateVariable
    {
        get;
        set;
    }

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

    /// <summary>
    /// Starts as an empty array, so readers get a zero-length array rather than null until a
    /// subclass assigns one.
    /// </summary>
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
    /// Subclass constructors fill this, as UltraObjectDesign does with its action names.
    /// </summary>
    public UltraObjectActions BaseActions = new UltraObjectActions();
}
