/*
 * Holds one item placed on a business object: ids, code, name, value, activity text, position and
 * size as floats, timestamps, and style and font results whose setters are internal. The JsonList
 * constructor loads it only when a list is given.
 */
using System;
using System.Web;
using System.Xml.Serialization;

public class BusinessObjectItem : Disposable
{
    #region Span Properties"

    public int BusinessObjectItemId { get; set; }

    public int BusinessObjectId { get; set; }

    public string ItemCode { get; set; }

    public string ItemName { get; set; }

    public string ItemValue { get; set; }

    public string ItemActive { get; set; }

    public float ItemLeft { get; set; }

    public float ItemTop { get; set; }

    public float ItemWidth { get; set; }

    public float ItemHeight { get; set; }

    public DateTime ItemCreated { get; set; }

    public DateTime ItemModified { get; set; }
    #endregion
    #region Span Load"

    public ResultType ItemStyle { get; internal set; }
    public ResultType ItemFont { get; internal set; }

    #endregion
    #region Span Constructor"

    public BusinessObjectItem(JsonList Base)
	{
		if( Base != null )
		{
			Load(Base);
		}
	}


    #endregion
}
