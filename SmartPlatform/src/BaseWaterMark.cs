
/// <summary>
/// Named watermark whose value is an AdvObjectPart.
/// </summary>
public abstract class BaseWaterMark : Disposable
{
    public string Name { get; set; }

    public AdvObjectPart Value { get; set; }
}
