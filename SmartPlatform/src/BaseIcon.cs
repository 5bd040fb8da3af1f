/*
 * Describes an icon by its source, size and type, and an abstract collection of icons that
 * BaseManifest.Create writes into the icons array. Comparing two icons is handed to AdvCompare.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

public abstract class BaseIcon : Disposable, ICompare<BaseIcon>
{
    [Equal]
    public string IconCode { get; set; }
    [Equal]
    public string IconSource { get; set; }
    [Equal]
    public string IconSize { get; set; }
    [Equal]
    public string IconType { get; set; }

    public BaseIcon()
    {
    }

    /// <summary>
    /// The size string is what identifies an icon in text output.
    /// </summary>
    public override string ToString()
    {
        return IconSize;
    }

    /// <summary>
    /// The comparison runs over the whole of both objects; a null Other is passed through as it is.
    /// </summary>
    public AdvCompare Equals(BaseIcon Other)
    {
        return new AdvCompare(this, Other);
    }
}

public abstract class BaseIcons : Disposable
{
    [JsonIgnore, LoadIgnore]
    public abstract int Count { get; }
    public abstract IEnumerator<BaseIcon> GetEnumerator();
    public abstract void Clear();
}
