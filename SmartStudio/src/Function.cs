/// <summary>
/// Public AdvForm subclass whose body is empty, so all behavior comes from AdvForm.
/// </summary>
public class Function : AdvForm
{
}
