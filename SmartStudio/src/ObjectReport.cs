/// <summary>
/// Internal AdvForm subclass whose empty body leaves all behavior to AdvForm.
/// </summary>
internal class ObjectReport : AdvForm
{
}
