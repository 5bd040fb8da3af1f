#region Reference
using System;
#endregion

#pragma warning disable CS1591, CS1573, CS8603

/// <summary>
/// Provides a container for data connection string configuration, used for constructing and managing connections to a database.
/// </summary>
/// <remarks>
/// This class extracts and validates the database connection parameters from a raw connection string,
/// and implements IDisposable for proper resource cleanup after usage.
/// </remarks>
public class DatabaseConnection : Disposable {
    /// <summary>
    /// Gets or sets the database server's network name or IP address for the connection configuration.
    /// </summary>
    public string Server { get; set; }

    /// <summary>
    /// Gets or sets the name of the database that the application will use for its data storage and retrieval operations.
    /// </summary>
    public string Database { get; set; }

    /// <summary>
    /// Gets or sets the User Id to use when connecting to a data source in the ASPX Smart Framework application.
    /// </summary>
    public string User_Id { get; set; }

    /// <summary>
    /// Gets or sets the password used to authenticate with the database server.
    /// </summary>
    public string Password { get; set; }

    /// <summary>
    /// Gets or sets the network library used for the database connection. This value typically specifies the network protocol to be used, such as TCP/IP, Named Pipes, or SPX/IPX.
    /// </summary>
    public string Network_Library { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the connection to the database should use Windows Authentication.
    /// </summary>
    public bool Trusted_Connection { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the database connection should support multiple active result sets.
    /// </summary>
    public bool MultipleActiveResultSets { get; set; }

    /// <summary>
    /// Gets or sets the filename of the database file that should be attached for use with the connection. 
    /// This property is typically used in scenarios where the database connection string needs to specify a file-based database, such as a Microsoft SQL Server 2005 Express Edition mdf file.
    /// </summary>
    public string AttachDbFilename { get; set; }

    /// <summary>
    /// Gets or sets the name of the failover partner to connect to in the event of a primary server failure.
    /// </summary>
    public string Failover_Partner { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the database connection should use asynchronous processing.
    /// </summary>
    public bool Asynchronous_Processing { get; set; }

    /// <summary>
    /// Gets or sets the source of the data for the database connection.
    /// </summary>
    public string Data_Source { get; set; }

    /// <summary>
    /// Gets or sets the integrated security setting for database connection, determining whether to use Windows Authentication or a username and password combination.
    /// </summary>
    public string Integrated_Security { get; set; }

    /// <summary>
    /// Gets or sets the initial database catalog that the connection should open upon first connection.
    /// </summary>
    public string Initial_Catalog { get; set; }

    /// <summary>
    /// Initializes a new instance of the DatabaseConnection class using the specified connection string.
    /// </summary>
    /// <param name="ConnectionString">The connection string containing database connection parameters separated by semicolons.</param>
    public DatabaseConnection(string ConnectionString) {
        // A null or empty string leaves every property at its default, and decryption is skipped.
        if (!string.IsNullOrEmpty(ConnectionString)) {
            // Decryption runs before splitting, so the stored value may be encrypted and only the
            // decrypted text is parsed into key=value pairs.
            ConnectionString = Application.GetDecryptConnection(ConnectionString);
            // Pairs are separated by ';'. Empty segments, such as one after a trailing semicolon,
            // are skipped.
            foreach (string s in ConnectionString.Split(';')) {
                if (!string.IsNullOrEmpty(s)) {
                    // A segment is split at its first '=' only, so a value may itself contain '='.
                    // A segment with no '=' gives a length other than 2, so it is ignored entirely.
                    string[] s1 = s.Split(new char[] { '=' }, 2);
                    if (s1.Length == 2) {
                        // Keys are matched case-insensitively but exactly, so spaces around the
                        // key or around '=' prevent a match. Values are kept as written, including
                        // any surrounding spaces.
                        if (string.Equals(s1[0], "Server", StringComparison.OrdinalIgnoreCase)) {
                            Server = s1[1];
                        }
                        // These checks are independent ifs. When a key appears twice, the later
                        // occurrence overwrites the earlier one.
                        if (string.Equals(s1[0], "Database", StringComparison.OrdinalIgnoreCase)) {
                            Database = s1[1];
                        }
                        if (string.Equals(s1[0], "User Id", StringComparison.OrdinalIgnoreCase)) {
                            User_Id = s1[1];
                        }
                        if (string.Equals(s1[0], "Password", StringComparison.OrdinalIgnoreCase)) {
                            Password = s1[1];
                        }
                        // Only Data Source, Initial Catalog and Integrated Security are parsed
                        // here. The other properties, such as Trusted_Connection and
                        // Network_Library, are never set by this constructor.
                        if (string.Equals(s1[0], "Data Source", StringComparison.OrdinalIgnoreCase)) {
                            Data_Source = s1[1];
                        } else if (string.Equals(s1[0], "Initial Catalog", StringComparison.OrdinalIgnoreCase)) {
                            Initial_Catalog = s1[1];
                        } else if (string.Equals(s1[0], "Integrated Security", StringComparison.OrdinalIgnoreCase)) {
                            Integrated_Security = s1[1];
                        }
                    }
                }
            }
        }
    }
}
