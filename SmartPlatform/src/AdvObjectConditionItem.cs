/*
 * Holds one condition of an advanced object: a base item, a query, a URL, a title and the
 * operation that joins it to other conditions, which defaults to "and". Disposing the condition
 * also disposes the base item it holds.
 */
using System.Xml.Serialization;
using System.Text.Json.Serialization;

public class AdvObjectConditionItem : Disposable
{
    public AdvObjectItem BaseItem;
    public string Query = "";
    public string Url = "";
    public string Title = "";
    public string Operation = "and";

    public AdvObjectConditionItem(AdvObjectItem BaseItem, string Query, string Url, string Title, string Operation = "and")
    {
        this.BaseItem = BaseItem;
        this.Query = Query;
        this.Url = Url;
        this.Title = Title;
        this.Operation = Operation;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // BaseItem is disposed only on the managed path, and the reference is cleared
                // afterwards so the item is no longer held.
                if (BaseItem != null) { BaseItem.Dispose(); }
                BaseItem = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }

}
