/// <summary>
/// 應用程式浮水印
/// </summary>
public class ApplicationWaterMark : BaseWaterMark
{
    /// <summary>
    /// Sets only the inherited Name; other watermark fields keep their defaults.
    /// </summary>
    public ApplicationWaterMark(string Name)
    {
        this.Name = Name;
    }
}
