/// <summary>
/// Internal form type derived from AdvForm; it declares no members of its own.
/// </summary>
internal class DataModel : AdvForm
{
}
