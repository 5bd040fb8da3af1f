/*
 * Stores and queries rows of the Tasks table on the platform source. Ids and order columns are
 * passed through SafeId and SafeColumn before they are joined into SQL text. Save inserts or
 * updates a task and converts its dates to Gregorian. The two Update overloads set or clear
 * LastDate, Delete only sets Deleted to 1, and the reads leave out deleted tasks.
 */
using System;
using System.Data;
using System.Web;
using System.Text.RegularExpressions;

using Smart;

using SmartPlatform;

public static class ProgramTaskHandler {
	/// <summary>
	/// Text that parses as a long comes back unchanged, for example "42" gives "42". Anything else,
	/// such as null or "12abc", becomes "0", which selects the row with TaskId 0.
	/// </summary>
	private static string SafeId(object Value) {
		long Id;
		return long.TryParse(Convert.ToString(Value), out Id) ? Id.ToString() : "0";
	}

	/// <summary>
	/// Accepts only identifier-like names made of letters, digits, underscores, dots and brackets.
	/// Anything else falls back to TaskId, for example "Name desc" because it contains a space.
	/// </summary>
	private static string SafeColumn(string Column) {
		return (Column != null && Regex.IsMatch(Column, @"^[A-Za-z_][A-Za-z0-9_\.\[\]]*$")) ? Column : "TaskId";
	}

	public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramTask Item) {
		using (JsonList JM = new JsonArray()) {
			// A ProgramId of Code.UserProgram (a new ProgramTask's) means the task belongs to the
			// user's current program.
			if (Item.ProgramId != Code.UserProgram) {
				JM.Add("ProgramId", Item.ProgramId, FieldType.Number);
			} else {
				JM.Add("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Number);
			}
			JM.Add("TaskName", Item.TaskName);
			JM.Add("TaskAction", Item.TaskAction);
			JM.Add("TaskType", Item.TaskType, FieldType.Number);
			JM.Add("OccurDay", Item.OccurDay);
			JM.Add("OccurTime", Item.OccurTime, FieldType.Time);
			// StartDate and EndDate are parsed in the user's calendar type and written back as
			// Gregorian dates in the user's zone.
			JM.Add("StartDate", AdvDate.ToString(User.Zone, CalendarType.Gregorian, AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), Item.StartDate, out ActionMessage StartMessage), false), FieldType.Date);
			JM.Add("EndDate", AdvDate.ToString(User.Zone, CalendarType.Gregorian, AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), Item.EndDate, out ActionMessage EndMessage), false), FieldType.Date);
			JM.Add("Deleted", "false", FieldType.Boolean);

			using (SqlOption SO = new SqlOption(SqlSource.Platform)) {
				// Only -1 marks a new task. Any other id, including 0, updates the row with that
				// id.
				if (Item.TaskId == -1) {
					// NoQuote passes the expression through as SQL, so LastDate starts one day
					// before the database server's current time.
					JM.Add("LastDate", "dateadd(day,-1,getdate())", FieldType.NoQuote);
					SqlResult SRID = Application.Query.ProInsert(User, RunOption, SO, "Tasks", JM, "TaskId");
					// The new id is written back onto Item, so the caller can use it after the
					// insert.
					Item.TaskId = (int)SRID.ResultId;
					return SRID;
				} else {
					JM.Add("TaskId", Item.TaskId.ToString(), FieldType.Where);
					return Application.Query.ProUpdate(User, RunOption, SO, "Tasks", JM, "TaskId");
				}
			}
		}
	}

	public static void Update(AdvUser User, RunOption RunOption, string TaskId) {
		using (SqlOption SQLO = new SqlOption(SqlSource.Platform)) {
			// Stamps the task's LastDate with the current server time. Deleted tasks are updated
			// too, unlike the other overload.
			User.Business(RunOption).Query().RunSQL(User, RunOption, SQLO, "Update top(1) Tasks set LastDate = getdate() where (TaskId=" + SafeId(TaskId) + ")");
		}
	}

	public static SqlResult Update(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		using (SqlOption SQLO = new SqlOption(SqlSource.Platform)) {
			// Clears LastDate on one live task.
			return User.Business(RunOption).Query().RunSQL(User, RunOption, SQLO, "Update top(1) Tasks set LastDate=NULL where (Deleted=0)and(TaskId=" + SafeId(BaseDetail["TaskId"]) + ")");
		}
	}

	public static AdvData Load(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		SqlOption SQLO = new SqlOption(SqlSource.Platform);
		return User.Business(RunOption).Query().ExecSQL(User, RunOption, SQLO, "Select top 1 * from Tasks where (TaskId=" + SafeId(BaseDetail["TaskId"]) + ")and(Deleted = 0)");
	}


	public static SqlResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		SqlOption SQLO = new SqlOption(SqlSource.Platform);
		// Marks the task deleted rather than removing the row, so the reads below stop returning
		// it.
		return User.Business(RunOption).Query().RunSQL(User, RunOption, SQLO, "Update Tasks Set Deleted = 1  where TaskId=" + SafeId(BaseDetail["TaskId"]));
	}

	public static AdvData Loads(AdvUser User, RunOption RunOption, Parameters BaseDetail, int PageIndex, ActionResult Query, string OrderBy) {
		SqlOption SQLO = new SqlOption(SqlSource.Platform);
		using (SqlPaging SP = new SqlPaging(PageIndex, Application.MaxRowCount)) {
			// Query is inserted as raw SQL after the Deleted filter, so it must start with its own
			// "and" clause. Results come back newest first by the checked column, with
			// Application.MaxRowCount rows per page.
			return User.Business(RunOption).Query().ExecSQL(User, RunOption, SQLO, SP, "Select * from Tasks where (Deleted=0)" + Query + " Order by " + SafeColumn(OrderBy) + " desc");
		}
	}


	public static AdvData Loads(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
		SqlOption SQLO = new SqlOption(SqlSource.Platform);
		return User.Business(RunOption).Query().ExecSQL(User, RunOption, SQLO, "Select * from Tasks where (TaskId=" + SafeId(BaseDetail["TaskId"]) + ")and(Deleted=0)");
	}
}
