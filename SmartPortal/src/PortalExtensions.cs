/// <summary>
/// Small helpers the admin pages call on plain values: Const turns a fixed text into the
/// ActionResult that item values and actions take; IsNotNull/NotNull and IsNull test an object for null.
/// </summary>
public static class PortalExtensions
{
    public static ActionResult Const(this string Text)
    {
        return new ActionResult(Text);
    }

    public static bool IsNotNull<T>(this T Value) where T : class
    {
        return Value != null;
    }

    public static bool NotNull<T>(this T Value) where T : class
    {
        return Value != null;
    }

    public static bool IsNull<T>(this T Value) where T : class
    {
        return Value == null;
    }
}
