#region Reference
using System;
#endregion

#pragma warning disable CS1591, CS1573, CS8603

/// <summary>
/// Represents an item in a database with a type name and a method to be executed on database creation.
/// </summary>
[Serializable]
public class AdvDatabaseItem : Disposable {
    /// <summary>
    /// Gets or sets the name of the database type.
    /// </summary>
    public string TypeName { get; set; }

    /// <summary>
    /// Gets or sets the event that is triggered when a database is created.
    /// </summary>
    public BaseOnDataBase OnCreate { get; set; }

    /// <summary>
    /// Initializes a new instance of the AdvDatabaseItem class with the specified type name and database creation event handler.
    /// </summary>
    /// <param name="TypeName">The type name of the database.</param>
    /// <param name="OnCreate">The event handler for when the database is created.</param>
    public AdvDatabaseItem(string TypeName, BaseOnDataBase OnCreate) {
        // Neither argument is checked, so TypeName and OnCreate may be null.
        this.TypeName = TypeName;
        this.OnCreate = OnCreate;
    }

    /// <summary>
    /// Returns the type name of the advanced database item as a string.
    /// </summary>
    /// <returns>The type name of the advanced database item.</returns>
    public override string ToString() {
        // Returns TypeName unchanged, which may be null.
        return TypeName;
    }

    /// <summary>
    /// Releases all resources used by the AdvDatabaseItem.
    /// </summary>
    /// <param name="disposing">A boolean value indicating whether the method is being called as a result of Dispose being called.</param>
    protected override void Dispose(bool disposing) {
        if (!disposed) {
            disposed = true;
        }
        // There are no owned resources, so disposal only sets the flag before deferring to the
        // base class.
        base.Dispose(true);
    }
}
