/// <summary>
/// Base for the design classes, each of which registers its type with DesignObjects and implements
/// Draw to render an object of that type.
/// </summary>
internal abstract class DesignObject : Disposable
{
    protected ObjectAttribute[] _Attributes { get; set; } = [];
    protected ObjectEvent[] _Events { get; set; } = [];
    public UltraObjectActions BaseActions = new UltraObjectActions();

    public DesignObject() { }

    public abstract ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail);
}
