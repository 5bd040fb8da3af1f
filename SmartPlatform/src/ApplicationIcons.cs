/*
 * Holds an ordered list of application icons and compares two such collections by icon size. Icons
 * enter through Add, are looked up by size through the indexer, and are enumerated as BaseIcon.
 * Equals uses that same indexer on both collections to pair icons of equal size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

#pragma warning disable IDE0079
#pragma warning disable CA1816
#pragma warning disable CS8765
#pragma warning disable CS8767
#pragma warning disable IDE0090

/// <summary>
/// Defines the <see cref="ApplicationIcons" />
/// </summary>
public class ApplicationIcons : BaseIcons, ICompare<ApplicationIcons>
{

    #region Proprietà

    protected DisposableList<ApplicationIcon> Items = new();

    public override int Count
    {
        get
        {
            return Items.Count;
        }
    }

    /// <summary>
    /// Returns the first icon whose IconSize matches ignoring case, so "32X32" finds "32x32"; null
    /// entries are skipped and null is returned when nothing matches.
    /// </summary>
    public ApplicationIcon? this[string IconSize]
    {
        get
        {
            return Items.Find(x =>
            {
                if (x != null)
                    return string.Equals(x.IconSize, IconSize, StringComparison.OrdinalIgnoreCase);
                return false;
            });
        }
    }


    #endregion

    #region Inizializzazione

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationIcons"/> class.
    /// </summary>
    public ApplicationIcons()
    {
    }
    #endregion

    #region Gestione proprietà e metodi accessorii

    /// <summary>
    /// The Add
    /// </summary>
    /// <param name="Base">The Base<see cref="ApplicationIcon"/></param>
    /// <returns>The <see cref="ApplicationIcon"/></returns>
    public ApplicationIcon Add(ApplicationIcon Base)
    {
        // There is no duplicate check: a second icon of the same size is stored, but the indexer
        // keeps returning the earlier one.
        this.Items.Add(Base);
        return Base;
    }

    public override void Clear()
    {
        this.Items.Clear();
    }

    /// <summary>
    /// Gets the enumerator for all items in <see cref="ApplicationIcons"/>
    /// </summary>
    /// <returns>The <see cref="IEnumerator{BaseIcon}"/></returns>
    public override IEnumerator<BaseIcon> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }

        // Reached only after Dispose has set Items to null, so enumeration then yields nothing.
        return Enumerable.Empty<ApplicationIcon>().GetEnumerator();
    }

    /// <summary>
    /// The ToString
    /// </summary>
    /// <returns>The <see cref="string"/></returns>
    public override string ToString()
    {
        StringBuilder Ret = new();

        if ((Items != null) && (Items.Count > 0))
        {
            foreach (ApplicationIcon item in Items)
            {
                // Every item, the last one included, is followed by " | "; an empty collection
                // gives an empty string.
                Ret.Append(item.ToString() + " | ");
            }
        }

        return Ret.ToString();
    }

    #endregion


    #region Dispose e Release

    /// <summary>
    /// Defines the release the managed and unmanaged objects
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing && Items != null)
            {
                Items.Dispose();
                // Clearing the reference after disposing the list, together with the disposed
                // flag, keeps a repeated Dispose from disposing it twice.
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }


    #endregion

    #region Gestione HashCode/Equals

    public AdvCompare Equals(ApplicationIcons Other)
    {

        AdvCompare ret = new();

        // Icons here that have a same-size icon in Other are compared as a pair; those without one
        // are recorded as Extra. For sizes {16x16, 32x32} here and {32x32, 48x48} in Other, 32x32
        // is compared and 16x16 is extra.
        foreach (var leaf in this.Items!)
        {
            ApplicationIcon? App = Other[leaf.IconSize];
            if (App != null)
            {
                ret.Append(new AdvCompare(leaf, App));
            }
            else
            {
                ret.Extra(new AdvCompareItem(leaf.IconSize, leaf, null));
            }
        }

        // This second pass records sizes that only Other has as Deficit, which is 48x48 in the
        // example above; sizes present in both collections are not counted again.
        foreach (var leaf in Other.Items)
        {
            if (this[leaf.IconSize] == null)
            {
                ret.Deficit(new AdvCompareItem(leaf.IconSize, leaf, null));
            }
        }
        return ret;
    }

    #endregion


}
