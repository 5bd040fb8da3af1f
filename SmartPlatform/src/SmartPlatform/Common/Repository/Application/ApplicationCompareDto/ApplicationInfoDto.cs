/*
 * Holds an application's parts as separate typed lists so that two applications can be set side by
 * side list by list. ConvertToListForCompare builds an instance from an ApplicationInfo by passing
 * each of its collections through ApplicationInfoMapper. AppInfoList is the exception: it is built
 * from the whole ApplicationInfo. Equals then returns an AdvCompareApplication that pairs this
 * instance with another.
 */
using KellermanSoftware.CompareNetObjects;
using System.Collections.Generic;

namespace SmartPlatform.Common.Repository.Application.ApplicationCompareDto;

public class ApplicationInfoDto : ICompare<ApplicationInfoDto>
{
    /// <summary>
    /// Every list starts empty rather than null, so reading any list on a bare instance gives an
    /// empty list.
    /// </summary>
    public List<AppInfoDto> AppInfoList { get; set; } = new();
    public List<ApplicationBeginDto> BeginList { get; set; } = new();
    public List<ClassDto> Classes { get; set; } = new();
    public List<FunctionDto> FunctionList { get; set; } = new();
    public List<SettingDto> SettingList { get; set; } = new();
    public List<RoleDto> RoleList { get; set; } = new();
    public List<ObjectCategoryDto> ObjectCategoryList { get; set; } = new();
    public List<StartDto> StartList { get; set; } = new();
    public List<IconDto> IconList { get; set; } = new();
    public List<ParameterDto> ParameterList { get; set; } = new();
    public List<ManifestDto> ManifestList { get; set; } = new();
    public List<TagDto> TagList { get; set; } = new();
    /// <summary>
    /// This returns an AdvCompare rather than a bool, so it does not override object.Equals;
    /// callers get an object that pairs this instance with Other.
    /// </summary>
    public AdvCompare Equals(ApplicationInfoDto Other)
    {
        return new AdvCompareApplication(this, Other);
    }   
    public static ApplicationInfoDto ConvertToListForCompare(ApplicationInfo applicationInfo)
    {
        return new ApplicationInfoDto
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
            ManifestList = ApplicationInfoMapper.Manifests(applicationInfo.Manifests),
        };
    }
}
