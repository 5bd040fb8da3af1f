/*
 * Keeps at most one manifest per DeviceMode. Add stores a manifest under its ManifestDevice and
 * replaces any earlier one for that device, and the indexer returns null for a device that has
 * none. Enumeration walks the dictionary values as BaseManifest, and Count reports zero when the
 * dictionary is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;

public class BusinessManifests : BaseManifests
{
    #region Span Attribute"

    Dictionary<DeviceMode, BusinessManifest> Items = new Dictionary<DeviceMode, BusinessManifest>();

    #endregion Span Attribute"

    #region Span Constructor"

    public BusinessManifests() { }

    #endregion

    #region Span Property"

    public override int Count
    {
        get
        {
            if (Items != null)
            { 
                return Items.Count;
            }
            else
            {
                return 0;
            }

        }
    }

    #endregion
    #region Span Function"


	public BusinessManifest this[DeviceMode Device]
	{
		get
		{
			if (Items.ContainsKey(Device) == true)
			{
				return Items[Device];
			}
			else
			{
				return null;
			}
		}
	}

    /// <summary>
    /// Manifest must not be null, because its ManifestDevice is read first. The stored manifest is
    /// returned.
    /// </summary>
    public BusinessManifest Add(BusinessManifest Manifest)
    {
        if (Items.ContainsKey(Manifest.ManifestDevice) == false)
        {
            Items.Add(Manifest.ManifestDevice, Manifest);
        }
        else
        {
            Items[Manifest.ManifestDevice] = Manifest;
        }
        return Manifest;
    }

    public override IEnumerator<BaseManifest> GetEnumerator()
    {
        if (Items != null)
        {
            // The cast succeeds because BusinessManifest derives from BaseManifest and
            // IEnumerator<T> is covariant, so the boxed value enumerator converts to
            // IEnumerator<BaseManifest>.
            return (IEnumerator<BaseManifest>)Items.Values.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<BaseManifest>().GetEnumerator();
        }
    }

    internal void Clear()
    {
        Items.Clear();
    }

    #endregion Span Function"
}
