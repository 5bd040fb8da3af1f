/*
 * Sends an SMS through one of the application's registered message providers and records every
 * attempt in the logs.SmsLogs table. SendSms checks the request, picks a provider by name or falls
 * back to the first registered one, and sends the text. It then always calls Save, which updates
 * an existing log row when an SmsLogId is given or inserts a new one otherwise. Check only reports
 * whether the sender, username and password settings are all filled in.
 */
using SmartPlatform;
using System;
using System.Net.Mail;

public class AdvSms : Disposable
{
	public long ErrorCode = -1;

	public bool SaveSms;
	/// <summary>
	/// Returns false as soon as any one of the three SMS settings is empty. SendSms does not call
	/// it.
	/// </summary>
	public bool Check()
	{
		if (Application.Settings.IsNullOrEmpty(SettingBase.AppSmsSender)) return false;
		if (Application.Settings.IsNullOrEmpty(SettingBase.AppSmsUsername)) return false;
		if (Application.Settings.IsNullOrEmpty(SettingBase.AppSmsPassword)) return false;
		return true;
	}

	public string Number;
	public string User;
	public string Pass;

	/// <summary>
	/// The Status column takes Result.Note, and Sended is true only when Result succeeded, so
	/// failed sends are stored too.
	/// </summary>
	public SqlResult Save(AdvUser User, RunOption RunOption, string SmsLogId, string SmsPhone, string SmsText, SqlResult Result)
	{
		using (JsonList items = new JsonObject())
		{
			items.Add("SmsPhone", SmsPhone, FieldType.Sql4000);
			items.Add("SmsText", SmsText, FieldType.Sql4000);
			items.Add("Status", Result.Note);
			items.Add("ReceiveDate", AdvDate.ToString(User.Zone, CalendarType.Miladi), FieldType.DateTimeTz);
			items.Add("Sended", Result.ResultType == ResultType.Successfull, FieldType.Bool);
			if (User != null)
			{
				items.Add("UserId", User.UserId.ToString(), FieldType.UInt64);
			}
			items.Add("Deleted", false, FieldType.Bool);

			using (SqlOption opt = new SqlOption(SqlSource.Platform))
			{
				opt.LogSave = User.CheckUser();
				// With an id, the existing row keyed by SmsLogId is updated. Without one, a new
				// row is inserted and the insert result is returned as is.
				if (!string.IsNullOrEmpty(SmsLogId))
				{
					items.Add("SmsLogId", SmsLogId, FieldType.Int);
					var res = User.Business(RunOption).Query().ProUpdate(User, RunOption, opt, "logs.SmsLogs", items, "SmsLogId");
					if (res.ResultType == ResultType.Successfull)
					{
						// The update result is rebuilt to carry the row id, e.g. SmsLogId "42"
						// gives a successful result with id 42.
						return new SqlResult(ResultType.Successfull, Convert.ToInt64(SmsLogId), "");
					}
					else
					{
						return res;
					}
				}
				else
				{
					return User.Business(RunOption).Query().ProInsert(User, RunOption, opt, "logs.SmsLogs", items, "SmsLogId");
				}
			}
		}
	}

	/// <summary>
	/// Returns the log-save result when sending succeeds, otherwise the send error.
	/// </summary>
	public SqlResult SendSms(AdvUser User, RunOption RunOption, JsonList BaseDetail)
	{
		ActionMessage note;
		// SmsPhone and SmsText are required; if either is missing, an error is logged and
		// ErrorNotEnoughParam with id -1 is returned before anything is sent or saved.
		if (Application.CheckParam(BaseDetail, new string[] { "SmsPhone", "SmsText" }, out note)== false)
		{
			Application.Savelog(User, RunOption, LogType.Error, ResultType.SmsSenderError, Application.Title(Titles.SmsSender),  Application.Message(Messages.Error), Application.Message(Messages.ErrorNotEnoughParam) + note.Note.ToString());
			return new SqlResult(ResultType.ErrorNotEnoughParam, -1, "ERROR:" + User.Message(Messages.ErrorNotEnoughParam) + " " + note.Note.ToString());
		}
		// SmsLogId and Provider are optional and become empty strings when absent.
		string SmsLogId = BaseDetail["SmsLogId"] != null ? BaseDetail["SmsLogId"].ToString() : "";
		string Provider = BaseDetail["Provider"] != null ? BaseDetail["Provider"].ToString() : "";

		AdvSms sms = new AdvSms();
		sms.SaveSms = true;

		using (JsonList items = new JsonArray())
		{
			items.Add("SmsPhone", BaseDetail["SmsPhone"].ToString());
			items.Add("SmsText", BaseDetail["SmsText"].ToString());
			items.Add("SaveSms", "true");

			SqlResult SmsResult = new SqlResult();
			if (Application.MessageProviders != null)
			{
				MessageProvider prdr = null;
				// An empty Provider, or a name the lookup returns null for, falls back to the
				// first registered provider.
				if (!string.IsNullOrEmpty(Provider))
				{
					prdr = Application.MessageProviders[Provider];
				}
				if (prdr == null)
				{
					prdr = Application.MessageProviders.First();
				}

				ActionResult res = prdr.ProviderAction(User, RunOption, items);
				if (res.ResultType == ResultType.Successfull)
				{
					SmsResult = new SqlResult(ResultType.Successfull, "");
				}
				else
				{
					SmsResult = new SqlResult(ResultType.ErrorSmsService, res.ToString());
				}
			}
			else
			{
				// With no providers at all, the result is ErrorNotEnoughParam with the
				// service-not-found message, and the attempt is still saved below.
				SmsResult.ResultType = ResultType.ErrorNotEnoughParam;
				SmsResult.Note = "ERROR:" + User.Message(Messages.ErrorFindService);
			}

			// Runs whether or not the send succeeded, so each attempt that passes the parameter
			// check leaves a log row.
			SqlResult InsertRecord = sms.Save(User, RunOption, SmsLogId, BaseDetail["SmsPhone"].ToString(), BaseDetail["SmsText"].ToString(), SmsResult);

			// A failed save is only logged; when the send itself failed, the caller still gets the
			// send error.
			if (InsertRecord.ResultType != ResultType.Successfull)
			{
				Application.Savelog(User, RunOption, LogType.ErrorSql, ResultType.SmsSenderError, Titles.SmsSender, Code.Message(InsertRecord.ResultType), InsertRecord.Note);
			}

			if (SmsResult.ResultType == ResultType.Successfull)
			{
				return InsertRecord;
			}
			else
			{
				return SmsResult;
			}
		}
	}
	protected override void Dispose(bool disposing)
	{
		if (!this.disposed)
		{
			this.disposed = true;
		}
		base.Dispose(true);
	}

}
