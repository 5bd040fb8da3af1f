/// <summary>
/// Public AdvForm subclass that declares no fields, methods or overrides of its own.
/// </summary>
public class ManageRepository : AdvForm
{
}
