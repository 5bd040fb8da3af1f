/*
 * Implements script-callable functions that all take the same five inputs and return a
 * FunctionResult. Most read positional arguments through FunctionBase.GetValue with a default,
 * then convert data, write files, write log entries, check access, build help HTML, read clipboard
 * notes, or look up element icons. Several of them share RunOption as run state: they store
 * variables in it, set RunStatus, and check DebugMode. When DebugMode is None they return a bare
 * OK status; otherwise they return the text "OK". Most wrap their work in try/catch, log the
 * exception through Application.Savelog and return ErrorInternal with a user-facing message.
 */
using System;
using System.Text;
using System.IO;
using System.Timers;
using System.Runtime.InteropServices;

	public static partial class ShortFunction
	{
        /// <summary>
        /// Functions.ToBinary
        /// </summary>
        public static FunctionResult ToBinary(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
		{
			// Argument 0 is the file path and argument 1 is an optional variable name. Both
			// default to an empty string when the argument is absent.
			string File = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
			string Variable = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");

			try
			{
				// The existence check uses the path after Application.CheckFileUrl. The read below
				// instead maps the raw path, with each "//" collapsed to "/".
				if (Application.Files.Exists(User, RunOption, Application.CheckFileUrl(User, RunOption, File)))
				{
					// The whole file is loaded into memory at once. The hex text built from it is
					// two characters per byte plus the two-character prefix.
					byte[] MyData = System.IO.File.ReadAllBytes(User.Program(RunOption).Files.MapPath(User, File.Replace("//", "/")));

					if (String.IsNullOrEmpty(Variable))
					{
						// BitConverter writes byte pairs separated by dashes, so bytes 0x1F, 0xA0
						// give "1F-A0". Removing the dashes and adding the prefix gives "0X1FA0",
						// which is returned directly when no variable was named.
						return new FunctionResult("0X" + BitConverter.ToString(MyData).Replace("-", ""));
					}
					else
					{
						// When a variable name is given, the hex text is stored in RunOption's
						// variables with type Binary instead of being returned. Later steps of the
						// same run can then read it.
						RunOption.ReplaceVariable(Variable, "0X" + BitConverter.ToString(MyData).Replace("-", ""), FieldType.Binary);
						Application.Savelog(User, RunOption, LogType.Backgrond, ResultType.Successful, "", "ToBinary", "OK");
						// The debug mode only decides the form of the success result: a bare OK
						// status normally, or the visible text "OK" while debugging.
						if (RunOption.DebugMode == DebugMode.None)
						{
							return new FunctionResult(ResultType.OK);

						}
						else
						{
							return new FunctionResult("OK");
						}
					}
				}
				else
				{
					Application.Savelog(User, RunOption, LogType.Backgrond, ResultType.Successful, "", "ToBinary", Application.Message(Messages.ErrorFindFile));
					// A missing file does not throw. It marks the whole run as Warning and returns
					// an error result whose text starts with "ERROR:".
					RunOption.RunStatus = RunStatus.Warning;
					return new FunctionResult(ResultType.ErrorInternal, "ERROR:" + Application.Message(Messages.ErrorFindFile));
				}
			}
			catch (Exception ex)
			{
				Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "ToBinary", "Can Not Convert ToBinary", ex.Message);
				return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
			}
		}

        /// <summary>
        /// Functions.ToFile
        /// </summary>
		public static FunctionResult ToFile(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
		{
			// Argument 0 is the base64 content, argument 1 the target path or the word "temp", and
			// argument 2 a suffix, such as ".pdf", that is used only for temp names.
			string Data = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
			string File = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
			string Type = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");

			string MyFile = File;
			if (String.Equals(File, "temp", StringComparison.OrdinalIgnoreCase))
			{
				// For "temp" in any letter case, the file gets a new GUID name under the user's
				// temp folder, such as <dir>/temp/<guid>.pdf, so repeated calls never reuse a
				// name.
				MyFile = User.Directory(RunOption) + "/temp/" + Guid.NewGuid().ToString() + Type;
			}
			// If the file already exists, nothing is written and the text "File Exist" comes back
			// as an ordinary result, not an error. Callers must inspect the text to notice this.
			if (User.Program(RunOption).Files.Exists(User, RunOption, MyFile))
			{
				return new FunctionResult("File Exist");
			}

			try
			{
				// Base64 decoding happens inside the try, so malformed input ends in the catch
				// block below, the same as a failed write.
				User.Program(RunOption).Files.Write(User, RunOption, MyFile, Convert.FromBase64String(Data), false);
				if (String.Equals(File, "temp", StringComparison.OrdinalIgnoreCase))
				{
					// Only the temp case returns the path, because the caller has no other way to
					// learn the generated name.
					return (new FunctionResult(MyFile));
				}
				else
				{
					if (RunOption.DebugMode == DebugMode.None)
					{
						return (new FunctionResult(ResultType.OK));
					}
					else
					{
						return new FunctionResult("OK");
					}
				}
			}
			catch (Exception ex)
			{
				// At most the first 100 characters of the payload go into the log. The check below
				// also sees this shortened text, so it only inspects those 100 characters.
				if(Data.Length>100)
				{
					Data = Data.Substring(0, 100);
				}
				Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "ToFile" + Application.Message(Messages.ErrorInSaveFile), ex.Message, "Base:" + Data);
				// Input that looks like broken base64 returns "ERROR:DATA": empty, length not a
				// multiple of 4, or containing spaces, tabs or line breaks. For example, a
				// 10-character string gives 10 % 4 = 2 and lands here. Any other failure returns
				// the generic bad-data message.
				if (String.IsNullOrEmpty(Data) || (Data.Length % 4) > 0 || Data.Contains(' ') || Data.Contains('\t') || Data.Contains('\r') || Data.Contains('\n')) 
				{
					return new FunctionResult(ResultType.ErrorInternal, "ERROR:DATA");
				}
				else
				{
					return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorBadData));
				}
			}
		}

        /// <summary>
        /// Functions.Base64 
        /// </summary>
		public static FunctionResult Base64(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
		{
			string Text = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");

			try
			{
				// The text is encoded as UTF-8 and then as base64, so "Hi" (bytes 48 69) becomes
				// "SGk=".
				return new FunctionResult(Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(Text)));
			}
			catch (Exception ex)
			{
				Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "SaveUserLog", "Error in Save user Log", ex.Message);
				return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
			}
		}

        /// <summary>
        /// Functions.ToString
        /// </summary>
		public static FunctionResult ToString(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
		{
			string Base = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");

			try
			{
				// This is the inverse of Base64, so "SGk=" decodes back to "Hi". Input that is not
				// valid base64 throws and is caught below.
				byte[] Data = Convert.FromBase64String(Base);
				return new FunctionResult(UTF8Encoding.UTF8.GetString(Data));
			}
			catch (Exception ex)
			{
				Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "SaveUserLog", "Error in Save user Log", ex.Message);
				return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
			}


		}


        /// <summary>
        /// Functions.console
        /// </summary>
        public static FunctionResult Console(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
        {
            try
            {
                // Lines are appended to LogData while it is in scope. None of its content goes
                // into the returned result, which only signals OK.
                using (ActionResult LogData = new ActionResult(ResultType.OK))
                {
                    // With arguments, only the named items are reported. Without any, the function
                    // dumps the base detail, the data row and the run variables instead.
                    if (Detail != null && Detail.Count > 0)
                    {
                        foreach (JsonItem Item in Detail)
                        {
                            // Each argument name is resolved through RunOption.SelectDetail
                            // against the row and the base detail. A name that cannot be resolved
                            // is written as "Not Found" and does not fail the call.
                            JsonItem MyItem = RunOption.SelectDetail(Item.Name, DataRow, BaseDetail);
                            if (MyItem != null)
                            {
                                // The cast to Object combined with ?. turns a null value into an
                                // empty string after the colon.
                                LogData.Append(Item.Name + ":" + ((Object)MyItem.Value)?.ToString());
                            }
                            else
                            {
                                LogData.Append(Item.Name + ":Not Found");
                            }
                        }
                    }
                    else
                    {
                        if (BaseDetail != null)
                        {
                            LogData.Append("Base Detail");
                            foreach (JsonItem Item in BaseDetail)
                            {
                                LogData.Append(Item.Name + ":" + ((Object)Item.Value)?.ToString());
                            }
                        }
                        if (DataRow != null)
                        {
                            LogData.Append("Data Row");
                            // The loop starts at index 1, so column 0 of the row is never dumped.
                            for (Int32 i = 1; i < DataRow.Count; i++)
                            {
                                LogData.Append(DataRow.Columns[i] + ":" + ((Object)DataRow[i])?.ToString());
                            }
                        }
                        if (RunOption.Variable != null)
                        {
                            LogData.Append("Variable");
                            foreach (JsonItem Item in RunOption.Variable)
                            {
                                LogData.Append(Item.Name + ":" + ((Object)Item.Value)?.ToString());
                            }
                        }
                    }
                    if (RunOption.DebugMode == DebugMode.None)
                    {
                        return new FunctionResult(ResultType.OK);
                    }
                    else
                    {
                        return new FunctionResult("OK");
                    }
                }

            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "SaveProLog", "Error in Save Application Log", ex.Message);
                return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
            }
        }


        /// <summary>
        /// Functions.SaveDbLog
        /// </summary>
        public static FunctionResult SaveDbLog(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
        {
            try
            {
                // The arguments are the log mode (trimmed), the table name, the value list, and a
                // force flag parsed by Code.CheckBoolean.
                String LogMode = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").Trim();
                String TableName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
                String ListValue = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");
                bool Force = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 3, ""));

                // Nothing is written unless the force flag is true. Either way the function still
                // reports success.
                if (Force)
                {
                    UserLogType MyLogType = UserLogType.Active;
                    // Matching ignores letter case and accepts both the short and the "data"
                    // spellings. Any unrecognised mode keeps the Active type.
                    switch (LogMode.ToLower())
                    {
                        case "insertdata":
                        case "insert": MyLogType = UserLogType.InsertData; break;
                        case "updatedata":
                        case "update": MyLogType = UserLogType.UpdateData; break;
                        case "deletedata":
                        case "delete": MyLogType = UserLogType.DeleteData; break;
                    }
                    Application.SaveDbLog(User, RunOption, MyLogType, TableName, ListValue, 1);                    

                }
                if (RunOption.DebugMode == DebugMode.None)
                {
                    return new FunctionResult(ResultType.OK);
                }
                else
                {
                    return new FunctionResult("OK");
                }

            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "SaveDbLog", "Error in Save db Log", ex.Message);
                return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
            }
        }

        /// <summary>
        /// Functions.SaveUserLog
        /// </summary>
        public static FunctionResult SaveUserLog(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
        {
            try
            {
                String LogMode = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").Trim();
                String Data = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");

                UserLogType MyLogType = UserLogType.Active;
                // Only "login", in any letter case, maps to Login. Every other value, including an
                // empty one, becomes Unknown, so the Active default is always overwritten.
                if (LogMode.ToLower() == "login")
                {
                    MyLogType = UserLogType.Login;
                }
                else
                {
                    MyLogType = UserLogType.Unknown;
                }

                // Only the log type and the data text are passed; the three middle fields are sent
                // as empty strings.
                UserHandler.SaveLog(User, RunOption, MyLogType, "", "", "", Data);
                if (RunOption.DebugMode == DebugMode.None)
                {
                    return new FunctionResult(ResultType.OK);
                }
                else
                {
                    return new FunctionResult("OK");
                }

            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "SaveUserLog", "Error in Save user Log", ex.Message);
                return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
            }
        }

        /// <summary>
        /// Functions.SaveProLog
        /// </summary>
        public static FunctionResult SaveProLog(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
        {
            try
            {
                String LogMode = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").Trim();
                String Seprator = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
                String Data = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");

                // The default is Info. "error", "warning" and "debug", in any letter case,
                // override it; any other mode stays Info.
                LogType MyLogType = LogType.Info;
                switch (LogMode.ToLower())
                {
                    case "error": MyLogType = LogType.Error; break;
                    case "warning": MyLogType = LogType.Warning; break;
                    case "debug": MyLogType = LogType.Debug; break;
                }
                // The entry is saved under the fixed title "ManualLog", with argument 1 and
                // argument 2 passed as the last two fields.
                Application.Savelog(User, RunOption, MyLogType, ResultType.Successful, "ManualLog", Seprator, Data);
                if (RunOption.DebugMode == DebugMode.None)
                {
                    return new FunctionResult(ResultType.OK);
                }
                else
                {
                    return new FunctionResult("OK");
                }

            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "SaveProLog", "Error in Save Application Log", ex.Message);
                return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
            }
        }


        /// <summary>
        /// functions.Access
        /// </summary>
        public static FunctionResult Access(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
		{
			string Action = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");

			// The result is the text form of whatever CheckAccess returns for the given action
			// name.
			return new FunctionResult(User.Program(RunOption).CheckAccess(User, RunOption, Action).ToString());
		}

        /// <summary>
        /// functions.help
        /// </summary>
        public static FunctionResult Help(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Argument 0 defaults to "help", so a call without arguments describes this function
            // itself.
            string fn = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "help");
            string fl = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
            string fd = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");

            // Application.Functions is looked up by name. When no function is found, the not-found
            // message is returned as an ordinary text result rather than an error.
            var Fun = Application.Functions[fn];
            if (Fun != null)
            {
                // The container div is keyed by the function id. It holds the function note, then
                // one child div per parameter in the form "Name:Type:Hint".
                using var AspHtml = new HtmlTag(Fun.ApplicationFunctionId.ToString(), "div", "");
                AspHtml.InnerHtml.Append(Fun.FunctionNote);
                foreach (var p in Fun.Params)
                {
                    var d = AspHtml.Add(Fun.ApplicationFunctionId.ToString(), "div");
                    d.InnerHtml.Append(p.Name + ":" +p.Type+":"+p.Hint);
                }

                Uri Url = new Uri("https://docs.portal.example/functions/" + fn);
                using AdvWeb Web = new AdvWeb();
                // An external documentation page is fetched with a 60-second timeout. It is
                // appended only when the load succeeds, so a failed request still yields the local
                // help.
                var WR = Web.Load(User, RunOption, Url, "", TimeSpan.FromSeconds(60), BaseDetail);
                if (WR.ResultType == ResultType.OK)
                {
                    var d = AspHtml.Add(Fun.ApplicationFunctionId.ToString(), "div");
                    d.InnerHtml.Append(WR.ToString());
                }
                // The HTML tree is rendered with the run's DrawOption together with the current
                // row and base detail.
                return new FunctionResult(AspHtml.Draw(User, RunOption, RunOption.DrawOption, DataRow, BaseDetail));

            }
            return new FunctionResult(User.Message(Messages.ErrorNotFindAction));
        }

        /// <summary>
        /// functions.comment
        /// </summary>
        public static FunctionResult Comment(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // All arguments are ignored and an OK status is returned.
            return new FunctionResult(ResultType.OK);
        }

        /// <summary>
        /// Read clipboard item
        /// </summary>
        public static FunctionResult Clipboard(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
        {
            string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
            
            // Paging from position 0 with size 1 limits the query to a single note, selected by
            // the ClipBoard note type and the given name.
            using var Paging = new SqlPaging(0, 1);
            using var MyData = UserHandler.Notes(User, RunOption, Paging, UserNoteType.ClipBoard, Name);
            if (MyData != null)
            {
                if (MyData.Read())
                {
                    // Only the NoteText column of the first matching row is returned.
                    return new FunctionResult(MyData["NoteText"].ToString());
                }
                else
                {
                    // When no row matches, the query's own result type is passed back unchanged.
                    return new FunctionResult(MyData.SqlResult.ResultType);
                }
            }
            else
            {
                return new FunctionResult(ResultType.ErrorInternal);
            }
        }

        /// <summary>
        /// functions.Element value of element
        /// </summary>
        public static FunctionResult Element(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
        {
            string Id = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
            string Type = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");

            // The id must parse as an Int32. Non-numeric input returns the ErrorEnoughColumn
            // message.
            if (Int32.TryParse(Id, out Int32 vId))
            {
                var JE = Elements.getById(vId);
                if (JE != null)
                {
                    // "icon", in any letter case, is the only supported type. Any other type
                    // returns the bad-data message even when the element exists.
                    if(Type.ToLower()== "icon")
                    {
                        return new FunctionResult(JE.Icon);
                    }
                    else
                    {
                        return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorBadData));
                    }
                }
                else
                {
                    return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorNotFindItem));
                }
            }
            else
            {
                return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorEnoughColumn));
            }

        }

    }
