/*
 * Returns the help entries of one object as JSON. The object is found either by name within the
 * user's current program or directly by id, and a supplied id wins. Both the help path and the
 * boarding path are mapped to this same handler, so both return the HelpType 1 entries.
 */
using System;

internal static class ServiceHelp
{
    #region Initial
    public static void Initial()
    {
        Application.AddService("platform.ServiceHelp", "ServiceHelp", (BaseOnPage)_ServiceHelp, new ActionType[] { ActionType.Base, ActionType.Hidden }, "/services/help/");
        Application.AddService("platform.ServiceBoarding", "ServiceBoarding", (BaseOnPage)_ServiceHelp, new ActionType[] { ActionType.Base, ActionType.Hidden }, "/services/boarding/");
    }
    #endregion

    #region Service Help
    private static ActionResult _ServiceHelp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ObjectId = string.Empty;
        #region Get ObjectId
        using (SqlOption SqlCon = new SqlOption(SqlSource.Platform))
        {
            if (BaseDetail["ObjectName"] != null)
            {
                // The name lookup is limited to the user's current program and to non-deleted
                // objects.
                ObjectId = User.Business(RunOption)
                            .Query()
                                .ExecSQLScaler(User, RunOption, SqlCon, "Select ObjectId from Objects where (ObjectName=N" + Code.Quote(BaseDetail["ObjectName"].ToString(), "'") + ")and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")and(Deleted=0)", "ObjectId")
                                    .Result.ToString();
            }
            // A supplied ObjectId replaces any id found by name.
            if (BaseDetail["ObjectId"] != null)
            {
                ObjectId = BaseDetail["ObjectId"].ToString();
            }
            if (string.IsNullOrEmpty(ObjectId))
            {
                // Returned when neither parameter gives an id, or when the name matched no object.
                return new(User.Message(Messages.ErrorNotEnoughParam));
            }
            using (AdvData HelpData = User.Business(RunOption)
                                            .Query()
                                                .ExecSQL(User, RunOption, SqlCon, "Select * from ObjectHelpsInfo where (Deleted=0)and(HelpType=1)and(ObjectId=" + Code.Quote(ObjectId, "'") + ")"))
            {
                using (Parameters textData = new Parameters())
                {
                    textData.Add("PageType", "ServiceHelp");
                    textData.Add("PageTitle", User.Title(Titles.Help));
                    // Items has to be typed as an array with an empty list before rows are
                    // appended to it; with no help rows it is returned empty.
                    JsonItem mainItem = textData.Add("Items", null);
                    mainItem.Type = DataType.Array;
                    mainItem.Items = new JsonArray();
                    while (HelpData.Read())
                    {
                        #region Create Json
                        // Each help row becomes an unnamed JSON object holding its title and note.
                        JsonItem valuesItem = mainItem.Items.Append("", null);
                        valuesItem.Type = DataType.Json;
                        valuesItem.Items = new JsonArray();
                        valuesItem.Items.Add("Title", HelpData["HelpTitle"].ToString());
                        valuesItem.Items.Add("Value", HelpData["HelpNote"].ToString());
                        #endregion
                    }
                    return new(DetailCompiler.SaveToJson(textData, DataType.Json, '\"'));
                }
            }
        }
        #endregion
    }
    #endregion
}
