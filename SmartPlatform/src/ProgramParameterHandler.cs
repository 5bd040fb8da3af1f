/*
 * Stores and reads the parameters of a program in the platform ProgramParameters table. Save
 * checks the name in turn: it must not be empty, it must pass Code.CheckName, and it must not be
 * in the reserved list. It then checks the code through GuidCode and refuses a name already used
 * by another live row of the same program. Only then does it update a positive id or insert
 * otherwise. SaveProgramParameters runs each imported item through Save after setting its id and
 * program. The read methods skip rows marked Deleted and return a ProgramParameter, an id, or an
 * open AdvData reader.
 */
using System;

public static class ProgramParameterHandler
{
    #region Ptivate Data
    /// <summary>
    /// Names that Save refuses. The parameter name is lower-cased before the lookup, so entries
    /// must be lower case; for example "OrderBy" becomes "orderby" and is rejected.
    /// </summary>
    private static String[] ObjectBaseParameter = { "orderby" };
    #endregion
    #region Save Methods

    /// <summary>
    /// Save Parameters
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="ProgramParameters"></param>
    /// <param name="ProgramId"></param>
    /// <param name="Option"></param>
    /// <returns></returns>
    public static SqlResult SaveProgramParameters(AdvUser User, RunOption RunOption, ProgramParameters ProgramParameters, Int32 ProgramId, ImportOption Option)
    {
        SqlResult Result = new SqlResult();
        // Each item is changed in place: its id, its program id and, on insert, its code are
        // overwritten before Save runs.
        foreach(ProgramParameter Item in ProgramParameters)
        {            
            // When replacing, the id is looked up by the item's ParameterName, so a match updates
            // that row and no match gives 0, which makes Save insert.
            if (Option.Replace != ReplaceType.Insert)
	        {
                // Message is not read here. A failed lookup also returns 0, so a lookup error
                // leads to an insert just as a missing name does.
                ActionMessage Message;
                Item.ProgramParameterId = GetByName(User, RunOption, ProgramId, Item.ParameterName, out Message);
	        }
            else
            {
                // Insert mode ignores any incoming id and code: an id of 0 makes Save insert, and
                // a fresh code from Code.GetGuid(0) replaces the imported ParameterCode.
                Item.ProgramParameterId = 0;
                Item.ParameterCode = Code.GetGuid(0);
            }
            // Setting the target program here makes Save's duplicate check and the stored row both
            // belong to this program.
            Item.ProgramId = ProgramId;
            ProgramParameterHandler.Save(User, RunOption, Item);
        }
        return Result;
    }
    /// <summary>
    /// LoadById Item from the Database
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="ProgramParameterId">The ProgramParameterId of the item to load.</param>
    /// <returns></returns>
    public static ProgramParameter LoadById(AdvUser User, RunOption RunOption, String ProgramParameterId)
    {
        Int32 Id;
        // An id that does not parse returns null without querying, so only an integer is placed in
        // the query text.
        if (!Int32.TryParse(ProgramParameterId, out Id))
            return null;
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Top 1 row whose id matches and which is not soft-deleted. The whole row goes through
            // RowToDetail into the ProgramParameter constructor.
            using(AdvData D = Application.Query.ExecSQL(User, RunOption, Option, "Select top 1 * from ProgramParameters where (ProgramParameterId=" + Id.ToString() + ")and(Deleted=0)"))
            {
                if (D.Read())
                    return new ProgramParameter(D.RowToDetail());
                else
                    return null;
            }
        }
    }
    public static Json SaveToJson(AdvUser user, RunOption runOption, ProgramParameter programParameter, out ActionMessage message)
    {
        // Makes no database call. It always reports Success and marks the JSON as an object.
        Json json = programParameter.ToJson();
        json.Type = DataType.Object;
        message = new ActionMessage(ResultType.Success, Messages.Success);
        return json;
    }
    /// <summary>
    /// Save Item to the database
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="ProgramParameter">The Item to save in the databse.</param>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramParameter ProgramParameter)
    {
        // The checks run in this order: empty name, name rule, reserved name, code check,
        // duplicate name. The first failure returns with its ResultType and a Note, and nothing is
        // written.
        SqlResult SaveResult = new SqlResult();

        if (String.IsNullOrEmpty(ProgramParameter.ParameterName))
        {
            SaveResult.ResultType = ResultType.ErrorNameIsEmpty;
            SaveResult.Note = User.Message(Messages.ErrorNameIsEmpty);
            return SaveResult;
        }
        #region Check Name
        if (!Code.CheckName(ProgramParameter.ParameterName))
        {
            SaveResult.ResultType = ResultType.ErrorNameIsNotValid;
            SaveResult.Note = User.Message(Messages.ErrorNameIsNotValid);
            return SaveResult;
        }
        #endregion
        #region Base Source List
        // The lower-case comparison makes the reserved check case-insensitive.
        if (Array.IndexOf(ObjectBaseParameter, ProgramParameter.ParameterName.ToLower()) >= 0)
        {
            SaveResult.ResultType = ResultType.ErrorNameIsNotValid;
            SaveResult.Note = User.Message(Messages.ErrorObjectIsBase);
            return SaveResult;
        }
        #endregion
        #region Save Procedure Range Item
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            #region Guid code empty
            using(GuidCode Guid = new GuidCode("ProgramParameters",ProgramParameter.ParameterCode))
            {
                ActionMessage Message;
                // When CheckExist returns false, the save stops and reports the ResultType that
                // CheckExist put in Message.
                if (!Guid.CheckExist(User, RunOption, "ProgramParameterId", ProgramParameter.ProgramParameterId, "ParameterCode", out Message))
                {
                    SaveResult.ResultType = Message.ResultType;
                    SaveResult.Note = User.Message(Code.Message(Message.ResultType));
                    return SaveResult;
                }
            }
            #endregion
            #region Check Data duplication
            // Looks for another live row in the same program with this name. For a new item the id
            // is 0, so every live row with the name counts as a duplicate. Code.Quote wraps the
            // name in single quotes.
            using (AdvData Check = Application.Query.ExecSQL(User, RunOption, Option, "Select ProgramParameterId from ProgramParameters where (ProgramParameterId!=" + ProgramParameter.ProgramParameterId.ToString() + ")and(ProgramId=" + ProgramParameter.ProgramId.ToString() + ")and(ParameterName=" + Code.Quote(ProgramParameter.ParameterName, "'") + ")and(Deleted=0)"))
            {
                if (!Check.Empty())
                {
                    SaveResult.ResultType = ResultType.ErrorExistData;
                    SaveResult.Note = User.Message(Messages.ErrorExistData);
                    return SaveResult;
                }
            }
            #endregion
            using (JsonList Arg = new JsonArray())
            {
                // The code is generated after the GuidCode check and stored on the object, so the
                // caller sees the new code.
                if (String.IsNullOrEmpty(ProgramParameter.ParameterCode)) 
                {
                    ProgramParameter.ParameterCode = Code.GetGuid(0); 
                }
                Arg.Add("ProgramId", ProgramParameter.ProgramId, FieldType.Value);
                Arg.Add("ParameterCode",ProgramParameter.ParameterCode, FieldType.String);
                // ParameterTitle and ParameterValue must not be null, because Trim is called on
                // them along with the name.
                Arg.Add("ParameterName", ProgramParameter.ParameterName.Trim(), FieldType.String);
                Arg.Add("ParameterTitle", ProgramParameter.ParameterTitle.Trim(), FieldType.String);
                Arg.Add("ParameterValue", ProgramParameter.ParameterValue.Trim(), FieldType.String);
                Arg.Add("ParameterType", (int)ProgramParameter.ParameterType, FieldType.Value);
                // Deleted is always written as false, so an update also clears a soft delete on
                // the targeted row.
                Arg.Add("Deleted", "false", FieldType.Boolean);
                // An id above 0 updates the row keyed by ProgramParameterId. An id of 0 or below
                // inserts a new row.
                if (ProgramParameter.ProgramParameterId > 0)
                {
                    Arg.Add("ProgramParameterId", ProgramParameter.ProgramParameterId, FieldType.Field);
                    SaveResult = Application.Query.ProUpdate(User, RunOption, Option, "ProgramParameters", Arg, "ProgramParameterId");
                }
                else
                {
                    SaveResult = Application.Query.ProInsert(User, RunOption, Option, "ProgramParameters", Arg, "ProgramParameterId");
                }
            }
        }
        #endregion
        return SaveResult;
    }
    #endregion

    #region Delete Methods

    /// <summary>
    /// Delete Item from the Database.
    /// </summary>
    /// <param name="ProgramParameterId">The id of the item to delete.</param>
    public static SqlResult DeleteProgramParameter(AdvUser User, RunOption RunOption, Int32 ProgramParameterId)
    {
        SqlResult Result = new SqlResult();
        #region Delete Table Row
        using (JsonList Args = new JsonArray())
        {
            Args.Add("ProgramParameterId", ProgramParameterId, FieldType.Field);
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // Removal goes through ProDelete keyed on ProgramParameterId;
                // DeleteProgramParameters below builds a delete statement through AdvSql instead.
                Result = Application.Query.ProDelete(User, RunOption, Option, "ProgramParameters", Args, "ProgramParameterId");
            }
        }
        #endregion
        return Result;
    }
    #endregion

    #region Get Method
    public static Int32 GetByName(AdvUser User, RunOption RunOption, Int32 ProgramId, String ParameterName, out ActionMessage Message)
    {
        // The user must have a business for this RunOption and the name must not be empty.
        // Otherwise the method returns 0 with an ErrorFindBusiness message.
        if (User.Business(RunOption) != null && !String.IsNullOrEmpty(ParameterName))
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramParameters"))
            {
                Sql.Output = "ProgramParameterId";
                Sql.Append("ProgramId", ProgramId, FieldType.Value, "=");
                Sql.Append("ParameterName", ParameterName, FieldType.String, "=");
                Sql.Append("Deleted", false, FieldType.Boolean);
                // Fetches the ProgramParameterId of the live row that has this program and name,
                // as a scalar.
                SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "ProgramParameterId");
                if (Result.ResultType == ResultType.Success)
                {
                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                    Int32 ProgramParameterId;
                    // A successful result that does not parse as Int32 gives 0, and Message still
                    // reports Success.
                    if (Int32.TryParse(Result.ToString(), out ProgramParameterId))
                        return ProgramParameterId;
                    else
                        return 0;
                }
                else
                {
                    // A failed query also returns 0. Only Message, carrying the ResultType and
                    // Note, tells a failure apart from a missing name.
                    Message = new ActionMessage(Result.ResultType, Code.Message(Result.ResultType), Result.Note);
                    return 0;
                }
            }
        }
        else
        {
            Message = new ActionMessage(ResultType.ErrorNameIsNotValid, Messages.ErrorFindBusiness, "");
            return 0;
        }
    }
    public static SqlResult DeleteProgramParameters(AdvUser User, RunOption RunOption, Int32 ProgramParameterId)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramParameters"))
        {
            Sql.Append("ProgramParameterId", ProgramParameterId, FieldType.Value, "=");
            return Application.Query.RunSQL(User, RunOption, Sql.SqlOption, Sql.CreateDelete());
        }
    }
    public static AdvData Loads(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram)
    {
        AdvData Data;
        // If ReadyQuery fails, the method returns an AdvData that carries the error with -1 and a
        // text, and runs no query.
        if (Application.ReadyQuery(User, RunOption))
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ProgramParameters"))
            {
                Sql.Append("ProgramId", SelectProgram.ProgramId, FieldType.Value, "=");
                Sql.Append("Deleted", false, FieldType.Boolean);
                // Rows come back sorted by ParameterName, and only live rows of the selected
                // program are included.
                Sql.OrderBy = "ParameterName";
                Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
            }
        }
        else 
        {         
            return new AdvData(ResultType.ErrorNameIsNotValid, -1, "Cannot open Database");
        }
        return Data;
    }
    public static AdvData Load(AdvUser User, RunOption RunOption, Int32 ProgramParameterId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // The reader is returned undisposed, so the caller should dispose it, as the using
            // blocks elsewhere in this file do.
            return Application.Query.ExecSQL(User, RunOption, Option, "Select top 1 * from ProgramParameters where (ProgramParameterId=" + ProgramParameterId.ToString() + ")and(Deleted=0)");
        }
    }
    #endregion
}
