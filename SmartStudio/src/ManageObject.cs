/// <summary>
/// Public form type derived from AdvForm with an empty body and no overrides.
/// </summary>
public class ManageObject : AdvForm
{
}
