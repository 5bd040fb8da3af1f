/*
 * Holds one parsed ultra entry: its code text, its type and its position, plus an optional
 * Section, child items and condition. ToString yields the code, and disposal disposes the Section
 * it holds and clears the reference.
 */
using System;

public class UltraItem : Disposable
{
    #region CONST

    /// <summary>
    /// Set only at construction; the one-argument constructor leaves the type at SECTION and Index
    /// at 0.
    /// </summary>
    public readonly UltraType UltraType = global::UltraType.SECTION;
    public readonly int Index;

    #endregion

    #region PROPERTY

    public string UltraCode;
    public Ultra Section { get; set; }
    public UltraItems UltraItems { get; set; }
    public AdvCondition Condition { get; set; }
    #endregion

    #region CONSTRUCTOR

    public UltraItem(string UltraCode)
    {
        this.UltraCode = UltraCode;
    }

    public UltraItem(int Index, UltraType UltraType, string UltraCode)
    {
        this.Index = Index;
        this.UltraType = UltraType;
        this.UltraCode = UltraCode;
    }

    #endregion

    public override string ToString()
    {
        return this.UltraCode;
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // DISPOSE MANAGE CODE
                if (this.Section != null)
                {
                    this.Section.Dispose();
                }
                this.Section = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }


}
