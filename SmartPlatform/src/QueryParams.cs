/*
 * Collects named query values, keeping one QueryParam per key. Callers can loop over the values
 * with foreach through the public GetEnumerator.
 */
using System.Collections.Generic;
using System.Linq;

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
    DisposableDictionary<string, QueryParam> Items = new DisposableDictionary<string, QueryParam>();
    public void Add(string Key, object Value)
    {
        // Adding an existing key updates that entry's Value in place instead of adding a second
        // entry.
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
        if (Items != null && Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<QueryParam>().GetEnumerator();
        }
    }
}
