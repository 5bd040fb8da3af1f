/*
 * Serves the quick access page for one object, where each group's right to view, insert, edit or
 * delete that object is shown and can be saved, deleted or cleared in place. ShowQuick dispatches
 * on the action read from the request; with no action it loads the object, merges each group's
 * current access into the group rows and draws them as one grid with a back link. Save and delete
 * read per-row fields suffixed with the row index, for example CanView_3 for Index 3, while clear
 * works on plain ObjectId and GroupId parameters. Every write path checks the caller's Edit or
 * Delete right before touching data.
 */
using System;
using SmartPlatform;

public static class ManageAccessQuick
{
	// Url for the object page
	//
	private static string BaseUrl = "/admin/access/quick/";

	///////////////////////////////////////////////////////////////
	// ShowQuick function(s)
	//
	public static ActionResult ShowQuick(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
	{
		// Read action
		//
		string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
		// Any action other than save, delete or clear, including none, falls through to drawing
		// the page below.
		if (ActionType == "save")
		{
			return SaveQuickAccess(User, RunOption, BaseDetail, ProgramId);
		}
		else if (ActionType == "delete")
		{
			return DeleteQuickAccess(User, RunOption, BaseDetail, ProgramId);
		}
		else if (ActionType == "clear")
		{
			return ClearQuickAccess(User, RunOption, BaseDetail, ProgramId);
		}

		// Get the data
		//
		using (AdvData ObjectData = ObjectHandler.GetData(User, RunOption, BaseDetail, ProgramId))
		{
			// When no object row is read, the else branch logs the request and shows a note
			// instead of the grid.
			if (ObjectData.Read())
			{
				// Get the data from Groups 
				//
				using (AdvData DataAccess = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true))
				{
					// With no groups the merge is skipped and the grid is drawn from DataAccess as
					// loaded.
					if (DataAccess != null && DataAccess.Count > 0)
					{
						// A ProgramId stored on the object overrides the one passed in for every
						// group lookup below.
						if (ObjectData["ProgramId"] != null && int.TryParse(ObjectData["ProgramId"].ToString(), out var ObjectProgramId))
						{
							ProgramId = ObjectProgramId;
						}

						// Query for the access for the ObjectId
						//
						foreach (var DataRow in DataAccess)
						{
							// Rows whose GroupId is not an int are skipped and keep only their
							// group columns.
							if (int.TryParse(DataRow["GroupId"].ToString(), out int GroupId))
							{
								// Access is looked up per group against the object's row, so each
								// grid row shows one group's rights on this object.
								var DynRow = ManageAccess.ObjectAccess(User, RunOption, ObjectData.Table.Row, GroupId, ProgramId, BaseDetail);
								if ((DynRow != null) && (DynRow.Columns != null) && (DynRow.Columns.Count > 0))
								{
									// Combine the result with dynamic table
									foreach (var item in DynRow.Columns)
									{
										// Every returned column is added to the group row, so the
										// grid sees group fields and access fields side by side.
										DataRow.Add(item, DynRow[item]);
									}
								}
							}
						}
					}

					// Draw the page
					//
					using (var PageDetail = new AdvObjectItem("Access", ComponentType.Page))
					{
						PageDetail.Items = new AdvObjectItems();
						using (var Paging = new UltraPaging(false, 0, "", "", "", 0))
						{
							PageDetail.Items.Add(ManageAccess.AccessGrid(User, RunOption, Paging, DataAccess, false));
						}

						// The compiled grid is appended to a success result, which ShowPage then
						// wraps with the title and back link.
						var Result = new ActionResult(ResultType.Success);
						Result.Append(ElementCompiler.Compile(User, RunOption, PageDetail, RunOption.DrawOption, BaseDetail.GetList()));

						// Data loaded, update the header
						RunOption.Page.Header.SetTitle(ObjectData["ObjectTitle"].ToString());

						using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.DrawGroup))
						{
							PageLinks.Items = new AdvObjectItems();
							var BackButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Url);
							// The back link prefers the object's own url, then an act query built
							// from its name (name Orders gives "/?act=Orders"), and only then the
							// quick access base url.
							if (!ObjectData.IsNullOrEmpty("ObjectUrl"))
							{
								BackButton.Action = User.CreateUrl(RunOption, ObjectData["ObjectUrl"].ToString());
							}
							else if (!ObjectData.IsNullOrEmpty("ObjectName"))
							{
								BackButton.Action = User.CreateUrl(RunOption, "/?act=" + ObjectData["ObjectName"].ToString());
							}
							else
							{
								BackButton.Action = User.CreateUrl(RunOption, BaseUrl);
							}
							BackButton.Title = new(User.Title(Titles.Back_to_list));
							BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");

							return UltraPage.ShowPage(User, RunOption, "/admin/access/quick/", User.Title(Titles.Access), Result, "Access", "", "", PageLinks, BaseDetail);
						}
					}
				}
			}
			else
			{
				// The request parameters are saved to the log as JSON before the note page is
				// shown.
				Application.Savelog(User, RunOption, LogType.Error, ResultType.Invalid_object_or_object_is_disabled, Titles.Access, Messages.Program_denied_to_admin, RunOption.SaveToJson(User, BaseDetail));
				
				using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.DrawGroup))
				{
					PageLinks.Items = new AdvObjectItems();
					var BackButton = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Url);
					BackButton.Action = User.CreateUrl(RunOption, BaseUrl);
					BackButton.Title = new(User.Title(Titles.Back_to_list));
					BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");				

					return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Access), UltraPage.ShowNote(User, RunOption, ResultType.No_results_were_found, Titles.Access, Messages.Program_denied_to_admin, new Enum[] { Suggestions.Check_logs }, "", ""), "Access", "", "", PageLinks, BaseDetail);
				}
			}

		}
	}

	///////////////////////////////////////////////////////////////
	// SaveQuickAccess function(s)
	//
	public static ActionResult SaveQuickAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
	{
		// Check permission
		if (!RunOption.CheckAccess(User, AccessRole.Edit))
		{
			// Log the error
			Application.Savelog(User, RunOption, LogType.Warning, ResultType.Invalid_object_or_object_is_disabled, "SaveAccess", Application.Message(Messages.Program_denied_to_users), "User:" + User.UserId.ToString());

			// Show error message
			return new ActionResult(User.Message(Messages.Program_denied_to_users) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.Program_denied_to_users), "")?.ToString());
		}

		// Get the index
		if (BaseDetail["Index"] != null && int.TryParse(BaseDetail["Index"].ToString(), out int Index))
		{
			// Check the objects
			int GroupId = -1;
			// A non-empty plain GroupId wins over the indexed GroupId_<Index>; if neither is set
			// GroupId stays -1 and the request is refused below.
			if (!BaseDetail.IsNullOrEmpty("GroupId"))
			{
				// A value that is not an int makes TryParse set GroupId to 0, not -1, so it passes
				// the missing parameter check.
				int.TryParse(BaseDetail["GroupId"].ToString(), out GroupId);
			}
			else if (BaseDetail["GroupId_" + Index.ToString()] != null)
			{
				int.TryParse(BaseDetail["GroupId_" + Index.ToString()].ToString(), out GroupId);
			}

			// ObjectId follows the same order as GroupId: the plain key first, then
			// ObjectId_<Index>.
			int ObjectId = -1;
			if (!BaseDetail.IsNullOrEmpty("ObjectId"))
			{
				int.TryParse(BaseDetail["ObjectId"].ToString(), out ObjectId);
			}
			else if (BaseDetail["ObjectId_" + Index.ToString()] != null)
			{
				int.TryParse(BaseDetail["ObjectId_" + Index.ToString()].ToString(), out ObjectId);
			}

			if (GroupId == -1 || ObjectId == -1)
			{
				return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.Missing_parameter), "").Append(User.Message(Messages.Missing_parameter));
			}

            // Check is it's a program
            var ActionMap = Application.Actions.GetByObjectId(ObjectId);
            // When the object's action map lists it as a program with no owning program, the
            // access is saved with ProgramId 0 instead of the one given.
            if ((ActionMap != null) && (ActionMap.ActType != null) && (Array.IndexOf(ActionMap.ActType, ActionType.Program) != -1) && (ActionMap.ActProgram == 0))
            {
                // Programs will not check for Program ID
                ProgramId = 0;
            }

            // Save value
            using (var DynUserAccess = new UserAccess())
			{
				// The group id is stored in the UserId field of the access record.
				DynUserAccess.UserId = GroupId;
				DynUserAccess.ObjectId = ObjectId;
				DynUserAccess.ProgramId = ProgramId;
				// Each flag comes from its indexed field, so Index 2 reads CanView_2, and
				// Code.CheckBoolean turns the text into a bool.
				DynUserAccess.CanView = Code.CheckBoolean(BaseDetail["CanView_" + Index.ToString()].ToString());
				DynUserAccess.CanInsert = Code.CheckBoolean(BaseDetail["CanInsert_" + Index.ToString()].ToString());
				DynUserAccess.CanEdit = Code.CheckBoolean(BaseDetail["CanEdit_" + Index.ToString()].ToString());
				DynUserAccess.CanDelete = Code.CheckBoolean(BaseDetail["CanDelete_" + Index.ToString()].ToString());

				var SQLResult = UserAccessHandler.SaveAccess(User, RunOption, DynUserAccess);

				// Rules are saved only when the access record itself saved successfully.
				if (SQLResult.ResultType == ResultType.Success)
				{
					// Save the rules
					for (var x = 0; x < BaseDetail.Count; x++)
					{
						// Get the key/value pair from the dictionary
						if (BaseDetail[x].Name.StartsWith("Rule"))
						{
							// A key such as Rule_7_Limit with GroupId 7 is passed on as Limit;
							// keys that start with Rule but lack that prefix are passed unchanged.
							SQLResult = UserAccessHandler.SaveRules(User, RunOption, GroupId, BaseDetail[x].Name.Replace("Rule_" + GroupId.ToString() + "_", ""), BaseDetail[x].ToString(), BaseDetail.GetList());
						}
					}
				}

				// After the loop SQLResult holds the last rule save's result when any rule keys
				// exist, otherwise the access save's result.
				if (SQLResult.ResultType == ResultType.Success)
				{
					return new ActionResult(User.Message(Messages.Saved) + JavaScript.ShowNotice(User, LogType.Delete, Titles.Saved, Messages.Saved, "", "")?.ToString());
				}
				// The message text comes from the result type, while the notice is built from the
				// full result.
				return new ActionResult(User.Message(Code.Message(SQLResult.ResultType)) + JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.Error, SQLResult)?.ToString());
			}
		}
		return new ActionResult(User.Message(Messages.Invalide_parameter) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Missing), User.Message(Messages.Invalide_parameter), "")?.ToString());
	}

	///////////////////////////////////////////////////////////////
	// DeleteQuickAccess function(s)
	//
	public static ActionResult DeleteQuickAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
	{
		// Check permission
		if (!RunOption.CheckAccess(User, AccessRole.Delete))
		{
			// Log the error
			Application.Savelog(User, RunOption, LogType.Warning, ResultType.Permission_denied, "SaveAccess", Application.Message(Messages.No_permission_to_delete), "User:" + User.UserId.ToString());

			// Show error message
			return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.No_permission_to_delete), "");
		}

		if (BaseDetail["Index"] != null && int.TryParse(BaseDetail["Index"].ToString(), out int Index))
		{
			// Delete needs the indexed ObjectId_<Index> and, unlike save, does not fall back to a
			// plain ObjectId.
			if (BaseDetail["ObjectId_" + Index.ToString()] != null && int.TryParse(BaseDetail["ObjectId_" + Index.ToString()].ToString(), out int ObjectId))
			{
				// Check the object
				using (AdvData DataRow = ObjectHandler.GetData(User, RunOption, ObjectId))
				{
					if (DataRow.Read())
					{
						// A non-numeric GroupId_<Index> leaves GroupId at 0 for the lookup.
						int.TryParse(BaseDetail["GroupId_" + Index.ToString()].ToString(), out int GroupId);
						// The access id is found from object, group and program, then deleted by
						// that id in the same single-entry JSON form the detail page uses.
						var sUserAccessId = UserAccessHandler.GetUserAccessId(User, RunOption, ObjectId, GroupId, ProgramId).Result.ToString();

						// Delete the access
						using (JsonList DynObj = new JsonArray())
						{
							DynObj.Add("UserAccessId", sUserAccessId);
							UserAccessHandler.Delete(User, RunOption, DynObj);
						}

						// The outcome of Delete is not inspected, so this notice follows whenever
						// the object row was read.
						return new ActionResult(User.Message(Messages.Deleted) + JavaScript.ShowNotice(LogType.Delete, User.Title(Titles.Saved), User.Message(Messages.Deleted), "")?.ToString());
					}
				}
				// Reached when the object id does not load an object.
				return new ActionResult(User.Message(Messages.Error_delete) + JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Error), User.Message(Messages.Error_delete), "")?.ToString());
			}
			return new ActionResult(User.Message(Messages.Invalide_parameter) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.Invalide_parameter), "")?.ToString());
		}
		return new ActionResult(User.Message(Messages.Invalide_parameter) + JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Missing), User.Message(Messages.Invalide_parameter), "")?.ToString());
	}

	///////////////////////////////////////////////////////////////
	// ClearQuickAccess function(s)
	//
	public static ActionResult ClearQuickAccess(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
	{
		// Check permission
		if (!RunOption.CheckAccess(User, AccessRole.Delete))
		{
			// Log the error
			Application.Savelog(User, RunOption, LogType.Warning, ResultType.Invalid_object_or_object_is_disabled, "SaveAccess", Application.Message(Messages.No_permission_to_delete), "User:" + User.UserId.ToString());

			// Show error message
			return JavaScript.ShowNotice(User, LogType.Critical, Titles.Error, Messages.No_permission_to_delete, "", "");
		}

		// Check values
		if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "ObjectId", "GroupId" }, out ActionMessage ActionMessage))
		{
			// ActionMessage.Note carries the check's details into the notice.
			return JavaScript.ShowNotice(User, LogType.Error, Titles.Missing, Messages.Invalide_parameter, ActionMessage.Note.ToString(), "");
		}

		// Access entries and then rules are removed by the ObjectId value alone; GroupId only has
		// to be present for the check above.
		var DynObj = BaseDetail["ObjectId"].ToString();
		var SQLResult = UserAccessHandler.Delete(User, RunOption, DynObj);

		// Rules are removed only after the access delete succeeded, so a failed access delete
		// leaves them in place.
		if (SQLResult.ResultType == ResultType.Success)
		{
			// Also remove the rules
			SQLResult = UserRuleHandler.Delete(User, RunOption, DynObj);
		}

		if (SQLResult.ResultType == ResultType.Success)
		{
			return new ActionResult(User.Message(Messages.Saved) + JavaScript.ShowNotice(User, LogType.Delete, Titles.Saved, Messages.Saved, "", "")?.ToString());
		}

		return new ActionResult(User.Message(Messages.Missing_parameter) + JavaScript.ShowNotice(User, RunOption, LogType.Warning, Titles.Error, SQLResult)?.ToString());
		
	}
}
