/*
 * Reads the live BusinessStarts rows of a business, reads a single live row for editing, and turns
 * a BusinessStart into Json. Unlike the other handlers here it is a non-static class, though every
 * method is static.
 */
using System;

public class BusinessStartHandler
{
    public static AdvData Loads(AdvUser User, RunOption RunOption, int BusinessId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption,
            "Select * from BusinessStarts where (BusinessId=" + BusinessId.ToString() + ")and(Deleted=0)");
        }
    }

    /*
        * สำหรับนำไป Edit
        */
    public static BusinessStart Open(AdvUser User, RunOption RunOption, int BusinessStartId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The id is placed into the SQL by string interpolation. A missing or soft-deleted row
            // gives null.
            AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption,
              $"Select * From BusinessStarts where (Deleted=0) And BusinessStartId={BusinessStartId}");
            if (Data.Read())
                return new BusinessStart(Data.RowToDetail());
            else
                return null;
        }
    }

    public static Json SaveToJson(AdvUser user, RunOption runOption, BusinessStart businessStart, out ActionMessage message)
    {
        //create from current row
        Json Json = businessStart.ToJson();
        // The Json is tagged as object data, and Success is reported without any query.
        Json.Type = DataType.ObjectData;
        message = new ActionMessage(ResultType.Success, Messages.Success);
        return Json;
    }
}
