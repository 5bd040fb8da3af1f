/*
 * Runs against the application's own database: the constructor picks a file store, defaults the
 * connection, creates the query and initializes once; Query then defers to the user's business for
 * the run.
 */
using System;
using SmartPlatform.Models;

public class ApplicationProgram: ProgramBase {
  public override AdvQueryBase Query(AdvUser User, RunOption RunOption) {
    // Null when the user has no business for this run.
    if (User.Business(RunOption) != null) return User.Business(RunOption).DataQuery();
    return null;
  }

  public override AdvObjectRules Rules(AdvUser User, RunOption RunOption) {
    return _Rules;
  }

  public override ProgramModels Models(AdvUser User, RunOption RunOption) {
    return _Models;
  }

  public override AdvQueryBase BaseQuery() {
    return Application.Query;
  }

  public override UserGroups BaseGroup() {
    return null;
  }

  // As the Platform program's: the application's own tables, views and procedures carry no prefix.
  public override DatabaseSetting DatabaseSetting => new DatabaseSetting("", "dbo", "", "", "", "");

  public ApplicationProgram(AdvUser User, RunOption RunOption, ProgramInfo Base, int BusinessId): base(Base, BusinessId) {
    if (Files == null) {
      // An existing Files object is kept; Windows and Ftp types get their own stores, and any
      // other type falls back to database storage.
      if (ProgramFile == FileSystemType.Windows) Files = new FileWindows(Application.PhysicalPath, Application.ApplicationPath) { OnValidateDirectory = Platform.OnValidateDirectory };
      else if (ProgramFile == FileSystemType.Ftp) Files = new FileFtp(this, "", Application.ApplicationPath);
      else Files = new FileDataBase("", Application.ApplicationPath);
    }
    // Set before CreateQuery, which reads ProgramConnection.
    if (String.IsNullOrEmpty(ProgramConnection)) ProgramConnection = Application.ConnectionString;
    _Query = Application.DataBase.CreateQuery(User, RunOption, ProgramDataType, ProgramDataVersion, ProgramConnection);
    // Initial runs only while IsRunning is false.
    if (!IsRunning) Initial(User, RunOption);
  }
}
