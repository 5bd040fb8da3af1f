/// <summary>
/// Groups console entries per user id. Add lazily creates the dictionary and the user's AdvConsole,
/// then hands the entry on. An entry whose ConsoleIndex is 0 first gets the console's current
/// count, so three stored entries yield index 3. Before any Add, Count is 0 and the indexer returns
/// null.
/// </summary>
public class AdvConsoles : Disposable {
    private DisposableDictionary<long, AdvConsole> Items;
    public int Count {
        get {
            if (this.Items == null) {
                return 0;
            }
            return this.Items.Count;
        }
    }
    public AdvConsole this[long UserId] {
        get {
            if (this.Items != null && this.Items.ContainsKey(UserId)) {
                return this.Items[UserId];
            }
            return null;
        }
    }
    public void Add(AdvUser User, AdvConsoleItem ConsoleItem) {
        if (Items == null) {
            Items = new DisposableDictionary<long, AdvConsole>();
        }
        if (!Items.ContainsKey(User.UserId)) {
            Items.Add(User.UserId, new AdvConsole());
        }
        var Console = Items[User.UserId];
        if (ConsoleItem.ConsoleIndex == 0) {
            ConsoleItem.ConsoleIndex = Console.Count;
        }
        Console.Add(User, ConsoleItem);
    }
}
