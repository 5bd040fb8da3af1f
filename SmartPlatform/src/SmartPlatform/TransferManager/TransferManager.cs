
/*
 * Keeps a registry of named transfers. Each Transfer pairs a name and a type string with a
 * BaseOnTransfer action. Transfers stores them by name, ignoring letter case, and lets callers
 * add, look up and test for them.
 */
namespace SmartPlatform.TransferManager;

public class Transfer : Disposable
{
    public string TransferName { get; set; }
    public string TransferType { get; set; } = string.Empty;

    public BaseOnTransfer TransferAction { get; set; }

    public Transfer(string Name, BaseOnTransfer Action)
    {
        TransferName   = Name;
        TransferAction = Action;
    }
}

public class Transfers : Disposable
{
    /// <summary>
    /// The dictionary uses OrdinalIgnoreCase, so "Object" and "OBJECT" are the same key.
    /// </summary>
    DisposableDictionary<string, Transfer> Items = new(StringComparer.OrdinalIgnoreCase);

    public int Count { get { return Items.Count; } }

    /// <summary>
    /// Add Transfer
    /// </summary>
    public void Add(Transfer Base)
    {
        // Only the first transfer under a name is kept. Adding "Icon" and then "ICON" leaves the
        // first entry, and the second is dropped without an error.
        if (!Items.ContainsKey(Base.TransferName))
        {
            Items.Add(Base.TransferName, Base);
        }
    }

    public Transfer this[string Name]
    {
        get
        {
            if (Items.ContainsKey(Name))
            {
                return Items[Name];
            }

            // A missing name returns null instead of throwing, so callers must check the result.
            return null;
        }
    }

    /// <summary>
    /// Checks whether a transfer with the given name exists
    /// </summary>
    /// <param name="Name">Transfer name</param>
    public bool ContainsKey(string Name)
    {
        return Items.ContainsKey(Name);
    }
}
