/// <summary>
/// Public form type that inherits everything from AdvForm and adds no members.
/// </summary>
public class Document : AdvForm
{
}
