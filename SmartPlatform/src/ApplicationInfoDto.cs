/*
 * Holds the comparable content of an application as one list per kind of object, from app info and
 * begins through manifests and tags. ConvertToListForCompare fills every list from an
 * ApplicationInfo through ApplicationInfoMapper. Equals hands this instance and another to
 * AdvCompareApplication, which deep-compares them and groups the differences by the type of the
 * object that holds them.
 */
using KellermanSoftware.CompareNetObjects;
using System.Collections.Generic;

/// <summary>
/// Класс, в котором перечислены все объекты, которые необходимы для полноценной работы приложения.
/// Выгрузка приложения, экспорт и так далее работают относительно этого объекта
/// </summary>
public class ApplicationInfoDto : ICompare<ApplicationInfoDto>
{
	/// <summary>
	/// Each list starts empty rather than null, so a DTO built without the mapper can still be
	/// compared and have its Count read.
	/// </summary>
	public List<AppInfoDto> AppInfoList { get; set; } = new List<AppInfoDto>();
	public List<ApplicationBeginDto> BeginList { get; set; } = new List<ApplicationBeginDto>();
	public List<ApplicationClass> Classes { get; set; } = new List<ApplicationClass>();
	public List<FunctionDto> FunctionList { get; set; } = new List<FunctionDto>();
	public List<SettingDto> SettingList { get; set; } = new List<SettingDto>();
	public List<RoleDto> RoleList { get; set; } = new List<RoleDto>();
	public List<ObjectCategoryDto> ObjectCategoryList { get; set; } = new List<ObjectCategoryDto>();
	public List<StartDto> StartList { get; set; } = new List<StartDto>();
	public List<IconDto> IconList { get; set; } = new List<IconDto>();
	public List<ParameterDto> ParameterList { get; set; } = new List<ParameterDto>();
	public List<ManifestDto> ManifestList { get; set; } = new List<ManifestDto>();
	public List<TagDto> TagList { get; set; } = new List<TagDto>();

	public AdvCompare Equals(ApplicationInfoDto Other)
	{
		// This instance is the base side and Other the desc side, matching the BaseValue and
		// DescValue names in the default config.
		return new AdvCompareApplication(this,Other);
	}

	public static ApplicationInfoDto ConvertToListForCompare(ApplicationInfo applicationInfo)
	{
		// Each mapper result replaces the empty default list; app info is built from the whole
		// ApplicationInfo, every other list from its matching collection.
		ApplicationInfoDto Result = new ApplicationInfoDto()
		{
			AppInfoList = ApplicationInfoMapper.AppInfos(applicationInfo),
			BeginList = ApplicationInfoMapper.Begins(applicationInfo.Begins),
			Classes = ApplicationInfoMapper.Classes(applicationInfo.Classes),
			FunctionList = ApplicationInfoMapper.Functions(applicationInfo.Functions),
			SettingList = ApplicationInfoMapper.Settings(applicationInfo.Settings),
			RoleList = ApplicationInfoMapper.Roles(applicationInfo.Roles),
			ObjectCategoryList = ApplicationInfoMapper.ObjectCategories(applicationInfo.ObjectCategories),
			StartList = ApplicationInfoMapper.Starts(applicationInfo.Starts),
			IconList = ApplicationInfoMapper.Icons(applicationInfo.Icons),
			ParameterList = ApplicationInfoMapper.Parameters(applicationInfo.Parameters),
			TagList = ApplicationInfoMapper.ObjectTags(applicationInfo.ObjectTags),
			ManifestList = ApplicationInfoMapper.Manifests(applicationInfo.Manifests)
		};

		return Result;
	}
}
