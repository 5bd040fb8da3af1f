/*
 * Registers a "Send" object type and, when it is drawn, sends its compiled template by email or
 * SMS, with message and notification as placeholders that only report OK. Draw builds an AdvObject
 * into RunOption.Object, which the handlers then read for the query, the template, the display
 * flag and the configured events, and it disposes that object once the handler returns. Email
 * renders the query rows through the template into a themed page and mails it, while SMS sends the
 * compiled text to each listed phone or to a configured default number. Both handlers then choose
 * the OnExit or OnError event from the send result.
 */
using System;
using System.DirectoryServices;
using System.Configuration;

public class UltraObjectSend : UltraObject
{
	public UltraObjectSend()
	{
		// Registers Draw as the renderer for this type; the four keys added below match, ignoring
		// case, the structure names Draw switches on.
		var ObjectItem = Application.Objects.Add(UltraObjectType.Send, Draw, "C4244610-1429-4764-849F-2ADD16942281", 4);
		ObjectItem.Add("Email", "");
		ObjectItem.Add("Sms", "");
		ObjectItem.Add("Message", "");
		ObjectItem.Add("Notification", "");
		ObjectItem.Events = new ObjectEvent[] { ObjectEvent.OnLoad, ObjectEvent.OnLoadError, ObjectEvent.OnEnter, ObjectEvent.OnExit, ObjectEvent.OnError };
	}
	public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		// Stored both locally and on RunOption so the handlers can reach it through RunOption,
		// while the finally block still disposes this exact instance.
		AdvObject Object = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
		try
		{
			if (RunOption.Object == null)
			{
				return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Object, Messages.ErrorEmptyData, Suggestions.PleaseControlData);
			}
			// Matching is case-insensitive, and any structure other than email, sms or message
			// falls to SendNotification.
			switch (RunOption.Object.ObjectStructure.ToLower())
			{
				case "email":
					return SendEmail(User, RunOption, BaseDetail);
				case "sms":
					return SendSms(User, RunOption, BaseDetail);
				case "message":
					return SendMessage(User, RunOption, BaseDetail);
				default:
					return SendNotification(User, RunOption, BaseDetail);
			}
		}
		finally
		{
			Object?.Dispose();
		}
	}
	private ActionResult SendEmail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		if (RunOption.Object == null)
		{
			return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Object, Messages.ErrorEmptyData, Suggestions.PleaseControlData);
		}
		// A non-null result from the load step ends the send early and is returned unchanged.
		ActionResult ObjectLoad = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out string BaseAction);
		if (ObjectLoad != null)
		{
			return ObjectLoad;
		}
		AdvData Table = null;
		// The query is optional, and its short codes are compiled against the request details
		// before it runs; without a query Table stays null and the template gets an empty row set.
		if (!string.IsNullOrEmpty(RunOption.Object.ObjectQuery))
		{
			using (SqlOption Sql = new SqlOption(SqlSource.Program))
			{
				Table = User.Query(RunOption).ExecSQL(User, RunOption, Sql, ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectQuery, null, BaseDetail.GetList()));
			}
		}
		ActionResult TempResult;

		using (ActionResult Body = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
		{
			using (JsonList Rows = new JsonArray())
			{
				if (Table != null)
				{
					// Each row becomes a JSON object keyed by column name, and newlines become
					// <br/> so multi-line values keep their breaks in the HTML body, e.g. "a\nb"
					// becomes "a<br/>b".
					while (Table.Read())
					{
						JsonItem Row = Rows.Append("", "");
						Row.Items = new JsonArray();
						for (int Col = 0; Col < Table.Columns.Count; Col++)
						{
							string value = Table[Col].ToString();
							if (value.IndexOf("\n") > -1)
							{
								value = value.Replace("\n", "<br/>");
							}
							Row.Items.Add(Table.Columns[Col], value);
						}
					}
					// Disposed by hand because Table is not held in a using block.
					Table.Dispose();
				}
				using (Ultra Tag = new Ultra(RunOption.Object.ObjectValue.ToString(), RunOption.Object))
				{
					// Turns the JSON rows back into AdvData so the template compiles against
					// tabular data, just as when it reads a query directly.
					using (AdvData Data = JsonCompiler.ToData(User, RunOption, Rows, Rows.Count))
					{
						Body.Append(UltraPage.ShowEmailThemes(User, RunOption, BaseDetail, Tag.Compile(User, RunOption, Data, null, BaseDetail.GetList()), RunOption.Object.ShowPage));
					}
				}
			}
			TempResult = new ActionResult(ResultType.OK);
			ResultType SendType = ResultType.Error;
			// Recipient lookup order is the ToEmail detail, then the Email detail, then the
			// program's base email setting.
			JsonItem EmailTo = RunOption.SelectDetail("ToEmail", null, BaseDetail.GetList());
			if (EmailTo == null)
			{
				EmailTo = RunOption.SelectDetail("Email", null, BaseDetail.GetList());
			}
			if (EmailTo == null)
			{
				if (!User.Program(RunOption).Settings.IsNullOrEmpty(SettingBase.AppBaseEmail))
				{
					using (JsonList EmailParams = new JsonArray())
					{
						EmailParams.Add("EmailAddress", User.Program(RunOption).Settings.Get(SettingBase.AppBaseEmail).ToString());
						EmailParams.Add("EmailTitle", PageHeaderCompiler.GetTitle(User, RunOption));
						EmailParams.Add("EmailText", Body.ToString());
						// An attachment is added only when OnEmailAttach is configured, and the
						// text result of that action becomes the attachment value.
						if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEmailAttach))
						{
							EmailParams.Add("EmailAttach", ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEmailAttach, null, BaseDetail.GetList()).ToString());
						}
						using (AdvEmail Email = new AdvEmail())
						{
							SqlResult Status = Email.SendEmail(User, RunOption, EmailParams);
							TempResult.Append(Status.Note);
							SendType = Status.ResultType;
						}
					}
				}
				else
				{
					// This early return sends nothing and runs neither OnExit nor OnError.
					return new ActionResult("ERROR:Can not Set Base Email");
				}
			}
			else
			{
				using (JsonList EmailParams = new JsonArray())
				{
					EmailParams.Add("EmailAddress", EmailTo.ToString());
					EmailParams.Add("EmailTitle", PageHeaderCompiler.GetTitle(User, RunOption));
					EmailParams.Add("EmailText", Body.ToString());
					if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEmailAttach))
					{
						EmailParams.Add("EmailAttach", ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEmailAttach, null, BaseDetail.GetList()).ToString());
					}
					using (AdvEmail Email = new AdvEmail())
					{
						SqlResult Status = Email.SendEmail(User, RunOption, EmailParams);
						TempResult.Append(Status.Note);
						SendType = Status.ResultType;
					}
				}
			}
			// Success is judged by the send result type: when it is OK the OnExit path runs;
			// otherwise OnError runs when configured.
			if (SendType == ResultType.OK)
			{
				if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit))
				{
					return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList());
				}
			}
			else if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnError))
			{
				return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnError, null, BaseDetail.GetList());
			}
			// When no event handles the outcome, the caller gets the send note appended to an OK
			// result.
			return TempResult;
		}
	}
	private ActionResult SendSms(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		// A base action, when one resolves, replaces the whole send and its result is returned
		// directly.
		string BaseAction = ObjectCompiler.RunActionType(User, RunOption, BaseActions, BaseDetail.GetList(), true);
		if (!string.IsNullOrEmpty(BaseAction))
		{
			return ObjectCompiler.RunAction(User, RunOption, BaseAction, null, BaseDetail.GetList());
		}
		if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEnter))
		{
			// The result of OnEnter is discarded, so it runs only for its side effects before the
			// template is compiled.
			ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEnter, null, BaseDetail.GetList(), true);
		}
		// This OK placeholder is replaced by the compiled template, whose text becomes the SMS
		// body.
		ActionResult TempResult = new ActionResult(ResultType.OK);
		using (Ultra Body = new Ultra(RunOption.Object.ObjectValue.ToString(), RunOption.Object))
		{
			if (!string.IsNullOrEmpty(RunOption.Object.ObjectQuery))
			{
				using (SqlOption Sql = new SqlOption(SqlSource.Program))
				{
					using (AdvData Temp = User.Query(RunOption).ExecSQL(User, RunOption, Sql, ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectQuery, null, BaseDetail.GetList())))
					{
						TempResult = Body.Compile(User, RunOption, Temp, null, BaseDetail.GetList());
					}
				}
			}
			else
			{
				TempResult = Body.Compile(User, RunOption, null, null, BaseDetail.GetList());
			}
		}
		SqlResult Status = new SqlResult();
		JsonItem SmsTo = RunOption.SelectDetail("SmsPhone", null, BaseDetail.GetList());
		if (SmsTo == null)
		{
			if (!User.Program(RunOption).Settings.IsNullOrEmpty(SettingBase.AppBaseSms))
			{
				using (JsonList SmsParams = new JsonArray())
				{
					SmsParams.Add("SmsPhone", User.Program(RunOption).Settings.Get(SettingBase.AppBaseSms).ToString());
					SmsParams.Add("SmsText", TempResult.ToString());
					AdvSms Sms = new AdvSms();
					Status = Sms.SendSms(User, RunOption, SmsParams);
				}
			}
			else
			{
				// With no phone detail and no default setting, it logs and marks ErrorUserInput so
				// the error path below runs.
				Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorDeveloper, "Send", Application.Message(Messages.ErrorNotEnoughParam), User.Message(Messages.ErrorFindItem) + ":SmsPhone");
				Status.ResultType = ResultType.ErrorUserInput;
				Status.Note = "ERROR:" + User.Message(Messages.CheckNumber);
			}
		}
		else
		{
			using (JsonList SmsParams = new JsonArray())
			{
				// SmsPhone may be comma-separated, e.g. "111,222" sends twice; parts are not
				// trimmed, and Status is overwritten on each pass, so only the last number's
				// result decides success.
				string[] items = SmsTo.ToString().Split(',');
				for (int i = 0; i < items.Length; i++)
				{
					SmsParams.Add("SmsPhone", items[i]);
					SmsParams.Add("SmsText", TempResult.ToString());
					AdvSms Sms = new AdvSms();
					Status = Sms.SendSms(User, RunOption, SmsParams);
				}
			}
		}
		if (Status.ResultType != ResultType.OK)
		{
			if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnError))
			{
				// The failure note is added to the details as "Message" so the OnError action can
				// read it.
				BaseDetail.Add("Message", Status.Note);
				return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnError, null, BaseDetail.GetList());
			}
			return new ActionResult("ERROR:" + Status.Note);
		}
		if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit))
		{
			return ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList());
		}
		// Success without an OnExit event returns the literal text "OK".
		return new ActionResult("OK");
	}
	private ActionResult SendMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		// Returns OK without sending anything or running any event.
		return new ActionResult(ResultType.OK);
	}
	private ActionResult SendNotification(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		return new ActionResult(ResultType.OK);
	}
	/// <summary>
	/// Sets the disposed flag once, then always hands off to the base class with true.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
			disposed = true;
		}
		base.Dispose(true);
	}
	public override ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		// Returns an ActionResult holding the Error title text for any input.
		return new ActionResult(User.Title(Titles.Error));
	}
}
