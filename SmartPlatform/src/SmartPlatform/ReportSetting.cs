/*
 * Export switches for a report, with Excel on and HTML, PDF and Word off by default. They can be
 * read by name or as JSON.
 */
namespace SmartPlatform;

public class ReportSetting : Disposable
{
  public bool CanExportExcel = true;
  public bool CanExportHtml;
  public bool CanExportPdf;
  public bool CanExportWord;

  public ReportSetting()
  {
  }

  public ReportSetting(ReportSetting Base)
  {
    // Base must not be null.
    CanExportPdf = Base.CanExportPdf;
    CanExportExcel = Base.CanExportExcel;
    CanExportWord = Base.CanExportWord;
    CanExportHtml = Base.CanExportHtml;
  }

  public string GetSetting(string SettingName)
  {
    // Names match regardless of case, and results are lower-case "true" or "false". An unknown
    // name gives an empty string, and a null name throws.
    switch (SettingName.ToLower())
    {
      case "canexportpdf":
        return CanExportPdf.ToString().ToLower();
      case "canexportexcel":
        return CanExportExcel.ToString().ToLower();
      case "canexportword":
        return CanExportWord.ToString().ToLower();
      case "canexporthtml":
        return CanExportHtml.ToString().ToLower();
      default: return string.Empty;
    }
  }

  public override Json ToJson()
  {
    Json Result = new Json();
    Result.Add("CanExportPdf", CanExportPdf);
    Result.Add("CanExportExcel", CanExportExcel);
    Result.Add("CanExportWord", CanExportWord);
    Result.Add("CanExportHtml", CanExportHtml);
    return Result;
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
