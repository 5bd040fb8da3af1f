#region Reference
using System;
#endregion

#pragma warning disable CS1591, CS1573, CS8603

/// <summary>
/// Represents settings for a database.
/// </summary>
[Serializable]
public class DatabaseSetting : Disposable {
    /// <summary>
    /// Represents the version of the database.
    /// </summary>
    public string DataBaseVersion = "";

    /// <summary>
    /// Represents the default schema for the database.
    /// </summary>
    public string DefaultSchema = "dbo";

    /// <summary>
    /// Represents a string prefix for a table name before a naming rule is applied.
    /// </summary>
    public string BeforeTableName = "FG_";

    /// <summary>
    /// Represents the prefix used before a view name in the database.
    /// </summary>
    public string BeforeViewName = "FG_";

    /// <summary>
    /// Represents a prefix for a store name.
    /// </summary>
    public string BeforeStoreName = "Sp_";

    /// <summary>
    /// Represents the string before the function name in a database.
    /// </summary>
    public string BeforeFunctionName = "Fn_";

    /// <summary>
    /// Initializes a new instance of the DatabaseSetting class.
    /// </summary>
    public DatabaseSetting() {
    }

    /// <summary>
    /// Initializes a new instance of the DatabaseSetting class with specified parameters.
    /// </summary>
    /// <param name="DataBaseVersion">The version of the database.</param>
    /// <param name="DefaultSchema">The default schema for the database.</param>
    /// <param name="BeforeTableName">The name of the table before the specified table.</param>
    /// <param name="BeforeViewName">The name of the view before the current view.</param>
    /// <param name="BeforeStoreName">The store name before the current operation.</param>
    /// <param name="BeforeFunctionName">The name of the function that is executed before the current function.</param>
    public DatabaseSetting(string DataBaseVersion, string DefaultSchema, string BeforeTableName, string BeforeViewName, string BeforeStoreName, string BeforeFunctionName) {
        // Values are stored as given, with no null checks. A null prefix here replaces the
        // defaults set by the field initializers.
        this.DataBaseVersion = DataBaseVersion;
        this.DefaultSchema = DefaultSchema;
        this.BeforeTableName = BeforeTableName;
        this.BeforeViewName = BeforeViewName;
        this.BeforeStoreName = BeforeStoreName;
        this.BeforeFunctionName = BeforeFunctionName;
    }

    /// <summary>
    /// Initializes the database settings based on the provided ProgramBase object.
    /// </summary>
    /// <param name="Parent">The ProgramBase object containing the database settings.</param>
    public DatabaseSetting(ProgramBase Parent) {
        // A null Parent keeps every field initializer: schema "dbo", table and view prefix "FG_",
        // procedure prefix "Sp_", function prefix "Fn_".
        if (Parent != null) {
            // Each setting overrides its default only when present and not null, so a partially
            // configured program keeps the defaults for the rest.
            if (!Parent.Settings.IsNull(SettingBase.AppDefaultSchema)) {
                // DataBaseVersion is never read from the program settings and stays empty in this
                // constructor.
                DefaultSchema = Parent.Settings.Get(SettingBase.AppDefaultSchema).ToString();
            }
            if (!Parent.Settings.IsNull(SettingBase.AppBeforeTableName)) {
                BeforeTableName = Parent.Settings.Get(SettingBase.AppBeforeTableName).ToString();
            }
            if (!Parent.Settings.IsNull(SettingBase.AppBeforeViewName)) {
                BeforeViewName = Parent.Settings.Get(SettingBase.AppBeforeViewName).ToString();
            }
            if (!Parent.Settings.IsNull(SettingBase.AppBeforeStoreName)) {
                BeforeStoreName = Parent.Settings.Get(SettingBase.AppBeforeStoreName).ToString();
            }
            if (!Parent.Settings.IsNull(SettingBase.AppBeforeFunctionName)) {
                BeforeFunctionName = Parent.Settings.Get(SettingBase.AppBeforeFunctionName).ToString();
            }
        }
    }

    /// <summary>
    /// Releases the unmanaged resources used by the DatabaseSetting class.
    /// </summary>
    /// <param name="disposing">A boolean value indicating whether the method has been called directly or indirectly by a user's code.</param>
    protected override void Dispose(bool disposing) {
        if (!disposed) {
            disposed = true;
        }
        // There is nothing to release beyond marking this object disposed.
        base.Dispose(true);
    }
}
