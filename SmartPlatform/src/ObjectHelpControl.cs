/// <summary>
/// Stores and removes help entries attached to an object in the ObjectHelps table. The structure
/// matches the filter code: GetByName finds a row id by help code within an object, SaveObjectHelps
/// decides per entry between reuse and a fresh copy, and SaveObjectHelp writes the row. Unlike
/// filters, help entries have no name validation, no duplicate-title check and no history. A failed
/// code check or database call is reported only through the returned SqlResult.
/// </summary>
public static class ObjectHelpControl {
    /// <summary>
    /// Despite its name, this matches on HelpCode, not on a title. It returns 0 for no match, for a
    /// failed query, or when the business context or code is missing. Only Message tells these
    /// cases apart.
    /// </summary>
    public static int GetByName(AdvUser User, RunOption RunOption, int ObjectId, string HelpCode, out ActionMessage Message) {
        if (User.Business(RunOption) != null && !string.IsNullOrEmpty(HelpCode))
        {
            using(AdvSql Sql = new AdvSql("ObjectHelps")) {
                Sql.Output = "ObjectHelpId";
                Sql.Append("ObjectId",ObjectId,FieldType.Integer,"=");
                Sql.Append("HelpCode", HelpCode, FieldType.nvarchar);
                Sql.Append("Deleted",false,FieldType.Boolean);
                SqlResult SResult = User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,Sql.SqlOption,Sql.Create(),"ObjectHelpId");
                if (SResult.ResultType == ResultType.Success) {
                    Message = new ActionMessage(ResultType.Success);
                    int Id = 0;
                    if (int.TryParse(SResult.ToString(),out Id)) {
                        return Id;
                    }
                    return 0;
                } else {
                    Message = new ActionMessage(SResult.ResultType, SResult.Message, SResult.ResultMessage);
                    return 0;
                }
            }
        } else {
            Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "");
            return 0;
        }
    }

    /// <summary>
    /// Saves each help entry of a list against one object and ignores every result, so one failure
    /// does not stop the others.
    /// </summary>
    internal static void SaveObjectHelps(AdvUser User, RunOption RunOption, AdvObjectHelps ObjectHelps, int ObjectId, bool Replace) {
        foreach (AdvObjectHelp ObjectHelp in ObjectHelps) {
            // Replace reuses the existing row that has the same code. If no row matches, the
            // lookup yields 0 and the entry is inserted.
            if (Replace) {
                ActionMessage Message;
                ObjectHelp.ObjectHelpId = GetByName(User, RunOption, ObjectId, ObjectHelp.HelpCode, out Message);
            } else {
                // Without Replace, every entry is forced to insert under a new GUID code.
                ObjectHelp.ObjectHelpId = 0;
                ObjectHelp.HelpCode = Code.GetGuid(0, "");
            }
            ObjectHelp.ObjectId = ObjectId;
            SaveObjectHelp(User,RunOption,ObjectHelp);
        }
    }

	public static SqlResult SaveObjectHelp(AdvUser User, RunOption RunOption, AdvObjectHelp ObjectHelp)
	{
        SqlResult SResult = new SqlResult();
        using (DetailList DetailInf = new DetailList())
		{
            // The code is filled in before the code check and before the row is built, so the
            // stored row and the check use the same code.
            if (string.IsNullOrEmpty(ObjectHelp.HelpCode)) ObjectHelp.HelpCode = Code.GetGuid(0,"");
            DetailInf.Add("ObjectId", ObjectHelp.ObjectId, FieldType.Integer);
            DetailInf.Add("HelpCode", ObjectHelp.HelpCode, FieldType.nvarchar);
            DetailInf.Add("HelpType", (int)ObjectHelp.HelpType, FieldType.Integer);
            // Title, note and image are trimmed before storing. A null value in any of them throws
            // NullReferenceException here, before any database call.
            DetailInf.Add("HelpTitle", ObjectHelp.HelpTitle.Trim());
			DetailInf.Add("HelpNote", ObjectHelp.HelpNote.Trim());
			DetailInf.Add("HelpImage", ObjectHelp.HelpImage.Trim());
			DetailInf.Add("Deleted", "false", FieldType.Boolean);
			using (SqlOption Opt = new SqlOption())
			{
                using (GuidCode CodeCheck = new GuidCode("ObjectHelps", ObjectHelp.HelpCode))
                {
                    ActionMessage Message;
                    // A failed code check returns its result type and translated message, and
                    // nothing is written.
                    if (!CodeCheck.CheckExist(User, RunOption, "ObjectHelpId", ObjectHelp.ObjectHelpId, "HelpCode", out Message)) {
                        SResult.ResultType = Message.ResultType;
                        SResult.ResultMessage = User.Message(Message.Message);
                        return SResult;
                    }
                }
				// Only a positive id selects an update. Zero or negative ids are inserted.
				if (ObjectHelp.ObjectHelpId > 0)
				{
                    DetailInf.Add("ObjectHelpId", ObjectHelp.ObjectHelpId, FieldType.AutoInc);
                    SResult = User.Business(RunOption).Query().ProUpdate(User,RunOption,Opt, "ObjectHelps", DetailInf, "ObjectHelpId");
                }
				else
				{
                    SResult = User.Business(RunOption).Query().ProInsert(User,RunOption,Opt, "ObjectHelps", DetailInf, "ObjectHelpId");
                    // A successful insert writes the new id back into the entry.
                    if (SResult.ResultType == ResultType.Success) ObjectHelp.ObjectHelpId = (int)SResult.ResultId;
                }
			}
		}
		return SResult;
	}
	/// <summary>
	/// Deletes one help row by the ObjectHelpId in BaseDetail. When that key is missing or empty,
	/// the new SqlResult is returned without touching the database.
	/// </summary>
	public static SqlResult DeleteObjectHelp(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
        SqlResult SResult = new SqlResult();
        using (DetailList DetailInf = new DetailList())
        {
            if (!BaseDetail.IsNullOrEmpty("ObjectHelpId"))
            {
                DetailInf.Add("ObjectHelpId", BaseDetail["ObjectHelpId"].ToString(), FieldType.AutoInc);
                using (SqlOption Opt = new SqlOption())
                {
                    SResult = User.Business(RunOption).Query().ProDelete(User,RunOption,Opt, "ObjectHelps", DetailInf, "ObjectHelpId");
                }
            }
        }
        return SResult;
    }
    /// <summary>
    /// Removes every help row of the given object with the AdvSql-built delete statement.
    /// </summary>
    public static SqlResult DeleteObjectHelps(AdvUser User, RunOption RunOption, int ObjectId) {
        using (AdvSql Sql = new AdvSql("ObjectHelps"))
        {
            Sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
            return User.Business(RunOption).Query().RunSQL(User,RunOption,Sql.SqlOption, Sql.CreateDelete());
        }
    }
}
