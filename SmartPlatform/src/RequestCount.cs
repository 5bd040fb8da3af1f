/// <summary>
/// Groups integer counters for request and load categories. Each starts at zero, and this class
/// neither increments, sums nor resets them, so callers read and update the properties directly.
/// </summary>
public class RequestCount
{
    public int DefaultCount { get; set; }
    public int ImageRequest { get; set; }
    public int SpecialImageRequest { get; set; }
    public int PageRequest { get; set; }
    public int BaseFileRequest { get; set; }
    public int SpecialFileRequest { get; set; }
    public int ErrorRequest { get; set; }
    public int MediaRequest { get; set; }
    public int DocumentRequest { get; set; }
    public int ZipRequest { get; set; }
    public int HtmlRequest { get; set; }
    public int ServiceRequest { get; set; }
    public int WebAppRequest { get; set; }
    public int ThemesRequest { get; set; }
    public int RewriteRequest { get; set; }
    public int LoadObject { get; set; }
    public int FetchObject { get; set; }
    public int LoadFile { get; set; }
    public int FetchFile { get; set; }
}
