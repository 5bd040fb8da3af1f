/*
 * Checks whether a live ApplicationStatus row exists for today and saves status rows. HasData
 * formats the current date and asks ExistSQL for a matching row. Save inserts when the id is not
 * positive and updates otherwise; after a successful write it calls
 * ApplicationInitial.InitialAplicationManifest.
 */
using System;

public static class ApplicationStatusHandler
{
    public static bool HasData(AdvUser User, RunOption RunOption)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The date is formatted as yyyy/MM/dd and placed into the statement as a quoted literal.
            string D = AdvDate.ToString(User, RunOption, CalendarType.Gregorian, System.DateTime.Now, "yyyy/MM/dd");
            // ExistSQL gets the StatusDate column name along with the statement and returns
            // whether a live row exists for today.
            return Application.Query.ExistSQL(User, RunOption, SqlOption, "Select top 1 * from ApplicationStatus" +
                                                                " where (StatusDate='" + D + "')" +
                                                                "and(Deleted=0)", "StatusDate");
        }
    }

    public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationStatus Status)
    {
        using (JsonList Json = new JsonArray())
        {
            Json.Add("StatusDate", Status.StatusDate, FieldType.Date);
            Json.Add("StatusNote", Status.ToString(), FieldType.Date);
            // Every save writes Deleted as false.
            Json.Add("Deleted", "false", FieldType.Bool);

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                SqlResult Result;

                // A positive id is added as the key and the row is updated; zero or below inserts.
                if (Status.ApplicationStatusId > 0)
                {
                    Json.Add("ApplicationStatusId", Status.ApplicationStatusId, FieldType.BigInt);
                    Result = Application.Query.ProUpdate(User, RunOption, SqlOption, "ApplicationStatus", Json, "ApplicationStatusId");
                }
                else
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "ApplicationStatus", Json, "ApplicationStatusId");

                // The manifest is re-initialized only after a successful write.
                if (Result.ResultType == ResultType.Successful)
                    ApplicationInitial.InitialAplicationManifest(User, RunOption);

                return Result;
            }
        }
    }
}
