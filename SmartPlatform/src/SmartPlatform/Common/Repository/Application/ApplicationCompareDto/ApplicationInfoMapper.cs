/*
 * Converts the platform's application configuration collections into flat DTO lists, then compares
 * two configurations by code. Each mapper walks one collection, copies chosen fields into a new
 * DTO per element and returns a list. A null collection gives an empty list, not a failure.
 * AppInfos wraps the single application record in the same list shape. ExtraCodes takes two
 * ApplicationInfoDto objects and, for each of twelve sections, collects the entries whose trimmed,
 * lowercased code has no counterpart on the other side. The mapping has to be done first, because
 * ExtraCodes dereferences every list without checking it.
 */
#region

using System.Collections.Generic;
using System.Linq;

#endregion

namespace SmartPlatform.Common.Repository.Application.ApplicationCompareDto;

/// <summary>
/// The class holds no state. Each method builds new lists only from its arguments, so the methods
/// can be called in any order and from separate callers.
/// </summary>
public static class ApplicationInfoMapper
{
    /// <summary>
    /// Returns an empty list, never null, when the collection is null. Every mapper below follows
    /// the same rule.
    /// </summary>
    public static List<ApplicationBeginDto> Begins(ApplicationBegins begins)
    {
        // The list is created before the null check so that this same empty instance is what a
        // null input returns.
        var list = new List<ApplicationBeginDto>();
        if (begins == null) return list;

        // x.Language is dereferenced to read LanguageName, so an element whose Language is null
        // throws NullReferenceException. The DTO keeps only the language name, not the language
        // object.
        foreach (var x in begins)
        {
            // Each element is cast to ApplicationBegin to read its id. An element of another type
            // throws InvalidCastException.
            var beginDto = new ApplicationBeginDto
            {
                IsViewPortTag = x.IsViewPortTag,
                IsShortLinkTag = x.IsShortLinkTag,
                IsShowOtherLanguage = x.IsShowOtherLanguage,
                BeginAccess = x.BeginAccess,
                BeginCode = x.BeginCode,
                BeginDescription = x.BeginDescription,
                BeginEditor = x.BeginEditor,
                BeginGenerator = x.BeginGenerator,
                BeginKeywords = x.BeginKeywords,
                BeginName = x.BeginName,
                BeginPage = x.BeginPage,
                BeginProgram = x.BeginProgram,
                BeginRobots = x.BeginRobots,
                BeginStatistics = x.BeginStatistics,
                Status = x.Status,
                BeginThemes = x.BeginThemes,
                BeginTitle = x.BeginTitle,
                IsBaseTag = x.IsBaseTag,
                IsCanonicalTag = x.IsCanonicalTag,
                IsCompatibleEdge = x.IsCompatibleEdge,
                IsCompatibleHTML5 = x.IsCompatibleHTML5,
                IsKeywordTag = x.IsKeywordTag,
                IsLanguageTag = x.IsLanguageTag,
                IsOpenGraphTag = x.IsOpenGraphTag,
                IsRssTag = x.IsRssTag,
                IsSearchTag = x.IsSearchTag,
                IsTwitterTag = x.IsTwitterTag,
                LanguageActive = x.LanguageActive,
                SmartDescription = x.SmartDescription,
                SmartKeyword = x.SmartKeyword,
                Language = x.Language.LanguageName,
                ApplicationBeginId = ((ApplicationBegin)x).ApplicationBeginId
            };
            // Elements are appended in enumeration order, so the output keeps the order of the
            // input collection. The other mappers do the same.
            list.Add(beginDto);
        }

        return list;
    }

    /// <summary>
    /// Unlike the other mappers, this one builds a nested list. Each function's parameters become
    /// FunctionParamDto entries that carry only hint, name and type.
    /// </summary>
    public static List<FunctionDto> Functions(FunctionList functionList)
    {
        var list = new List<FunctionDto>();
        if (functionList == null) return list;

        foreach (var x in functionList)
        {
            var functionDto = new FunctionDto();
            // A new parameter list is made for each function. A single list reused across the loop
            // would give every function the parameters of all functions seen so far.
            var paramDtos = new List<FunctionParamDto>();
            functionDto.FunctionCode = x.FunctionCode;
            functionDto.FunctionName = x.FunctionName;
            functionDto.FunctionNote = x.FunctionNote;
            functionDto.FunctionSource = x.FunctionSource;
            functionDto.FunctionTitle = x.FunctionTitle;
            functionDto.FunctionType = x.FunctionType;
            functionDto.FunctionValue = x.FunctionValue;
            // The id is read straight from the element with no cast, unlike Begins, Icons,
            // Parameters and Starts.
            functionDto.ApplicationFunctionId = x.ApplicationFunctionId;
            // Params must be non-null on every function, or the loop throws.
            foreach (var parameter in x.Params)
                paramDtos.Add(new FunctionParamDto
                {
                    Hint = parameter.Hint,
                    Name = parameter.Name,
                    Type = parameter.Type
                });
            // A function with no parameters gets an empty list here, not null.
            functionDto.Params = paramDtos;
            list.Add(functionDto);
        }

        return list;
    }

    public static List<IconDto> Icons(ApplicationIcons icons)
    {
        var list = new List<IconDto>();
        // The same null rule as Begins applies: the empty list allocated above is returned.
        if (icons == null) return list;

        // The id is read through a cast to ApplicationIcon, so an element of any other type throws
        // InvalidCastException.
        foreach (var x in icons)
            list.Add(new IconDto
            {
                IconCode = x.IconCode,
                IconSize = x.IconSize,
                IconSource = x.IconSource,
                IconType = x.IconType,
                ApplicationIconId = ((ApplicationIcon)x).ApplicationIconId
            });

        return list;
    }

    public static List<ParameterDto> Parameters(ApplicationParameters parameters)
    {
        var list = new List<ParameterDto>();
        if (parameters == null) return list;

        // ApplicationParameterId also comes through a cast, here to ApplicationParameter, with the
        // same InvalidCastException rule for elements of another type.
        foreach (var x in parameters)
            list.Add(new ParameterDto
            {
                ApplicationParameterId = ((ApplicationParameter)x).ApplicationParameterId,
                ParameterCode = x.ParameterCode,
                ParameterName = x.ParameterName,
                ParameterType = x.ParameterType,
                ParameterValue = x.ParameterValue
            });

        return list;
    }

    public static List<SettingDto> Settings(ApplicationSettings settings)
    {
        var list = new List<SettingDto>();
        if (settings == null) return list;
        // The source field is SettingId, while the DTO field is ApplicationSettingId. This is the
        // only place where the name changes.
        foreach (var x in settings)
            list.Add(new SettingDto
            {
                SettingCode = x.SettingCode,
                SettingName = x.SettingName,
                SettingSource = x.SettingSource,
                SettingValue = x.SettingValue,
                ApplicationSettingId = x.SettingId
            });

        return list;
    }

    public static List<RoleDto> Roles(ApplicationRoles roles)
    {
        var list = new List<RoleDto>();
        if (roles == null) return list;
        // No cast is needed. ApplicationRoleId is read directly from each element.
        foreach (var x in roles)
            list.Add(new RoleDto
            {
                RoleName = x.RoleName,
                RoleCode = x.RoleCode,
                RoleNote = x.RoleNote,
                RoleTitle = x.RoleTitle,
                ApplicationRoleId = x.ApplicationRoleId
            });

        return list;
    }

    public static List<ObjectCategoryDto> ObjectCategories(AdvObjectCategories advObjectCategories)
    {
        var list = new List<ObjectCategoryDto>();
        if (advObjectCategories == null) return list;

        // CategoryOrder, CategoryStatus and UpdateDate are carried over, but ExtraCodes matches
        // categories only by CategoryCode.
        foreach (var x in advObjectCategories)
            list.Add(new ObjectCategoryDto
            {
                CategoryName = x.CategoryName,
                CategoryCode = x.CategoryCode,
                CategoryOrder = x.CategoryOrder,
                CategoryStatus = x.CategoryStatus,
                CategoryTitle = x.CategoryTitle,
                UpdateDate = x.UpdateDate,
                ObjectCategoryId = x.ObjectCategoryId
            });

        return list;
    }

    public static List<StartDto> Starts(ApplicationStarts starts)
    {
        var list = new List<StartDto>();
        if (starts == null) return list;

        // Each element is cast to ApplicationStart for its id. StartSecurity is converted with
        // ToString, so the DTO holds its text form rather than the original value.
        foreach (var x in starts)
            list.Add(new StartDto
            {
                StartBusiness = x.StartBusiness,
                StartAppBusiness = x.StartAppBusiness,
                StartAppBusinessPage = x.StartAppBusinessPage,
                StartAppProgram = x.StartAppProgram,
                StartAppProgramPage = x.StartAppProgramPage,
                StartBegin = x.StartBegin,
                StartBusinessPage = x.StartBusinessPage,
                StartCode = x.StartCode,
                StartKeyActive = x.StartKeyActive,
                StartKeyTime = x.StartKeyTime,
                StartLogin = x.StartLogin,
                StartNotification = x.StartNotification,
                StartProgram = x.StartProgram,
                StartProgramPage = x.StartProgramPage,
                StartSecurity = x.StartSecurity.ToString(),
                StartService = x.StartService,
                ClassCode = x.ClassCode,
                ApplicationStartId = ((ApplicationStart)x).ApplicationStartId
            });

        return list;
    }

    public static List<ManifestDto> Manifests(ApplicationManifests manifests)
    {
        var list = new List<ManifestDto>();
        if (manifests == null) return list;

        // Sixteen manifest fields are copied, plus the id. Only ManifestCode takes part in
        // ExtraCodes matching.
        foreach (var x in manifests)
            list.Add(new ManifestDto
            {
                ManifestDescription = x.ManifestDescription,
                ManifestBackground = x.ManifestBackground,
                ManifestCode = x.ManifestCode,
                ManifestDevice = x.ManifestDevice,
                ManifestDirectory = x.ManifestDirectory,
                ManifestDisplay = x.ManifestDisplay,
                ManifestIdentity = x.ManifestIdentity,
                ManifestLanguage = x.ManifestLanguage,
                ManifestName = x.ManifestName,
                ManifestOrientation = x.ManifestOrientation,
                ManifestPrefer = x.ManifestPrefer,
                ManifestRelated = x.ManifestRelated,
                ManifestScope = x.ManifestScope,
                ManifestShort = x.ManifestShort,
                ManifestTheme = x.ManifestTheme,
                ManifestUrl = x.ManifestUrl,
                ApplicationManifestId = x.ApplicationManifestId
            });

        return list;
    }

    public static List<TagDto> ObjectTags(AdvObjectTags tags)
    {
        var list = new List<TagDto>();
        if (tags == null) return list;

        // The id is read without a cast. TagCode is the only field used later to match tags
        // between two configurations.
        foreach (var x in tags)
            list.Add(new TagDto
            {
                UpdateDate = x.UpdateDate,
                TagCode = x.TagCode,
                TagName = x.TagName,
                TagNote = x.TagNote,
                TagOrder = x.TagOrder,
                TagStatus = x.TagStatus,
                TagTitle = x.TagTitle,
                TagType = x.TagType,
                TagUrl = x.TagUrl,
                ObjectTagId = x.ObjectTagId
            });

        return list;
    }

    public static List<ClassDto> Classes(ApplicationClasses classes)
    {
        var list = new List<ClassDto>();
        // A null collection yields a new empty list, not the one allocated above. Callers get an
        // empty list either way.
        if (classes == null)
            return new List<ClassDto>();

        // Apart from the null path, this mapper works like the others: four fields are copied and
        // no cast is needed.
        foreach (var x in classes)
            list.Add(new ClassDto
                 {
                     ClassCode = x.ClassCode,
                     ClassName = x.ClassName,
                     ClassTitle = x.ClassTitle,
                     ApplicationClassId = x.ApplicationClassId
                 });

        return list;
    }

    /// <summary>
    /// Compares two configurations section by section and returns two results. The first holds
    /// source entries whose code appears nowhere in the destination. The second holds destination
    /// entries whose code appears nowhere in the source. Both objects and every list on them must
    /// be non-null, or a NullReferenceException is thrown.
    /// </summary>
    public static (ApplicationInfoDto equal, ApplicationInfoDto notEqual) ExtraCodes(ApplicationInfoDto source,
        ApplicationInfoDto destination)
    {

        // Worked example: source codes are "A", "b" and " ", and destination codes are "a", "C"
        // and "". The first result gets only "b", since "A" matches "a" and " " is dropped. The
        // second result gets "C" and "", since blank destination codes are always kept.
        var notEqual = new ApplicationInfoDto();
        // AddRange on these new objects relies on ApplicationInfoDto creating its lists during
        // construction. A null list there would throw.
        var equal = new ApplicationInfoDto();
        
        // Source entries with a null, empty or blank code are dropped here and appear in neither
        // result. Codes are compared after trimming and lowercasing, so " Home " and "home" match
        // and neither entry is reported.
        var lb1 = source.BeginList.Where(s => !string.IsNullOrWhiteSpace(s.BeginCode) &&
                                              !destination.BeginList.Any(d =>
                                                  !string.IsNullOrWhiteSpace(d.BeginCode) &&
                                                  d.BeginCode.Trim().ToLower() ==
                                                  s.BeginCode!.Trim().ToLower())).ToList();
        // Duplicate codes are not collapsed. Two source entries with the same unmatched code both
        // end up in the result.
        equal.BeginList.AddRange(lb1);
        // Unlike the source side, destination entries with a blank code are always kept in the
        // second result. A destination entry with no code therefore always counts as missing from
        // the source.
        var lb2 = destination.BeginList.Where(d =>
            string.IsNullOrWhiteSpace(d.BeginCode) || !source.BeginList.Any(s =>
                !string.IsNullOrWhiteSpace(s.BeginCode) && s.BeginCode.Trim().ToLower() ==
                d.BeginCode!.Trim().ToLower())).ToList();
        // The d.BeginCode! inside Any runs only after the || short-circuit has found the code
        // non-blank, so it cannot be null at that point. The same holds for every destination-side
        // filter below.
        notEqual.BeginList.AddRange(lb2);
        
        // When built by AppInfos, each side's AppInfoList holds zero or one entry, so two
        // applications with different codes each land in their own result.
        var lai1 = source.AppInfoList.Where(s => !string.IsNullOrWhiteSpace(s.ApplicationCode) &&
                                                 !destination.AppInfoList.Any(d =>
                                                  !string.IsNullOrWhiteSpace(d.ApplicationCode) &&
                                                  d.ApplicationCode.Trim().ToLower() ==
                                                  s.ApplicationCode!.Trim().ToLower())).ToList();
        equal.AppInfoList.AddRange(lai1);
        var lai2 = destination.AppInfoList.Where(d =>
            string.IsNullOrWhiteSpace(d.ApplicationCode) || !source.AppInfoList.Any(s =>
                !string.IsNullOrWhiteSpace(s.ApplicationCode) && s.ApplicationCode.Trim().ToLower() ==
                d.ApplicationCode!.Trim().ToLower())).ToList();
        notEqual.AppInfoList.AddRange(lai2);
        
        // Each section is a nested scan in both directions. With 100 source and 200 destination
        // functions, up to 20,000 code comparisons run per direction, and each comparison trims
        // and lowercases both strings again.
        var lf1 = source.FunctionList.Where(s => !string.IsNullOrWhiteSpace(s.FunctionCode) &&
                                                 !destination.FunctionList.Any(d =>
                                                     !string.IsNullOrWhiteSpace(d.FunctionCode) &&
                                                     d.FunctionCode.Trim().ToLower() ==
                                                     s.FunctionCode!.Trim().ToLower())).ToList();
        equal.FunctionList.AddRange(lf1);
        var lf2 = destination.FunctionList.Where(d =>
            string.IsNullOrWhiteSpace(d.FunctionCode) || !source.FunctionList.Any(s =>
                !string.IsNullOrWhiteSpace(s.FunctionCode) && s.FunctionCode.Trim().ToLower() ==
                d.FunctionCode!.Trim().ToLower())).ToList();
        notEqual.FunctionList.AddRange(lf2);

        // ToLower with no argument follows the current culture, so whether two codes count as the
        // same can depend on the culture of the calling thread.
        var ll1 = source.IconList.Where(s => !string.IsNullOrWhiteSpace(s.IconCode) &&
                                             !destination.IconList.Any(d =>
                                                 !string.IsNullOrWhiteSpace(d.IconCode) &&
                                                 d.IconCode.Trim().ToLower() ==
                                                 s.IconCode!.Trim().ToLower())).ToList();
        equal.IconList.AddRange(ll1);
        var ll2 = destination.IconList.Where(d =>
            string.IsNullOrWhiteSpace(d.IconCode) || !source.IconList.Any(s =>
                !string.IsNullOrWhiteSpace(s.IconCode) && s.IconCode.Trim().ToLower() ==
                d.IconCode!.Trim().ToLower())).ToList();
        notEqual.IconList.AddRange(ll2);

        // Only codes are compared. A parameter present on both sides under the same code, but with
        // a different value or type, appears in neither result.
        var lp1 = source.ParameterList.Where(s => !string.IsNullOrWhiteSpace(s.ParameterCode) &&
                                                  !destination.ParameterList.Any(d =>
                                                      !string.IsNullOrWhiteSpace(d.ParameterCode) &&
                                                      d.ParameterCode.Trim().ToLower() ==
                                                      s.ParameterCode!.Trim().ToLower())).ToList();
        equal.ParameterList.AddRange(lp1);
        var lp2 = destination.ParameterList.Where(d =>
            string.IsNullOrWhiteSpace(d.ParameterCode) || !source.ParameterList.Any(s =>
                !string.IsNullOrWhiteSpace(s.ParameterCode) && s.ParameterCode.Trim().ToLower() ==
                d.ParameterCode!.Trim().ToLower())).ToList();
        notEqual.ParameterList.AddRange(lp2);

        // Category order, status and date play no part. Two categories with the same code count as
        // matching even if every other field differs.
        var loc1 = source.ObjectCategoryList.Where(s => !string.IsNullOrWhiteSpace(s.CategoryCode) &&
                                                        !destination.ObjectCategoryList.Any(d =>
                                                            !string.IsNullOrWhiteSpace(d.CategoryCode) &&
                                                            d.CategoryCode.Trim().ToLower() ==
                                                            s.CategoryCode!.Trim().ToLower())).ToList();
        equal.ObjectCategoryList.AddRange(loc1);
        var loc2 = destination.ObjectCategoryList.Where(d =>
            string.IsNullOrWhiteSpace(d.CategoryCode) || !source.ObjectCategoryList.Any(s =>
                !string.IsNullOrWhiteSpace(s.CategoryCode) && s.CategoryCode.Trim().ToLower() ==
                d.CategoryCode!.Trim().ToLower())).ToList();
        notEqual.ObjectCategoryList.AddRange(loc2);

        // Starts are matched only by StartCode. Differences in their page, program or security
        // fields are not reported.
        var ls1 = source.StartList.Where(s => !string.IsNullOrWhiteSpace(s.StartCode) &&
                                              !destination.StartList.Any(d =>
                                                  !string.IsNullOrWhiteSpace(d.StartCode) &&
                                                  d.StartCode.Trim().ToLower() ==
                                                  s.StartCode!.Trim().ToLower())).ToList();
        equal.StartList.AddRange(ls1);
        var ls2 = destination.StartList.Where(d =>
            string.IsNullOrWhiteSpace(d.StartCode) || !source.StartList.Any(s =>
                !string.IsNullOrWhiteSpace(s.StartCode) && s.StartCode.Trim().ToLower() ==
                d.StartCode!.Trim().ToLower())).ToList();
        notEqual.StartList.AddRange(ls2);

        // Manifests follow the same two filters. A manifest with a blank code on the destination
        // side is reported even when an identical manifest exists in the source.
        var lm1 = source.ManifestList.Where(s => !string.IsNullOrWhiteSpace(s.ManifestCode) &&
                                                 !destination.ManifestList.Any(d =>
                                                     !string.IsNullOrWhiteSpace(d.ManifestCode) &&
                                                     d.ManifestCode.Trim().ToLower() ==
                                                     s.ManifestCode!.Trim().ToLower())).ToList();
        equal.ManifestList.AddRange(lm1);
        var lm2 = destination.ManifestList.Where(d =>
            string.IsNullOrWhiteSpace(d.ManifestCode) || !source.ManifestList.Any(s =>
                !string.IsNullOrWhiteSpace(s.ManifestCode) && s.ManifestCode.Trim().ToLower() ==
                d.ManifestCode!.Trim().ToLower())).ToList();
        notEqual.ManifestList.AddRange(lm2);

        // Tag matching is by TagCode alone. TagUrl and TagStatus can differ between sides without
        // the tag being reported.
        var lt1 = source.TagList.Where(s => !string.IsNullOrWhiteSpace(s.TagCode) &&
                                            !destination.TagList.Any(d =>
                                                !string.IsNullOrWhiteSpace(d.TagCode) && d.TagCode.Trim().ToLower() ==
                                                s.TagCode!.Trim().ToLower())).ToList();
        equal.TagList.AddRange(lt1);
        var lt2 = destination.TagList.Where(d =>
            string.IsNullOrWhiteSpace(d.TagCode) || !source.TagList.Any(s =>
                !string.IsNullOrWhiteSpace(s.TagCode) && s.TagCode.Trim().ToLower() ==
                d.TagCode!.Trim().ToLower())).ToList();
        notEqual.TagList.AddRange(lt2);

        // Settings are matched on SettingCode, so a setting whose SettingValue changed between the
        // two sides stays out of both results.
        var ls21 = source.SettingList.Where(s => !string.IsNullOrWhiteSpace(s.SettingCode) &&
                                                 !destination.SettingList.Any(d =>
                                                     !string.IsNullOrWhiteSpace(d.SettingCode) &&
                                                     d.SettingCode.Trim().ToLower() ==
                                                     s.SettingCode!.Trim().ToLower())).ToList();
        equal.SettingList.AddRange(ls21);
        var ls22 = destination.SettingList.Where(d =>
            string.IsNullOrWhiteSpace(d.SettingCode) || !source.SettingList.Any(s =>
                !string.IsNullOrWhiteSpace(s.SettingCode) && s.SettingCode.Trim().ToLower() ==
                d.SettingCode!.Trim().ToLower())).ToList();
        notEqual.SettingList.AddRange(ls22);

        var ls23 = source.RoleList.Where(s => !string.IsNullOrWhiteSpace(s.RoleCode) &&
                                              !destination.RoleList.Any(d =>
                                                  !string.IsNullOrWhiteSpace(d.RoleCode) && d.RoleCode.Trim().ToLower() ==
                                                  s.RoleCode!.Trim().ToLower())).ToList();
        equal.RoleList.AddRange(ls23);
        // Here ?. is used where the other sections use !. The outcome is the same, because the
        // blank check before || already rules out a null code.
        var ls24 = destination.RoleList.Where(d =>
            string.IsNullOrWhiteSpace(d.RoleCode) || !source.RoleList.Any(s =>
                !string.IsNullOrWhiteSpace(s.RoleCode) && s.RoleCode.Trim().ToLower() ==
                d.RoleCode?.Trim().ToLower())).ToList();
        notEqual.RoleList.AddRange(ls24);

        // Classes use the ClassCode property name on both DTO lists, the same field that the
        // Classes mapper copies.
        var ls25 = source.Classes.Where(s => !string.IsNullOrWhiteSpace(s.ClassCode) &&
                                             !destination.Classes.Any(d =>
                                                 !string.IsNullOrWhiteSpace(d.ClassCode) && d.ClassCode.Trim().ToLower() ==
                                                 s.ClassCode!.Trim().ToLower())).ToList();
        equal.Classes.AddRange(ls25);
        // As with roles, ?. stands where other sections use !, and for the same reason it never
        // meets a null code here.
        var ls26 = destination.Classes.Where(d =>
            string.IsNullOrWhiteSpace(d.ClassCode) || !source.Classes.Any(s =>
                !string.IsNullOrWhiteSpace(s.ClassCode) && s.ClassCode.Trim().ToLower() ==
                d.ClassCode?.Trim().ToLower())).ToList();
        notEqual.Classes.AddRange(ls26);

        // The first result holds source-only entries and the second holds destination-only
        // entries, whatever the variable names suggest.
        return (equal, notEqual);
    }

    /// <summary>
    /// Returns a list of at most one entry, so it fits the list-based shape that ExtraCodes
    /// compares. applicationInfo itself must be non-null.
    /// </summary>
    public static List<AppInfoDto> AppInfos(ApplicationInfo applicationInfo)
    {
        // The list is created first so that the empty case can return it directly.
        var item = new List<AppInfoDto>();
        // Only null or empty codes are rejected here. A whitespace-only code still produces an
        // entry, which ExtraCodes later treats as having no code: it is dropped on the source side
        // and always reported on the destination side.
        if (string.IsNullOrEmpty(applicationInfo.ApplicationCode)) return item;
        // ApplicationCode is copied untrimmed. Trimming and lowercasing happen only inside
        // ExtraCodes comparisons, so the DTO shows the code exactly as stored.
        var app = new AppInfoDto
        {
            ApplicationCode = applicationInfo.ApplicationCode,
            ApplicationId = applicationInfo.ApplicationId,
            ApplicationSlogon = applicationInfo.ApplicationSlogon,
            ApplicationTitle = applicationInfo.ApplicationTitle,
            ApplicationVersion = applicationInfo.ApplicationVersion,
            ApplicationName = applicationInfo.ApplicationName
        };
        // This is the only path that adds an entry, which is why the result never holds more than
        // one item.
        item.Add(app);

        return item;
    }
}
