/*
 * Keeps a business object's items in insertion order in a disposable list. Add appends without a
 * duplicate check and returns its argument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Serialization;

public class BusinessObjectItems : Disposable
{
    #region Span Attribute Database"

    DisposableList<BusinessObjectItem> Items = new DisposableList<BusinessObjectItem>();

    #endregion Span Attribute"
    #region Span Constructor"

	public BusinessObjectItems(){}

	public int Count
	{
	    get
	    {
	        return Items.Count;
	    }
	}

	#endregion
    #region Span Function"

    public BusinessObjectItem Add(BusinessObjectItem Base)
    {
        Items.Add(Base);
        return Base;
    }

    /// <summary>
    /// A public GetEnumerator is enough for foreach, which is how BusinessObjectCompiler.Design
    /// walks SelectObject.Items, even though the class does not implement IEnumerable.
    /// </summary>
    public IEnumerator<BusinessObjectItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<BusinessObjectItem>().GetEnumerator();
        }
    }
    #endregion
}
