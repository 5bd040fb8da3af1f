
/// <summary>
/// Holds a client id, secret and redirect URL; outside this assembly only the client id can be set.
/// </summary>
public abstract class BaseAuthorization : Disposable
{
    public string ClientId { get; set; }
    public string ClientSecret { get; internal set; }    
    public string RedirectURL { get; internal set; }
}
public abstract class BaseStatus
{
    public BaseStatus()
    {
    }
}
