
/// <summary>
/// Holds a user's security code, a JSON property object created on the first AddProperty, and
/// business and program strings that default to empty.
/// </summary>
public class UserToken
{
    public string SecurityCode {get;set;}
    public JsonList UserProperty { get; set; }

    internal void AddProperty(string Name, string value) {
        if (UserProperty == null) { UserProperty = new JsonObject(); }
        UserProperty.Add(Name, value);
    }
    public string Businesses = "";
    public string Programs = "";
}
