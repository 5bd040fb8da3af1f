/*
 * Reads object categories through the application-level query. Load returns every category row of
 * the user's current program that is not deleted. GetByCode and GetCode turn a category code into
 * its ObjectCategoryId and back, using a scalar query built with AdvSql that skips deleted rows. A
 * failed lookup returns 0 or an empty string; it does not throw.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

public static class ObjectCategoryControl {

	public static AdvData Load(AdvUser User, RunOption RunOption) {
		using (SqlOption oOption=new SqlOption()) {
			return Application.Query.ExecSQL(User,RunOption,oOption,"Select * from ObjectCategories where (Deleted=0)and(ProgramId=" + User.Program(RunOption).ProgramId + ")");
		}
	}

	internal static int GetByCode(AdvUser User, RunOption RunOption, string CategoryCode) {
		using (AdvSql oSql=new AdvSql("ObjectCategories")) {
			oSql.Output="ObjectCategoryId";
			oSql.Append("CategoryCode",CategoryCode,FieldType.nvarchar);
			oSql.Append("Deleted",false,FieldType.Boolean);
			SqlResult oResult=Application.Query.ExecSQLScaler(User,RunOption,oSql.SqlOption,oSql.Create(),"ObjectCategoryId");
			if (oResult.ResultType==ResultType.Success) {
				// Only a Success result is converted. No match and a failed query both give 0, so
				// callers should treat 0 as "no category".
				return (int)oResult.ResultId;
			} else {
				return 0;
			}
		}
	}

	internal static string GetCode(AdvUser User, RunOption RunOption, int ObjectCategoryId) {
		using (AdvSql oSql=new AdvSql("ObjectCategories")) {
			oSql.Output="CategoryCode";
			oSql.Append("ObjectCategoryId",ObjectCategoryId,FieldType.Integer,"=");
			oSql.Append("Deleted",false,FieldType.Boolean);
			SqlResult oResult=Application.Query.ExecSQLScaler(User,RunOption,oSql.SqlOption,oSql.Create(),"CategoryCode");
			if (oResult.ResultType==ResultType.Success) {
				return oResult.ToString();
			} else {
				return string.Empty;
			}
		}
	}
}
