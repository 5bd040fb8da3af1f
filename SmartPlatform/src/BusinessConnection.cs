/*
 * Holds one named connection definition for a business and lazily builds one SQL query object from
 * its connection string and data version. The first GetQuery call creates that object, and every
 * later call returns the same cached instance.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using System.Data.Common;
using System.Text.Json.Serialization;

public class BusinessConnection : Disposable
{
    #region Span Properties

    [JsonIgnore]
    public int BusinessConnectionId { get; set; }

    public int BusinessId { get; set; }

    public string ConnectionCode { get; set; }

    public string ConnectionName { get; set; }

    public BusinessConnectionType ConnectionType { get; set; }

    public string ConnectionString { get; set; }
    
    public string ConnectionDataType { get; set; }
    
    public string ConnectionDataVersion { get; set; }

    /// <summary>
    /// Cache filled by GetQuery; it is marked to stay out of JSON output and to be skipped by Load.
    /// </summary>
    [JsonIgnore]
    [LoadIgnore]
    AdvQueryBase Query { get; set; }
    #endregion

    #region Span Constructor"
    public BusinessConnection() { }

	public BusinessConnection(JsonList Base)
	{
		if( Base != null )
		{
			Load(Base);
		}
	}


    #endregion

    #region Span Fonction"
    /// <summary>
    /// After the first call, the User and RunOption arguments are ignored, and later changes to
    /// ConnectionString or ConnectionDataVersion do not reach the cached query.
    /// </summary>
    public AdvQueryBase GetQuery(AdvUser User, RunOption RunOption)
    {
        if (Query == null)
        {
            Query = new AdvQuerySQL(User, RunOption, ConnectionString, ConnectionDataVersion);
        }
        return Query;
    }
    #endregion
}
