/*
 * Stores business icons in a disposable list and exposes the count, clearing and enumeration as
 * BaseIcon through the BaseIcons overrides. Disposing releases the list and sets it to null, after
 * which enumeration yields an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;

public class BusinessIcons : BaseIcons
{
    #region Span Attribute"

    protected DisposableList<BusinessIcon> Items = new DisposableList<BusinessIcon>();

    #endregion Span Attribute"
    #region Span Constructor"

	public BusinessIcons(){}

	#endregion

	#region Span Property"

	public override int Count
	{
	    get
	    {
	        return Items.Count;
	    }
	}

	#endregion
    #region Span Function"

    /// <summary>
    /// Appends without checking for duplicates, so the same icon can appear twice, and returns the
    /// argument so the caller keeps a reference.
    /// </summary>
    public BusinessIcon Add(BusinessIcon Base)
    {
        Items.Add(Base);
        return Base;
    }

    public override void Clear()
    {
        Items.Clear();
    }

    public override IEnumerator<BaseIcon> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<BaseIcon>().GetEnumerator();
        }
    }

    #endregion Span Function"

    #region Span Dispose"

	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
		    if (disposing)
		    {
		        if (Items != null)
		        {
		            Items.Dispose();
		            Items = null;
		        }
		    }
			disposed = true;
		}

		base.Dispose(true);
	}

	#endregion Span Dispose"
}
