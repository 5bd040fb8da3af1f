/*
 * Compares two ApplicationInfoDto snapshots with the CompareNetObjects library and turns the
 * result into the AdvCompare shape. The constructor runs the deep comparison. It then groups the
 * differences by the runtime type of the object holding them, writing one summary entry per kind
 * into Differences and putting the affected objects into DifferencesObject.Upsert. Finally it
 * copies each member-level difference into Modifies. A second AnalyzeDifferences overload fills
 * the same structures from insert and delete sets supplied by the caller, and also uses
 * DeleteData. ToDifferenceData renders the Differences summary as table rows.
 */
using KellermanSoftware.CompareNetObjects;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

public class AdvCompareApplication : AdvCompare
{
	/// <summary>
	/// Used whenever the caller passes no config: the comparison ignores case, has no limit on
	/// differences and skips the key fields and ClassCode listed below, so two records that differ
	/// only in those identifiers count as equal.
	/// </summary>
	static readonly ComparisonConfig DefaultConfig = new ComparisonConfig
	{
		ActualName = "BaseValue",
		ExpectedName = "DescValue",
		CaseSensitive = false,
		Caching = true,
		AutoClearCache = true,
		CompareChildren = true,
		MaxDifferences = int.MaxValue,
		IgnoreMissingFields = false,
		IgnoreMissingProperties = false,
		MembersToIgnore =
		[
			"ApplicationSettingId","ApplicationId","ApplicationBeginId","ApplicationClassId","ApplicationFunctionId",
			"ApplicationManifestId","ObjectTagId","ApplicationRoleId","ObjectCategoryId","ApplicationParameterId",
			"ApplicationIconId","ApplicationStartId","ClassCode"
		]
	};
	/// <summary>
	/// Objects behind the differences, split into those to write (Upsert) and those to remove
	/// (DeleteData); the constructor fills only Upsert.
	/// </summary>
	public AnalyzedData DifferencesObject = new AnalyzedData();

	public AdvCompareApplication() : base()
	{
	}

	public AdvCompareApplication(ApplicationInfoDto Base, ApplicationInfoDto Desc, ComparisonConfig? config = null) : base()
	{
		// A caller-supplied config replaces DefaultConfig entirely, including its ignore list.
		var compareLogic = new CompareLogic { Config = config ?? DefaultConfig };
		// Base becomes Object1 (reported as BaseValue) and Desc becomes Object2 (reported as
		// DescValue).
		var result = compareLogic.Compare(Base, Desc);
		Console.WriteLine(result.DifferencesString);

		// Differences gets one summary entry per object kind here, while Modifies below gets one
		// entry per differing member; the two lists hold different things.
		AnalyzeDifferences(result);

		this.AreEqual = result.AreEqual;
		var (resultItem, resultCount) = ConvertCompareResult(this.Modifies,result);
		// The count is the length of Modifies after appending, so it counts member-level
		// differences, not the per-kind summaries.
		this.CountOfDifferences = resultCount;

		// Clears the comparer's cache once the results have been copied out.
		compareLogic.ClearCache();
	}

	static (AdvCompareItems, int) ConvertCompareResult(AdvCompareItems modifies, ComparisonResult? compareResult)
	{
		if (compareResult == null )
			return (modifies, 0);

		foreach ( var item in compareResult.Differences )
		{
			// Strips the parent path and its dot. With PropertyName "FunctionList[2].Name" and
			// ParentPropertyName "FunctionList[2]" (15 characters), Substring(16) gives "Name"; a
			// difference with no parent keeps its full path.
			var fieldName = item.PropertyName.Substring(item.ParentPropertyName.Length > 0 ? item.ParentPropertyName.Length + 1  : 0) ?? "Error";
			modifies.Add(new AdvCompareItem(fieldName, item.Object1Value, item.Object2Value));
		}

		// Returns the total size of modifies, which includes any items it already held before this
		// call.
		return (modifies, modifies.Count);
	}

	public AdvData ToDifferenceData(AdvUser User, RunOption RunOption)
	{
		var data = new AdvData();
		var rowCount = 0;
		try
		{
			// Iterates the per-kind summaries built by AnalyzeDifferences, so each row is a kind
			// name with its count in BaseValue and an empty DescValue, numbered from 0.
			foreach (var item in Differences)
			{
				var row = new AdvDataRow();
				row.Add("Index", rowCount++);
				// The column key is spelled FiledName; renaming it changes the table shape that
				// readers of this data see.
				row.Add("FiledName", item.FieldName);
				row.Add("BaseValue", item.BaseValue);
				row.Add("DescValue", item.DescValue);
				data.Table.Add(row);
			}
			data.SqlResult.ResultType = ResultType.Success;
		}
		catch (Exception ex)
		{
			// On an exception the failure is logged and returned as an error result, and any rows
			// added before it stay in the table.
			Application.Savelog(User, RunOption, LogType.Error, 0, string.Empty, Application.Message(Messages.ErrorConvertData), ex.Message);
			data.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
		}
		return data;
	}

	void AnalyzeDifferences(ComparisonResult? differencesSource )
	{
		// A difference belongs to a kind when the type name of its base-side parent object matches
		// exactly. There is no Distinct, so a FunctionDto with two differing members is counted
		// twice and added to Upsert twice.
		var functions = differencesSource.Differences
			.Where(x => x.ParentObject1.GetType().Name == "FunctionDto")
			.Select(x => x.ParentObject1)
			.ToList().Cast<FunctionDto>().ToList();

		if (functions.Count > 0)
		{
			// The summary stores the count in the base value and an empty string in the desc
			// value.
			Differences.Add(new AdvCompareItem("Functions", functions.Count, ""));
			this.DifferencesObject.Upsert.FunctionList.AddRange(functions);
		}

		var classes = differencesSource.Differences
			.Where(x => x.ParentObject1.GetType().Name == "ClassDto")
			.Select(x => x.ParentObject1)
			.ToList().Cast<ClassDto>()
			.ToList();

		if (classes.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Classes", classes.Count, ""));
			this.DifferencesObject.Upsert.Classes.AddRange(classes);
		}

		var settings = differencesSource.Differences
				.Where(x => x.ParentObject1.GetType().Name == "SettingDto")
				.Select(x => x.ParentObject1)
				.ToList().Cast<SettingDto>().ToList();

		if (settings.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Settings", settings.Count, ""));
			this.DifferencesObject.Upsert.SettingList.AddRange(settings);
		}

		// The same filter-and-record step repeats for each remaining kind, and the order of these
		// blocks sets the order of the Differences entries.
		var appInfo = differencesSource.Differences
				.Where(x => x.ParentObject1.GetType().Name == "AppInfoDto")
				.Select(x => x.ParentObject1)
				.ToList().Cast<AppInfoDto>().ToList();

		if (appInfo.Count > 0)
		{
			Differences.Add(new AdvCompareItem("AppInfo", appInfo.Count, ""));
			this.DifferencesObject.Upsert.AppInfoList.AddRange(appInfo);
		}

		var begins = differencesSource.Differences
				.Where(x => x.ParentObject1.GetType().Name == "ApplicationBeginDto")
				.Select(x => x.ParentObject1)
				.ToList().Cast<ApplicationBeginDto>().ToList();

		if (begins.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Begin", begins.Count, ""));
			this.DifferencesObject.Upsert.BeginList.AddRange(begins);
		}

		var role = differencesSource.Differences
				.Where(x => x.ParentObject1.GetType().Name == "RoleDto")
				.Select(x => x.ParentObject1)
				.ToList().Cast<RoleDto>().ToList();

		if (role.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Role", role.Count, ""));
			this.DifferencesObject.Upsert.RoleList.AddRange(role);
		}

		var start = differencesSource.Differences
				.Where(x => x.ParentObject1.GetType().Name == "StartDto")
				.Select(x => x.ParentObject1)
				.ToList().Cast<StartDto>().ToList();

		if (start.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Start", start.Count, ""));
			this.DifferencesObject.Upsert.StartList.AddRange(start);
		}

		var icons = differencesSource.Differences
				.Where(x => x.ParentObject1.GetType().Name == "IconDto")
				.Select(x => x.ParentObject1)
				.ToList().Cast<IconDto>().ToList();

		if (icons.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Icon", icons.Count, ""));
			this.DifferencesObject.Upsert.IconList.AddRange(icons);
		}

		var parameters = differencesSource.Differences
				.Where(x => x.ParentObject1.GetType().Name == "ParameterDto")
				.Select(x => x.ParentObject1)
				.ToList().Cast<ParameterDto>().ToList();

		if (parameters.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Parameters", parameters.Count, ""));
			this.DifferencesObject.Upsert.ParameterList.AddRange(parameters);
		}

		var manifests = differencesSource.Differences
				.Where(x => x.ParentObject1.GetType().Name == "ManifestDto")
				.Select(x => x.ParentObject1)
				.ToList().Cast<ManifestDto>().ToList();

		if (manifests.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Manifest", manifests.Count, ""));
			this.DifferencesObject.Upsert.ManifestList.AddRange(manifests);
		}

		var tags = differencesSource.Differences
				.Where(x => x.ParentObject1.GetType().Name == "TagDto")
				.Select(x => x.ParentObject1)
				.ToList().Cast<TagDto>().ToList();

		if (tags.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Tag", tags.Count, ""));
			this.DifferencesObject.Upsert.TagList.AddRange(tags);
		}

		var categories = differencesSource.Differences
				.Where(x => x.ParentObject1.GetType().Name == "ObjectCategoryDto")
				.Select(x => x.ParentObject1)
				.ToList().Cast<ObjectCategoryDto>().ToList();

		if (categories.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Category", categories.Count, ""));
			this.DifferencesObject.Upsert.ObjectCategoryList.AddRange(categories);
		}
	}

	/// <summary>
	/// Fills the same summary entries and DifferencesObject from sets the caller has already split
	/// into inserts and deletes, without running a comparison. A kind is recorded when either side
	/// is non-empty; inserts go to Upsert and deletes to DeleteData.
	/// </summary>
	public void AnalyzeDifferences(ApplicationInfoDto insertData, ApplicationInfoDto deleteData)
	{
		if (insertData.FunctionList.Count > 0 || deleteData.FunctionList.Count > 0)
		{
			// The count sums both sides: 3 inserted and 1 deleted function give a Functions entry
			// of 4.
			Differences.Add(new AdvCompareItem("Functions", insertData.FunctionList.Count + deleteData.FunctionList.Count, ""));
			this.DifferencesObject.Upsert.FunctionList.AddRange(insertData.FunctionList);
			this.DifferencesObject.DeleteData.FunctionList.AddRange(deleteData.FunctionList);
		}
		if (insertData.SettingList.Count > 0 || deleteData.SettingList.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Settings", insertData.SettingList.Count + deleteData.SettingList.Count, ""));
			this.DifferencesObject.DeleteData.SettingList.AddRange(deleteData.SettingList);
			this.DifferencesObject.Upsert.SettingList.AddRange(insertData.SettingList);
		}
		if (insertData.AppInfoList.Count > 0 || deleteData.AppInfoList.Count > 0)
		{
			Differences.Add(new AdvCompareItem("AppInfo", insertData.AppInfoList.Count + deleteData.AppInfoList.Count, ""));
			this.DifferencesObject.Upsert.AppInfoList.AddRange(insertData.AppInfoList);
			this.DifferencesObject.DeleteData.AppInfoList.AddRange(deleteData.AppInfoList);
		}
		if (insertData.BeginList.Count > 0 || deleteData.BeginList.Count > 0)
		{
			this.DifferencesObject.Upsert.BeginList.AddRange(insertData.BeginList);
			this.DifferencesObject.DeleteData.BeginList.AddRange(deleteData.BeginList);
			Differences.Add(new AdvCompareItem("Begin", insertData.BeginList.Count + deleteData.BeginList.Count, ""));
		}
		if (insertData.RoleList.Count > 0 || deleteData.RoleList.Count > 0)
		{
			this.DifferencesObject.DeleteData.RoleList.AddRange(deleteData.RoleList);
			this.DifferencesObject.Upsert.RoleList.AddRange(insertData.RoleList);
			Differences.Add(new AdvCompareItem("Role", insertData.RoleList.Count + deleteData.RoleList.Count, ""));
		}
		if (insertData.StartList.Count > 0 || deleteData.StartList.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Start", insertData.StartList.Count + deleteData.StartList.Count, ""));
			this.DifferencesObject.Upsert.StartList.AddRange(insertData.StartList);
			this.DifferencesObject.DeleteData.StartList.AddRange(deleteData.StartList);
		}
		if (insertData.IconList.Count > 0 || deleteData.IconList.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Icon", insertData.IconList.Count + deleteData.IconList.Count, ""));
			this.DifferencesObject.Upsert.IconList.AddRange(insertData.IconList);
			this.DifferencesObject.DeleteData.IconList.AddRange(deleteData.IconList);
		}
		if (insertData.ParameterList.Count > 0 || deleteData.ParameterList.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Parameters", insertData.ParameterList.Count + deleteData.ParameterList.Count, ""));
			this.DifferencesObject.Upsert.ParameterList.AddRange(insertData.ParameterList);
			this.DifferencesObject.DeleteData.ParameterList.AddRange(deleteData.ParameterList);
		}
		if (insertData.ManifestList.Count > 0 || deleteData.ManifestList.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Manifest", insertData.ManifestList.Count + deleteData.ManifestList.Count, ""));
			this.DifferencesObject.Upsert.ManifestList.AddRange(insertData.ManifestList);
			this.DifferencesObject.DeleteData.ManifestList.AddRange(deleteData.ManifestList);
		}
		if (insertData.TagList.Count > 0 || deleteData.TagList.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Tag", insertData.TagList.Count + deleteData.TagList.Count, ""));
			this.DifferencesObject.Upsert.TagList.AddRange(insertData.TagList);
			this.DifferencesObject.DeleteData.TagList.AddRange(deleteData.TagList);
		}
		// Classes come after tags here, whereas the constructor path records them second; the
		// order of Differences is the row order in ToDifferenceData.
		if (insertData.Classes.Count > 0 || deleteData.Classes.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Classes", insertData.Classes.Count + deleteData.Classes.Count, ""));
			this.DifferencesObject.Upsert.Classes.AddRange(insertData.Classes);
			this.DifferencesObject.DeleteData.Classes.AddRange(deleteData.Classes);
		}
		if (insertData.ObjectCategoryList.Count > 0 || deleteData.ObjectCategoryList.Count > 0)
		{
			Differences.Add(new AdvCompareItem("Category", insertData.ObjectCategoryList.Count + deleteData.ObjectCategoryList.Count, ""));
			this.DifferencesObject.Upsert.ObjectCategoryList.AddRange(insertData.ObjectCategoryList);
			this.DifferencesObject.DeleteData.ObjectCategoryList.AddRange(deleteData.ObjectCategoryList);
		}
	}
}

/// <summary>
/// Pairs the objects to insert or update with those to delete; both start as empty DTOs, so callers
/// can AddRange into their lists directly.
/// </summary>
public class AnalyzedData
{
	public ApplicationInfoDto Upsert { get; set; } = new ApplicationInfoDto();
	public ApplicationInfoDto DeleteData { get; set; } = new ApplicationInfoDto();
}
