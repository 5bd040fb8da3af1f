/*
 * Builds URLs with query strings and keeps keyed query parameters. HttpUrl holds a base URL and a
 * JsonObject of query items that is created on first use and that ToString appends. QueryParams
 * keeps one QueryParam per key and overwrites the value when a key repeats.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;

public class HttpUrl
{
    public string Url { get; set; }
    public string Method { get; set; }
    public JsonObject Queries { get; set; }
    public HttpUrl(string url)
    {
        Url = url;
    }
    /// <summary>
    /// Add and AddReplace create Queries on first use, so until one of them is called ToString
    /// returns just Url.
    /// </summary>
    public void AddReplace(string Name, string Value)
    {
        if (Queries == null)
        {
            Queries = new JsonObject();
        }
        Queries.AddReplace(Name, Value);
    }
    public void Add(JsonItem Item)
    {
        if (Queries == null)
        {
            Queries = new JsonObject();
        }
        Queries.Add(Item);
    }
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        if (Queries != null)
        {
            if (Queries.Count > 0)
            {
                foreach (JsonItem Item in Queries)
                {
                    if (builder.Length == 0)
                    {
                        builder.Append("?");
                    }
                    else
                    {
                        builder.Append("&");
                    }
                    // Names and values are appended as given, with no URL encoding, so Url "/p"
                    // with a=1 and b=2 gives "/p?a=1&b=2".
                    builder.Append(Item.Name + "=" + Item.Value.ToString());
                }
            }
        }
        return Url + builder.ToString();
    }
}
public class QueryParam : Disposable
{
    public string Key { get; set; }
    public object Value { get; set; }
    public QueryParam(string Key, object Value)
    {
        this.Key = Key;
        this.Value = Value;
    }
}
public class QueryParams
{
    private DisposableDictionary<string, QueryParam> Items = new DisposableDictionary<string, QueryParam>();
    public void Add(string Key, object Value)
    {
        // A repeated key updates the existing entry's value instead of adding a second entry.
        if (Items.ContainsKey(Key))
        {
            Items[Key].Value = Value;
        }
        else
        {
            Items.Add(Key, new QueryParam(Key, Value));
        }
    }
    public IEnumerator<QueryParam> GetEnumerator()
    {
        if (Items != null)
        {
            if (Items != null)
                return Items.GetEnumerator();
        }
        return Enumerable.Empty<QueryParam>().GetEnumerator();
    }
}
