/// <summary>
/// Internal form type derived from AdvForm that adds no fields or methods.
/// </summary>
internal class ObjectInitial : AdvForm
{
}
