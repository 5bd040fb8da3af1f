/*
 * Declares an empty class that has only a parameterless constructor and no state.
 */
using System;
using System.Web;
using System.Xml.Serialization;

public class BusinessObjects
{
    #region Span Constructor"
	public BusinessObjects(){}

	#endregion
}
