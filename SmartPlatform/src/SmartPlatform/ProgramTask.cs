/*
 * A scheduled task record filled from a JsonList. Absent keys keep the defaults: an id of -1 and
 * the program Code.UserProgram. Day, time and date fields are kept as strings.
 */
namespace SmartPlatform;

public class ProgramTask : Disposable
{
  public int TaskId { get; set; } = -1;
  public int ProgramId { get; set; } = Code.UserProgram;
  public string TaskName { get; set; }
  public string TaskAction { get; set; }
  public string TaskType { get; set; }
  public string OccurDay { get; set; }
  public string OccurTime { get; set; }
  public string StartDate { get; set; }
  public string EndDate { get; set; }

  public ProgramTask(JsonList Base)
  {
    if (Base != null) Load(Base);
  }

  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      disposed = true;
    }

    base.Dispose(true);
  }
}
