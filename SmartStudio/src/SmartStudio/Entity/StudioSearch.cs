
    /// <summary>
    /// Resolves a search box entry. When ObjectText parses as a number under the user's number
    /// format, it queries ObjectDetails for a non-deleted row with that id. If a row is found, it
    /// opens that detail in a dialog, passing the row's ObjectDetailId and ObjectId. Empty text,
    /// non-numeric text or no matching row all fall through to the general object search page, run
    /// with the same parameters. Example: 42 with a match opens the dialog, and abc goes to the
    /// search.
    /// </summary>
    static class StudioSearch
    {
        public static ActionResult Draw(AdvUser User,
                                        RunOption RunOption,
                                        Parameters BaseDetail)
        {
            decimal ObjectDetailId = 0;
            string TableValue;

            if (!BaseDetail.IsNullOrEmpty("ObjectText"))
            {
                TableValue = BaseDetail["ObjectText"].ToString();

                if (AdvNumber.TryParse(User.NumberFormat(RunOption), TableValue, out ObjectDetailId))
                {
                    using (AdvSql SQL = new AdvSql(SqlSource.Default, "ObjectDetails"))
                    {
                        SQL.Append("ObjectDetailId", TableValue, FieldType.Numeric, "=");
                        SQL.Append("Deleted", false, FieldType.Boolean);

                        using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SQL.SqlOption, SQL.Create()))
                        {
                            if(Data.Read())
                               return JavaScript.ShowDialog("/admin/object/detail/?ObjectDetailId=" + Data["ObjectDetailId"].ToString() + "&ObjectId=" + Data["ObjectId"].ToString(), string.Empty, "0.8", "0.8");
                        }
                    }
                }
            }

            return Application.Run(User, RunOption, "/admin/object/search/", BaseDetail);
        }
    }
