/*
 * A branch of a Business that holds its contact details and the list of programs it can run.
 * Initial reloads Programs from stored rows, building one BusinessProgram for each row whose
 * ProgramId the application knows, and then sets up each program's default settings and groups.
 * Program picks the program at _ProgramId, or else the first one, and initialises it on first use.
 * Dispose releases the program list and sets it to null.
 */
using System;

public class BusinessBranch : Disposable
{
    /// <summary>
    /// The owning Business, handed to every BusinessProgram this branch creates.
    /// </summary>
    private readonly Business Parent;

    /// <summary>
    /// 分支程式識別碼
    /// </summary>
    protected int _ProgramId = 0;

    /// <summary>
    /// 分支識別碼
    /// </summary>
    public int BusinessId { get; set; }

    /// <summary>
    /// 連線語系
    /// </summary>
    public Language Language { get; set; } = LanguagePlatform.Default;

    /// <summary>
    /// 分支名稱
    /// </summary>
    public string BusinessName { get; set; } = string.Empty;

    /// <summary>
    /// 分支標題
    /// </summary>
    public string BusinessTitle { get; set; } = string.Empty;

    /// <summary>
    /// 分支標誌
    /// </summary>
    public string BusinessLogo { get; set; } = string.Empty;

    /// <summary>
    /// 分支網址
    /// </summary>
    public string BusinessWebsite { get; set; } = string.Empty;

    /// <summary>
    /// 分支信箱
    /// </summary>
    public string BusinessEmail { get; set; } = string.Empty;

    /// <summary>
    /// 統一編號
    /// </summary>
    public string BusinessTaxId { get; set; } = string.Empty;

    /// <summary>
    /// 分支電話
    /// </summary>
    public string BusinessTel { get; set; } = string.Empty;

    /// <summary>
    /// 分支郵政編號
    /// </summary>
    public string BusinessPost { get; set; } = string.Empty;

    /// <summary>
    /// 分支地址
    /// </summary>
    public string BusinessAddress { get; set; } = string.Empty;

    /// <summary>
    /// 分支短碼
    /// </summary>
    public string BusinessCode { get; set; } = string.Empty;

    /// <summary>
    /// 無圖片位址
    /// </summary>
    public string NoImageAddress { get; set; } = "";

    /// <summary>
    /// 分支程式集合
    /// </summary>
    public ProgramList Programs { get; set; } = new ProgramList();

    /// <summary>
    /// Copies fields from the JSON list through Load; programs are not loaded until Initial is
    /// called.
    /// </summary>
    public BusinessBranch(Business Parent, JsonList Base)
    {
        this.Parent = Parent;
        if (Base != null)
        {
            Load(Base);
        }
    }

    public bool Initial(AdvUser User, RunOption RunOption)
    {
        try
        {
            // When the application is not ready for queries, Initial returns false and leaves
            // Programs unchanged.
            if (Application.ReadyQuery(User, RunOption))
            {
                // Clearing first makes a repeated Initial replace the programs instead of adding
                // to them.
                Programs.Clear();
                using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
                {
                    using (JsonArray Parameter = new JsonArray())
                    {
                        using (AdvData advData = BusinessProgramHandler.Loads(User, RunOption, this.BusinessId))
                        {
                            while (advData.Read())
                            {
                                // Rows with a ProgramId that does not parse, or that the
                                // application does not know, are skipped.
                                if (int.TryParse(advData["ProgramId"].ToString(), out int ProgramId)
                                  && Application.Programs[ProgramId] != null)
                                {
                                    BusinessProgram program = new BusinessProgram(User, RunOption, Parent, Application.Programs[ProgramId],
                                     advData["ProgramConnection"].ToString());
                                    // ProgramDataType is copied whenever the column is present,
                                    // even when it is empty, while an empty ProgramDataVersion
                                    // falls back to SQL10.
                                    if (advData["ProgramDataType"] != null)
                                    {
                                        program.ProgramDataType = advData["ProgramDataType"].ToString();
                                    }
                                    if (!advData.IsNullOrEmpty("ProgramDataVersion"))
                                    {
                                        program.ProgramDataVersion = advData["ProgramDataVersion"].ToString();
                                    }
                                    else
                                    {
                                        program.ProgramDataVersion = "SQL10";
                                    }
                                    program.ProgramConnection = advData["ProgramConnection"].ToString();
                                    Programs.Add(program);
                                }
                            }
                        }
                    }
                    // Each program gets its default settings before its groups, and only after
                    // every row has been read.
                    if (Programs != null && Programs.Count > 0)
                    {
                        foreach (BusinessProgram query in Programs)
                        {
                            query.InitialDefaultSetting(User, RunOption);
                            query.InitialGroup(User, RunOption);
                        }
                    }
                    // Returns true even when no row produced a program.
                    return true;
                }
            }
            return false;
        }
        catch (Exception ex)
        {
            // Any failure is logged and reported as false; programs added before the failure stay
            // in the list.
            Application.Savelog(User, RunOption, LogType.ERROR, ResultType.False, "", "", ex.Message);
            return false;
        }
    }

    /// <summary>
    /// 啟動程式
    /// </summary>
    /// <param name="User">使用者</param>
    /// <param name="RunOption">執行選項</param>
    public ProgramBase Program(AdvUser User, RunOption RunOption)
    {
        // An empty list, including one that Initial has not loaded yet, gives null.
        if (Programs.Count > 0)
        {
            ProgramBase program;
            // When Programs[_ProgramId] gives null, the first entry from GetIndex(0) is used
            // instead.
            if (Programs[_ProgramId] != null)
            {
                program = Programs[_ProgramId];
            }
            else
            {
                program = Programs.GetIndex(0);
            }
            // Initial runs only for a program that is not yet initialised, so later calls reuse
            // the same set-up program.
            if (program != null && !program.IsInitial)
            {
                program.Initial(User, RunOption);
            }
            return program;
        }
        return null;
    }

    public override string ToString()
    {
        return BusinessName;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // Programs is null after Dispose.
                if (Programs != null)
                {
                    Programs.Dispose();
                    Programs = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
