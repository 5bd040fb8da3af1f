
/// <summary>
/// Names a provider and its type, and holds a BaseOnRun action.
/// </summary>
public class BaseProvider : Disposable
{
    public string ProviderName { get; set; }

    public string ProviderType { get; set; }

    public BaseOnRun ProviderAction { get; set; }
}
