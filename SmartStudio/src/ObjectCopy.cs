/// <summary>
/// Internal AdvForm subclass with an empty body, so it behaves exactly like AdvForm.
/// </summary>
internal class ObjectCopy : AdvForm
{
}
