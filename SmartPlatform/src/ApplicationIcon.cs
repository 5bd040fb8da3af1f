using System;

#pragma warning disable IDE0079
#pragma warning disable CA1816
#pragma warning disable CS8765
#pragma warning disable CS8767
#pragma warning disable IDE0090

/// <summary>
/// Defines the <see cref="ApplicationIcon" />
/// </summary>
public class ApplicationIcon :  BaseIcon
{
    /// <summary>
    /// Gets or sets the ApplicationIconId
    /// </summary>
    [Equal]
    public int ApplicationIconId
    {
        get;
        set;
    }

    #region Inizializzazione

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationIcon"/> class.
    /// </summary>
    public ApplicationIcon() : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationIcon"/> class.
    /// </summary>
    /// <param name="Source">The Source<see cref="string"/></param>
    /// <param name="Sizes">The Sizes<see cref="string"/></param>
    /// <param name="Type">The Type<see cref="string"/></param>
    public ApplicationIcon(string Source, string Sizes, string Type) : base()
    {
        // Values are stored as given; no check is made on empty or null strings.
        IconSource = Source;
        IconSize = Sizes;
        IconType = Type;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationIcon"/> class.
    /// </summary>
    /// <param name="Base">The Base<see cref="JsonList"/></param>
    public ApplicationIcon(JsonList Base) : base()
    {
        // A null list leaves the icon with the values set by the base constructor instead of
        // failing in Load.
        if(Base != null)
        {
            Load(Base);
        }
    }


    #endregion

    #region Dispose e Release

    /// <summary>
    /// Defines the release the managed and unmanaged objects
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // The flag is set once so repeated calls skip the local step, but the base release still
        // runs on every call.
        if (!disposed)
        {
            disposed = true;
        }
        // Passes true regardless of the argument, so the base always takes the managed path.
        base.Dispose(true);
    }


    #endregion


}
