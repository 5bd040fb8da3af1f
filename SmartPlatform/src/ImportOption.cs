/// <summary>
/// Holds import settings: replace mode, preview and history flags, and target program.
/// </summary>
public class ImportOption : Disposable
{
    public ReplaceType Replace { get; set; }
    public bool Preview { get; set; }
    public bool History { get; set; }
    public ProgramInfo SelectProgram;
}
