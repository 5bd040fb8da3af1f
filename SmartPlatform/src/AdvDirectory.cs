/// <summary>
/// Holds one directory's name, address and icon, plus an optional nested AdvDirectories collection
/// of subdirectories. A null or empty icon falls back to a default image path, and disposing also
/// disposes the nested collection.
/// </summary>
public class AdvDirectory : Disposable {
    public string Name { get; internal set; }
    public string Address { get; internal set; }
    public string Icon { get; internal set; }
    public AdvDirectories Items { get; internal set; }
    public AdvDirectory(string Name, string Address, string Icon) {
        this.Name = Name;
        this.Address = Address;
        if (string.IsNullOrEmpty(Icon)) this.Icon = "/themes/base/images/Directory.png"; else this.Icon = Icon;
    }

    protected override void Dispose(bool disposing) {
        if (!disposed) {
            if (disposing) {
                if (Items != null) { Items.Dispose(); Items = null; }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
