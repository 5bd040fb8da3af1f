/*
 * Loads, lists and writes rows of the Programs table, skipping rows flagged Deleted. The lookups
 * by name or by id return the first matching row as AdvData. GetObject pages through the Objects
 * table for one program and opens each object through AdvObjectControl. Save checks a Program in
 * stages (non-empty name, not a reserved name, unique code, unique name) and then inserts or
 * updates the row depending on ProgramId. UpdateEdition and UpdateVersion bump one version field
 * on the passed Program and write only that column back.
 */
using System;
using System.Text;

internal static class ProgramControl
{
    public static AdvData GetProgram(AdvUser User, RunOption RunOption, string ProgramName)
    {
        using (SqlOption SqlOption = new SqlOption())
        {
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * from Programs " +
                            " where (ProgramName=N" + Code.Quote(ProgramName) + ")" +
                            "and(Deleted=0)");
        }
    }

    public static AdvData GetProgram(AdvUser User, RunOption RunOption, int ProgramId)
    {
        using (SqlOption SqlOption = new SqlOption())
        {
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * from Programs " +
                            " where (ProgramId=" + ProgramId.ToString() + ")" +
                            "and(Deleted=0)");
        }
    }

    /// <summary>
    /// Returns one page of the program's objects, each opened in full, and reports the paged
    /// result's DataCount through ObjectCount. Rows whose ObjectId is null or not an integer are
    /// skipped, so advObjects can hold fewer items than the rows read.
    /// </summary>
    internal static AdvObjects GetObject(AdvUser User, RunOption RunOption, int ProgramId, int PageIndex, out int ObjectCount)
    {
        AdvObjects advObjects = new AdvObjects();
        using (AdvSql advSql = new AdvSql("Objects"))
        {
            // Page size comes from Application.MaxRowCount, and rows are ordered by ObjectId, so
            // paging follows ascending ids.
            advSql.SqlPaging = new SqlPaging(PageIndex, Application.MaxRowCount);
            // Only ObjectId is selected here; each full object is loaded separately by
            // AdvObjectControl.Open, so a page of N rows leads to N further loads.
            advSql.Output = "ObjectId";
            advSql.Append("ProgramId", ProgramId, FieldType.Integer, "=");
            advSql.Append("Deleted", false, FieldType.Boolean);
            advSql.OrderBy = "ObjectId";

            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, advSql.SqlOption, advSql.SqlPaging,
                            advSql.Create()))
            {
                while (Data.Read())
                {
                    if (Data["ObjectId"] != null)
                    {
                        int ObjectId;
                        if (int.TryParse(Data["ObjectId"].ToString(), out ObjectId))
                        {
                            advObjects.Add(AdvObjectControl.Open(User, RunOption, ObjectId));
                        }
                    }
                }
                // Read after the loop has consumed the reader and before Data is disposed, so the
                // out parameter is always assigned when the method returns.
                ObjectCount = Data.DataCount;
            }
        }

        return advObjects;
    }

    /// <summary>
    /// Each check returns early with NotValid or with the code-check result, so nothing is written
    /// unless every check passes. Example: a Program named "Platform" fails the reserved-name check
    /// because the name is lowercased before the comparison.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, Program Base)
    {
        SqlResult Result = new SqlResult();
        if (string.IsNullOrEmpty(Base.ProgramName) == true)
        {
            Result.ResultType = ResultType.NotValid;
            Result.ResultMessage = User.Message(Messages.ErrorEmptyAction);
            return Result;
        }

        if (Base.ProgramName.ToLower() == "setting" ||
            Base.ProgramName.ToLower() == "platform")
        {
            Result.ResultType = ResultType.NotValid;
            Result.ResultMessage = User.Language.GetString(Base.ProgramName + " Is Base Name");
            return Result;
        }

        // CheckExist is given the ProgramId column and value along with ProgramCode; when it
        // returns false, the ActionMessage supplies both the result type and the message key.
        using (GuidCode GCode = new GuidCode("Programs", Base.ProgramCode))
        {
            ActionMessage Message;
            if (GCode.CheckExist(User, RunOption, "ProgramId", Base.ProgramId, "ProgramCode", out Message) == false)
            {
                Result.ResultType = Message.ResultType;
                Result.ResultMessage = User.Message(Message.Message);
                return Result;
            }
        }

        // The duplicate-name filter lowercases the name before quoting it. When ProgramId is not
        // -1, the program's own row is excluded, so saving an existing program under its current
        // name passes.
        StringBuilder WhereText = new StringBuilder("and(ProgramName=" + Code.Quote(Base.ProgramName.ToLower()) + ")");
        if (Base.ProgramId != -1)
        {
            WhereText.Append("and(ProgramId<>" + Base.ProgramId.ToString() + ")");
        }

        using (SqlOption SqlOption = new SqlOption())
        {
            // This check goes through Application.Query rather than the user's business query used
            // by the lookups above.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption,
                            "Select top 1 * from Programs where (Deleted=0)" + WhereText))
            {
                if (!Data.Empty())
                {
                    Result.ResultType = ResultType.NotValid;
                    Result.ResultMessage = User.Message(Messages.ErrorExistProgram);
                    return Result;
                }
            }
        }

        // Name, code, title and icon are trimmed with Code.Trim; schema, URL and file are stored
        // as given, and ProgramFile is stored through ToString.
        using (DetailList Part = new DetailList())
        {
            Part.Add("ProgramName", Code.Trim(Base.ProgramName), FieldType.nvarchar);
            Part.Add("ProgramCode", Code.Trim(Base.ProgramCode), FieldType.nvarchar);
            Part.Add("ProgramTitle", Code.Trim(Base.ProgramTitle), FieldType.nvarchar);
            Part.Add("ProgramIcon", Code.Trim(Base.ProgramIcon), FieldType.nvarchar);
            Part.Add("ProgramSchema", Base.ProgramSchema, FieldType.nvarchar);
            Part.Add("ProgramUrl", Base.ProgramUrl, FieldType.nvarchar);
            Part.Add("ProgramFile", Base.ProgramFile.ToString(), FieldType.nvarchar);
            // Version and edition are added only when set and non-empty, so an empty value leaves
            // that column out of the insert or update.
            if (Base.ProgramVersion != null &&
                Base.ProgramVersion.IsEmpty() == false)
            {
                Part.Add("ProgramVersion", Base.ProgramVersion, FieldType.nvarchar);
            }

            if (Base.ProgramEdition != null &&
                Base.ProgramEdition.IsEmpty() == false)
            {
                Part.Add("ProgramEdition", Base.ProgramEdition, FieldType.nvarchar);
            }

            Part.Add("ProgramActive", Base.ProgramActive, FieldType.Boolean);
            Part.Add("ProgramVisible", Base.ProgramVisible, FieldType.Boolean);
            Part.Add("ProgramOrder", Base.ProgramOrder, FieldType.Integer);
            Part.Add("Deleted", false);

            using (SqlOption Edit = new SqlOption())
            {
                // A ProgramId of zero or less inserts a new row keyed on ProgramId. Otherwise the
                // id is added as the AutoInc key column and the row is updated.
                if (Base.ProgramId <= 0)
                {
                    return Application.Query.ProInsert(User, RunOption, Edit, "Programs", Part, "ProgramId");
                }
                else
                {
                    Part.Add("ProgramId", Base.ProgramId.ToString(), FieldType.AutoInc);
                    return Application.Query.ProUpdate(User, RunOption, Edit, "Programs", Part, "ProgramId");
                }
            }
        }
    }

    /// <summary>
    /// Changes Base.ProgramEdition in place before writing: it creates an AdvVersion if the field
    /// is missing and then calls AddPatche. The caller's Program therefore holds the new edition
    /// even if the update fails. Only the key and the edition column are sent.
    /// </summary>
    public static SqlResult UpdateEdition(AdvUser User, RunOption RunOption, Program Base)
    {
        using (SqlOption Edit = new SqlOption())
        {
            using (DetailList Part = new DetailList())
            {
                if (Base.ProgramEdition == null)
                {
                    Base.ProgramEdition = new AdvVersion();
                }

                Base.ProgramEdition.AddPatche();
                Part.Add("ProgramId", Base.ProgramId, FieldType.AutoInc);
                Part.Add("ProgramEdition", Base.ProgramEdition.ToString(), FieldType.nvarchar);

                return User.Business(RunOption).Query().ProUpdate(User, RunOption, Edit, "Programs", Part, "ProgramId");
            }
        }
    }

    /// <summary>
    /// Same flow as UpdateEdition, but on ProgramVersion: the caller's object is changed first,
    /// then only the key and the version column are written.
    /// </summary>
    public static SqlResult UpdateVersion(AdvUser User, RunOption RunOption, Program Base)
    {
        using (SqlOption Edit = new SqlOption())
        {
            using (DetailList Part = new DetailList())
            {
                if (Base.ProgramVersion == null)
                {
                    Base.ProgramVersion = new AdvVersion();
                }

                Base.ProgramVersion.AddPatche();
                Part.Add("ProgramId", Base.ProgramId, FieldType.AutoInc);
                Part.Add("ProgramVersion", Base.ProgramVersion.ToString(), FieldType.nvarchar);

                return User.Business(RunOption).Query().ProUpdate(User, RunOption, Edit, "Programs", Part, "ProgramId");
            }
        }
    }
}
