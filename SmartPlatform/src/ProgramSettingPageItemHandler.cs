/*
 * Reads, validates, writes and counts the items that belong to program setting pages in the
 * platform database. Every read goes through Application.Query and returns either a raw AdvData
 * reader or, in LoadItems and GetByCode, ProgramSettingPageItem objects built from its rows. Save
 * checks the name and refuses a name already used on the same page before it chooses between
 * update and insert. Most queries skip rows whose Deleted flag is set, but LoadByProgram and Load
 * do not.
 */
using System.Text;
using System.Web;
using System.Data;
using System.IO;

using Smart;


using SmartPlatform;

public class ProgramSettingPageItemHandler {
	public ProgramSettingPageItemHandler() {
	}

	/// <summary>
	/// Collects the items of every page whose ProgramId matches, using a subquery on
	/// ProgramSettingPages. Deleted items are not filtered out here. When Application.ReadyQuery
	/// fails, it returns an AdvData that carries DatabaseNotOpen and -1 and runs no query.
	/// </summary>
	internal static AdvData LoadByProgram(AdvUser User, RunOption RunOption, int ProgramId) {
		AdvData ADRet;
		if (Application.ReadyQuery(User, RunOption)) {
			using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) {
				ADRet = Application.Query.ExecSQL(User, RunOption, SqlOption, "select  * from ProgramSettingPageItems where ProgramSettingPageId in (Select ProgramSettingPageId from ProgramSettingPages where ProgramId=" + ProgramId.ToString() + ")");
			}
		} else {
			return new AdvData(ResultType.DatabaseNotOpen, -1, "Cannot open Database");
		}
		return ADRet;
	}

	/// <summary>
	/// Looks up at most one row by id, whether or not that row is marked deleted.
	/// </summary>
	public static AdvData Load(AdvUser User, RunOption RunOption, int ProgramSettingPageItemId) {
		using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) {
			return Application.Query.ExecSQL(User, RunOption, SqlOption, "select top 1 * from ProgramSettingPageItems where ProgramSettingPageItemId=" + ProgramSettingPageItemId.ToString());
		}
	}

	public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramSettingPageId) {
		using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) {
			return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramSettingPageItems where (ProgramSettingPageId=" + ProgramSettingPageId.ToString() + ")and(Deleted=0)");
		}
	}

	/// <summary>
	/// Runs the same query as Loads but reads every row into a list, so the reader is disposed
	/// before the list is returned.
	/// </summary>
	public static ProgramSettingPageItems LoadItems(AdvUser User, RunOption RunOption, int ProgramSettingPageId) {
		using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) {
			using (AdvData ADItems = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramSettingPageItems where (ProgramSettingPageId=" + ProgramSettingPageId.ToString() + ")and(Deleted=0)")) {
				ProgramSettingPageItems ItemList = new ProgramSettingPageItems();
				while (ADItems.Read()) {
					ItemList.Add(new ProgramSettingPageItem(ADItems.RowToDetail()));
				}
				return ItemList;
			}
		}
	}

	/// <summary>
	/// The checks run in a fixed order. An empty name gives ArgumentWrong, a name rejected by
	/// Code.CheckName gives UnknowError, and a page id of zero or less also gives UnknowError.
	/// </summary>
	public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramSettingPageItem Item) {
		if (string.IsNullOrEmpty(Item.ItemName)) {
			return new SqlResult(ResultType.ArgumentWrong, User.Message(Messages.ErrorNameIsEmpty));
		} else if (!Code.CheckName(Item.ItemName)) {
			return new SqlResult(ResultType.UnknowError, User.Message(Messages.ErrorNameIsNotValid));
		} else if (Item.ProgramSettingPageId <= 0) {
			return new SqlResult(ResultType.UnknowError, User.Message(Messages.ErrorNoValidate));
		}
		SqlResult SRetID;
		// The duplicate test ignores case: both the stored name and the new name are lowered
		// before they are compared.
		StringBuilder ExistWhere = new StringBuilder(@"and(lower(ItemName)=" + Code.Quote(Item.ItemName.ToLower(), "'") + ")");
		// When an existing item is being edited, its own row is left out, so saving it again under
		// its current name does not count as a duplicate.
		if (Item.ProgramSettingPageItemId != 0) {
			ExistWhere.Append("and(ProgramSettingPageItemId<>" + Item.ProgramSettingPageItemId.ToString() + ")");
		}

		using (SqlOption SO = new SqlOption(SqlSource.Platform)) {
			// Any non-empty id returned by the scalar means another live item on the same page
			// already has this name, and Save stops with ExistData.
			if (!string.IsNullOrEmpty(User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SO, "Select ProgramSettingPageItemId from ProgramSettingPageItems where (ProgramSettingPageId=" + Item.ProgramSettingPageId.ToString() + ")and(Deleted=0)" + (ExistWhere == null ? null : ExistWhere.ToString()), "ProgramSettingPageItemId").Result.ToString())) {
				return new SqlResult(ResultType.ExistData, User.Message(Messages.ErrorExistData));
			}
		}

		using (JsonList JM = new JsonArray()) {
			if (string.IsNullOrEmpty(Item.ItemCode)) {
				// This changes the caller's Item, so the generated code stays on the object after
				// Save returns.
				Item.ItemCode = Code.GetGuid();
			}
			JM.Add("ProgramSettingPageId", Item.ProgramSettingPageId, FieldType.Number);
			JM.Add("ItemTypeId", ((int)(Item.ItemType)).ToString(), FieldType.Number);
			JM.Add("ItemCode", Item.ItemCode, FieldType.QuoteString);
			JM.Add("ItemName", Item.ItemName, FieldType.QuoteString);
			JM.Add("ItemTitle", Item.ItemTitle, FieldType.QuoteString);
			JM.Add("ItemData", Item.ItemData, FieldType.QuoteString);
			JM.Add("ItemDefault", Item.ItemDefault, FieldType.QuoteString);
			JM.Add("Deleted", "false", FieldType.Boolean);
			using (SqlOption SO = new SqlOption(SqlSource.Platform)) {
				// Ids 0 and -1 both lead to an insert, and any other id updates that row. An id of
				// -1 still adds the exclusion clause above, but that does not affect which branch
				// runs here.
				if (Item.ProgramSettingPageItemId != 0 && Item.ProgramSettingPageItemId != -1) {
					JM.Add("ProgramSettingPageItemId", Item.ProgramSettingPageItemId.ToString(), FieldType.Where);
					SRetID = User.Business(RunOption).Query().ProUpdate(User, RunOption, SO, "ProgramSettingPageItems", JM, "ProgramSettingPageItemId");
				} else {
					SRetID = User.Business(RunOption).Query().ProInsert(User, RunOption, SO, "ProgramSettingPageItems", JM, "ProgramSettingPageItemId");
				}
			}
		}

		return SRetID;
	}

	public static SqlResult Delete(AdvUser User, RunOption RunOption, int ProgramSettingPageItemId) {
		using (SqlOption SO = new SqlOption(SqlSource.Platform)) {
			using (JsonList JM = new JsonArray()) {
				JM.Add("ProgramSettingPageItemId", ProgramSettingPageItemId, FieldType.Where);

				// Passes only the key to ProDelete. Unlike the other methods, it does not set the
				// Deleted flag itself.
				return Application.Query.ProDelete(User, RunOption, SO, "ProgramSettingPageItems", JM, "ProgramSettingPageItemId");
			}
		}
	}

	/// <summary>
	/// Returns the number of live items on the page as text, for example "3". It returns "-1"
	/// whenever the scalar query does not report Successfull.
	/// </summary>
	public static string Count(AdvUser User, RunOption RunOption, int ProgramSettingPageId) {
		using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) {
			SqlResult SR = Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select Count(1)as ACount from ProgramSettingPageItems where (ProgramSettingPageId=" + ProgramSettingPageId.ToString() + ")and(Deleted=0)", "ACount");
			if (SR.ResultType == ResultType.Successfull) {
				return SR.Result.ToString();
			}
		}
		return "-1";
	}

	/// <summary>
	/// Matches on an exact ItemCode among live items only. It returns the first match, or null when
	/// nothing matches.
	/// </summary>
	internal static ProgramSettingPageItem GetByCode(AdvUser User, RunOption RunOption, string ItemCode) {
		using (AdvSql AdvSql = new AdvSql(SqlSource.Platform, "ProgramSettingPageItems")) {
			AdvSql.Append("ItemCode", ItemCode, FieldType.QuoteString, "=");
			AdvSql.Append("Deleted", false, FieldType.Boolean);
			using (AdvData AD = Application.Query.ExecSQL(User, RunOption, AdvSql.SqlOption, AdvSql.Create())) {
				if (AD.Read()) {
					return new ProgramSettingPageItem(AD.RowToDetail());
				} else {
					return null;
				}
			}
		}
	}
}
