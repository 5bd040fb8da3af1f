using System;


namespace SmartPlatform
{
    public static class JsonCompiler
    {
        /// <summary>
        /// Parse Json text and convert it to AdvData
        /// </summary>
        /// <param name="User">UserData</param>
        /// <param name="RunOption">Run Option</param>
        /// <param name="Json">Data in Json Format</param>
        /// <returns>Converted Data to AdvData</returns>
        public static AdvData ParserData(AdvUser User, RunOption RunOption, String Json)
        {
            // Parse failures give a null list plus a message, which becomes the error text of the
            // returned data.
            JsonList MyJson = JsonParser.Parser(Json, User.NumberFormat(RunOption), out ActionMessage Message);
            if(MyJson!=null)
            {
                // The whole parsed list is used, since its own count is passed as the maximum.
                return ToData(User, RunOption, MyJson, MyJson.Count);
            }
            else
            {
                return new AdvData(ResultType.ErrorInternal, -1, Message.Note.ToString());
            }
        }

        /// <summary>
        /// Convert a JsonList to AdvData
        /// </summary>
        /// <param name="User">UserData</param>
        /// <param name="RunOption">Run Option</param>
        /// <param name="Data">JsonList to convert</param>
        /// <param name="MaxDataCount">Maximum Data Count, that can be used</param>
        /// <returns>Converted Data to AdvData</returns>
        public static AdvData ToData(AdvUser User, RunOption RunOption, JsonList Data, int MaxDataCount)
        {
            try
            {
                if (Data != null)
                {
                    AdvData DD = new AdvData(new AdvDataTable(Data, MaxDataCount));
                    DD.SqlResult.ResultType = ResultType.OK;
                    return DD;
                }
                else
                {
                    AdvData DD = new AdvData();
                    DD.SqlResult.ResultType = ResultType.NotFound;
                    return DD;
                }
            }
            catch (Exception ex)
            {
                // Conversion errors are logged and returned as an ErrorInternal result instead of
                // being rethrown.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Successful, Titles.Data, Messages.ErrorConvertData, ex.Message);
                AdvData DD = new AdvData();
                DD.SqlResult.ResultType = ResultType.ErrorInternal;
                return DD;
            }
        }

        /// <summary>
        /// It reads AdvData and returns its rows as a Json array
        /// </summary>
        /// <param name="Data">Data that need to convert</param>
        /// <param name="ShowList">Items to write in each row</param>
        public static Json ToJson(AdvUser User, RunOption RunOption, AdvData Data, JsonList ShowList)
        {
            Json MyJson = new Json();
            MyJson.Type = DataType.Array;
            if (!Data.Empty())
            {
                while (Data.Read())
                {
                    JsonItem Item = MyJson.Add("", null);
                    Item.Type = DataType.Object;
                    Item.Items = new JsonArray();
                    foreach (var Column in ShowList)
                    {
                        var MyName = Column.ToString();
                        if (!String.IsNullOrEmpty(MyName))
                        {
                            // A column value holding both '[' and ']' is treated as a short code
                            // and compiled against the current row; otherwise it is read as a
                            // column name.
                            if (MyName.Contains('[') && MyName.Contains(']'))
                            {
                                Item.Items.Add(Column.Name, ShortCodes.Compile(User, RunOption, MyName, null, Data.RowToDetail()));
                            }
                            else if (Data[MyName] != null)
                            {
                                Item.Items.Add(Column.Name, Data[MyName].ToString());
                            }
                        }
                        else
                        {
                            Item.Items.Add(Column.Name, null);

                        }
                    }
                }
            }
            return MyJson;
        }

        /// <summary>
        /// Returns an empty Json array
        /// </summary>
        public static Json ToJson(AdvUser User, RunOption RunOption, AdvData Data)
        {
            Json MyJson = new Json();
            MyJson.Type = DataType.Array;
            return MyJson;
        }

    }
}
