/// <summary>
/// Loads object test rows and saves one test after checking that its name is present, valid and not
/// already used. SaveObjectTest lowers the name for a case-insensitive duplicate check that skips
/// the test's own row, records a history entry, then updates when ObjectTestId is not -1 and
/// inserts otherwise. Loads returns every live test of an object, and Load returns at most one test
/// by id.
/// </summary>
public static class ObjectTestHandler
{
    #region Public Methods

    public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectTestId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ObjectTests where (ObjectTestId=" + ObjectTestId.ToString() + ")and(Deleted=0)");
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ObjectTests where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)");
    }

    public static SqlResult SaveObjectTest(AdvUser User, RunOption RunOption, AdvObjectTest ObjectTest)
    {
        string Name = ObjectTest.TestName;
        // Both name failures return ErrorNameEmpty with id -1 and differ only in the message text.
        if (string.IsNullOrEmpty(Name))
            return new SqlResult(ResultType.ErrorNameEmpty, -1, User.Message(Messages.ErrorNameIsEmpty));
        else if (!Code.CheckName(Name))
            return new SqlResult(ResultType.ErrorNameEmpty, -1, User.Message(Messages.ErrorNameIsNotValid));
        System.Text.StringBuilder SWhere = new System.Text.StringBuilder(string.Format("and(lower(TestName)={0})", Code.Quote(Name.ToLower())));
        // -1 marks a new test; any other id, 0 included, counts as an existing row, which is
        // excluded from the duplicate check and later updated.
        if (ObjectTest.ObjectTestId != -1)
            SWhere.Append("and(TestId<>" + ObjectTest.ObjectTestId.ToString() + ")");
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            if (!string.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select TestId from Tests where (Deleted=0)" + SWhere, "TestId").Result.ToString()))
                return new SqlResult(ResultType.ErrorDuplicatedData, -1, User.Message(Messages.ErrorExistData));

        // History is written before the save, with object id 0, for new and existing tests alike.
        using (Json TestValue = new Json(ObjectTest))
            ObjectHandler.SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.Test, ObjectTest.ObjectTestId, ObjectTest.TestName, TestValue);

        using (JsonList Values = new JsonArray())
        {
            Values.Add("ObjectTestId", ObjectTest.ObjectTestId, FieldType.None);
            Values.Add("TestName", ObjectTest.TestName);
            Values.Add("TestTitle", ObjectTest.TestTitle);
            Values.Add("TestValue", ObjectTest.TestValue);
            Values.Add("TestNote", ObjectTest.TestNote);
            Values.Add("TestResult", ObjectTest.TestResult);
            Values.Add("Deleted", "false", FieldType.Boolean);
            // The branch on -1 chooses between ProUpdate keyed on TestId and ProInsert.
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                if (ObjectTest.ObjectTestId != -1)
                {
                    Values.Add("TestId", ObjectTest.ObjectTestId, FieldType.None);
                    return Application.Query.ProUpdate(User, RunOption, SqlOption, "Tests", Values, "TestId");
                }
                else
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "Tests", Values, "TestId");
        }
    }

    public static SqlResult DeleteObjectTest(AdvUser User, RunOption RunOption, int ObjectTestId)
    {
        return new SqlResult();
    }

    #endregion
}
