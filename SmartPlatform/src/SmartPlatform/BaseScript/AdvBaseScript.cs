/*
 * Declares delegate types that fix the signatures of script hooks. The file holds no logic, and
 * any method whose parameters and return type match can be assigned to one of them. Most take the
 * current AdvUser and a RunOption first and a JsonList named BaseDetail last, with hook-specific
 * arguments such as a data row, path, formula or paging between them. Return types differ by hook,
 * including ActionResult, AdvData, SqlResult, FunctionResult and JsonList, and the caller decides
 * how each result is used.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using SmartPlatform.Models;
using static System.Net.Mime.MediaTypeNames;

namespace SmartPlatform.BaseScript
{
	public delegate AdvData BaseData(AdvUser User, RunOption RunOption, JsonList BaseDetail);

	/// <summary>
	/// Unlike most hooks here, it gets no user or run option, only Parameters and a field name, and
	/// it returns a string.
	/// </summary>
	public delegate string BaseDrawCell(Parameters BaseDetail, string FieldName);

	public delegate FunctionResult BaseFormula(AdvUser User, RunOption RunOption, string Formula, string Number, JsonList BaseDetail);

	public delegate SqlResult BaseLayout(AdvUser User, RunOption RunOption, UserDashboard Board, JsonList BaseDetail);

	/// <summary>
	/// Takes its extra detail as Parameters rather than the JsonList most hooks use. BaseOnPage
	/// does the same.
	/// </summary>
	public delegate ActionResult BaseOnApplication(AdvUser User, RunOption RunOption, ActionItem ActItem, Parameters BaseDetail);

	public delegate void BaseOnData(AdvUser User, RunOption RunOption, Ultra Ultra, AdvDataRow DataRow, JsonList BaseDetail);

	/// <summary>
	/// Takes a connection string and data version but, unlike most hooks, no BaseDetail, and it
	/// returns an AdvQueryBase.
	/// </summary>
	public delegate AdvQueryBase BaseOnDataBase(AdvUser User, RunOption RunOption, string ConnectionString, string DataVersion);

	public delegate AdvData BaseOnDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail);

	public delegate AdvData BaseOnDetail(AdvUser User, RunOption RunOption, Ultra UltraSection, AdvDataRow DataRow, JsonList BaseDetail);

	public delegate JsonList BaseOnDraw(AdvUser User, RunOption RunOption, ObjectItem Item, AdvDataRow DataRow, JsonList BaseDetail);

	public delegate JsonList BaseOnDrawRow(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail);

	/// <summary>
	/// Gets only a title and a message, with no user or run option.
	/// </summary>
	public delegate ActionResult BaseOnError(string Title, string Message);

	public delegate FunctionResult BaseOnFunction(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail);

	/// <summary>
	/// Like BaseOnSecurity, it gets only the user and the run option.
	/// </summary>
	public delegate InitialResult BaseOnInitial(AdvUser User, RunOption RunOption);

	public delegate ActionResult BaseOnMenu(AdvUser User, RunOption RunOption, string ShortCode, AdvDataRow DataRow, JsonList BaseDetail);

	public delegate ActionResult BaseOnPage(AdvUser User, RunOption RunOption, Parameters BaseDetail);

	public delegate UltraItem BaseOnParser(AdvUser User, RunOption RunOption, string DetailString, JsonList BaseDetail);

	public delegate ActionResult BaseOnRequest(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string Path, JsonList BaseDetail);

	public delegate SqlResult BaseOnResult(AdvUser User, RunOption RunOption, JsonList BaseDetail);

	public delegate ActionResult BaseOnRun(AdvUser User, RunOption RunOption, JsonList BaseDetail);

	public delegate ActionResult BaseOnSection(AdvUser User, RunOption RunOption, Ultra UltraSection, AdvDataRow DataRow, JsonList BaseDetail);

	public delegate SecurityResult BaseOnSecurity(AdvUser User, RunOption RunOption);

	public delegate FunctionResult BaseOnShort(AdvUser User, RunOption RunOption, string ShortCode, AdvDataRow DataRow, JsonList BaseDetail);

	public delegate ActionResult BaseOnShowPage(AdvUser User, RunOption RunOption, string Html);

	public delegate string BaseOnString(AdvUser User, RunOption RunOption, string DetailString, JsonList BaseDetail);

	public delegate TaskResult BaseOnTask(AdvUser User, RunOption RunOption, BaseTaskInfo Task, JsonList BaseDetail);

	public delegate ActionResult BaseOnThumbnail(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail);

	public delegate SqlResult BaseOnTransfer(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail);

	public delegate ActionResult BaseOnUltra(AdvUser User, RunOption RunOption, UltraItem UltraItem, JsonList BaseDetail);

	public delegate ActionResult BaseOnUltraFunction(AdvUser User, RunOption RunOption, Ultra Base, UltraItem UltraItem, FunctionDetail FunctionDetail, AdvDataRow DataRow, JsonList BaseDetail);

	/// <summary>
	/// Gets the raw bytes along with the path and returns an ActionMessage rather than an
	/// ActionResult.
	/// </summary>
	public delegate ActionMessage BaseOnValidateMedia(AdvUser User, RunOption RunOption, string Path, byte[] Bytes);

	public delegate string BaseOnValidationDirectory(AdvUser User, RunOption RunOption, string Directory);

	/// <summary>
	/// Gets both the detail list and an existing AdvData, and returns an AdvData.
	/// </summary>
	public delegate AdvData BaseOnWhile(AdvUser User, RunOption RunOption, JsonList Detail, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail);
}
