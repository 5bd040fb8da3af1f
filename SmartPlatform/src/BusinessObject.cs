/*
 * Describes one designed business object through its code, name, description, background, image,
 * and activity and audit text fields. Its placed items are held in Items. The JsonList constructor
 * fills it through Load only when a list is given.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

public class BusinessObject : Disposable
{
    #region Span Properties"

    public int BusinessObjectId { get; set; }

    public int BusinessId { get; set; }

    public string ObjectCode { get; set; }

    public string ObjectName { get; set; }

    public string ObjectDescription { get; set; }

    public string ObjectBackground { get; set; }

    public bool ObjectHasBackground { get; set; }

    public string ObjectImage { get; set; }

    public string ObjectActive { get; set; }

    public string ObjectCreated { get; set; }

    public string ObjectModified { get; set; }
    #endregion

    #region Span Load"

    /// <summary>
    /// Load and JSON both skip Items, so it has to be filled separately.
    /// BusinessObjectCompiler.Design checks it for null.
    /// </summary>
    [LoadIgnore]
    [JsonIgnore]
    public BusinessObjectItems Items { get; set; }

    #endregion
    #region Span Constructor"

    public BusinessObject(JsonList Base)
	{
		if( Base != null )
		{
			Load(Base);
		}
	}


    #endregion
}
