/// <summary>
/// Base of the screens that plugins build as objects (Print's PrintImage and PrintUrl register their
/// pages in their constructors); they call nothing of the base.
/// </summary>
public class AdvForm
{
}
