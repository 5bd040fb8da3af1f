/// <summary>
/// Internal form type inheriting from AdvForm; its body declares no members at all.
/// </summary>
internal class ObjectControl : AdvForm
{
}
