/*
 * Turns the application's domain collections into flat DTO lists and compares two
 * ApplicationInfoDto snapshots section by section. Each mapping method walks its input in
 * enumeration order, copies selected fields into a new DTO per item, and returns a fresh list; a
 * null input collection gives an empty list. ExtraCodes takes two snapshots and, for every
 * section, finds the items whose trimmed, lowercased code has no counterpart on the other side,
 * returning both directions at once. AppInfos wraps a single application info in a list of zero or
 * one entry. The methods are static, share no state and need no call order.
 */
using System.Collections.Generic;
using System.Linq;

public static class ApplicationInfoMapper
{

    /// <summary>
    /// Maps each page header to a DTO. A null collection yields an empty list, never null, and this
    /// matches every mapper below.
    /// </summary>
    public static List<ApplicationBeginDto> Begins(ApplicationBegins begins)
    {

        
        // The list is created before the null check, so the null path and the normal path both
        // return a list the caller owns and may modify.
        List<ApplicationBeginDto> list = new List<ApplicationBeginDto>();
        // Only the collection itself is checked; a null element inside it would throw on the first
        // member read in the initializer.
        if (begins == null)
        {
            return list;
        }
        foreach (var item in begins)
        {
            // Two steps here can throw and end the whole mapping with no partial result.
            // item.Language is dereferenced, so a begin with no language raises
            // NullReferenceException. The cast passes through object so it compiles whatever the
            // enumerated static type is, but an element that is not really an ApplicationBegin
            // raises InvalidCastException.
            ApplicationBeginDto applicationBeginDto = new ApplicationBeginDto()
            {
                IsViewPortTag=item.IsViewPortTag,
                IsShortLinkTag = item.IsShortLinkTag,
                IsShowOtherLanguage = item.IsShowOtherLanguage,
                BeginAccess = item.BeginAccess,
                BeginCode = item.BeginCode,
                BeginDescription = item.BeginDescription,
                BeginEditor = item.BeginEditor,
                BeginGenerator = item.BeginGenerator,
                BeginKeywords = item.BeginKeywords,
                BeginName = item.BeginName,
                BeginPage = item.BeginPage,
                BeginProgram = item.BeginProgram,
                BeginRobots = item.BeginRobots,
                BeginStatistics = item.BeginStatistics,
                Status = item.Status,
                BeginThemes = item.BeginThemes,
                BeginTitle = item.BeginTitle,
                IsBaseTag = item.IsBaseTag,
                IsCanonicalTag = item.IsCanonicalTag,
                IsCompatibleEdge = item.IsCompatibleEdge,
                IsCompatibleHTML5 = item.IsCompatibleHTML5,
                IsKeywordTag = item.IsKeywordTag,
                IsLanguageTag = item.IsLanguageTag,
                IsOpenGraphTag = item.IsOpenGraphTag,
                IsRssTag = item.IsRssTag,
                IsSearchTag = item.IsSearchTag,
                IsTwitterTag = item.IsTwitterTag,
                LanguageActive = item.LanguageActive,
                SmartDescription = item.SmartDescription,
                SmartKeyword = item.SmartKeyword,
                Language=item.Language.LanguageName,
               ApplicationBeginId=((ApplicationBegin)(object)item).ApplicationBeginId
            };
            // Output order matches input order, one DTO per begin, with no filtering or merging of
            // duplicates.
            list.Add(applicationBeginDto);
        }
        return list;


    }


    /// <summary>
    /// Maps functions. A null list yields an empty list.
    /// </summary>
    public static List<FunctionDto> Functions(FunctionList functionList)
    {
        // Functions differ from the other mappers in one way: each item carries a nested parameter
        // collection that is mapped into its own list.
        List<FunctionDto> list = new List<FunctionDto>();
        if (functionList == null)
        {
            return list;
        }
        // Each function is handled independently; a failure on one item, such as null Params,
        // discards the list built so far.
        foreach (var item in functionList)
        {
            FunctionDto function = new FunctionDto();
            // A fresh parameter list is made for every function so that no two FunctionDto objects
            // share the same Params instance.
            List<FunctionParamDto> paramDtos = new List<FunctionParamDto>();
            function.FunctionCode = item.FunctionCode;
            function.FunctionName = item.FunctionName;
            // FunctionNote is filled from FunctionName and not from a separate note value.
            function.FunctionNote = item.FunctionName;
            function.FunctionSource = item.FunctionSource;
            function.FunctionTitle = item.FunctionTitle;
            function.FunctionType = item.FunctionType;
            function.FunctionValue = item.FunctionValue;
            // The id is copied as is, so a function that was never stored keeps whatever default
            // value its source had.
            function.ApplicationFunctionId = item.ApplicationFunctionId;

            // Parameter DTOs are built into paramDtos, which is assigned to the function.
            // A null Params throws.
            foreach (var param in item.Params)
            {
                // Only Hint, Name and Type are carried over; any other member of a parameter is
                // dropped from the DTO.
                paramDtos.Add(new FunctionParamDto
                {
                    Hint=param.Hint,
                    Name=param.Name,
                    Type=param.Type
                });
            }
            // Params is assigned even when the loop added nothing, so a function without
            // parameters gets an empty list, not null.
            function.Params = paramDtos;
            list.Add(function);
        }
        return list;
    }




    /// <summary>
    /// Maps icons one to one. A null collection yields an empty list.
    /// </summary>
    public static List<IconDto> Icons(ApplicationIcons icons)
    {
        // Icons are mapped one to one, with no lookup by size and no grouping, so icons sharing a
        // size each produce their own DTO.
        List<IconDto> list = new List<IconDto>();
        if (icons == null)
        {
            return list;
        }
        // ApplicationIcons enumerates an empty sequence once its items have been released, so a
        // disposed collection maps to an empty list here instead of throwing.
        foreach (var item in icons)
        {
            list.Add(new IconDto
            {
                IconCode=item.IconCode,
                IconSize=item.IconSize,
                IconSource=item.IconSource,
                IconType=item.IconType,
                ApplicationIconId=item.ApplicationIconId
            });
        }
        return list;


    }



    /// <summary>
    /// Maps parameters one to one. A null collection yields an empty list.
    /// </summary>
    public static List<ParameterDto> Parameters(ApplicationParameters parameters)
    {
        // The same null-to-empty rule as the other mappers applies; the result list is never null.
        List<ParameterDto> list = new List<ParameterDto>();
        if (parameters == null)
        {
            return list;
        }

        foreach (var item in parameters)
        {
            // Code, name, type and value are copied unchanged; no trimming or type conversion
            // happens, so ExtraCodes later sees the raw code text.
            list.Add(new ParameterDto
            {
                ApplicationParameterId=item.ApplicationParameterId,
                 ParameterCode=item.ParameterCode,
                  ParameterName=item.ParameterName,
                   ParameterType=item.ParameterType,
                    ParameterValue=item.ParameterValue
            });
        }
        return list;

    }

    /// <summary>
    /// Maps settings. A null collection yields an empty list.
    /// </summary>
    public static List<SettingDto> Settings(ApplicationSettings settings)
    {
        // Settings are read through the base type rather than the concrete setting type, which
        // fixes which members are available to the mapping.
        List<SettingDto> list = new List<SettingDto>();
        if (settings == null)
        {
            return list;
        }
        foreach (var item in settings)
        {
            // Reads through the BaseSetting type, and the DTO's ApplicationSettingId comes from
            // SettingId.
            BaseSetting setting = item;
            // SettingSource and SettingValue are copied verbatim; only the id changes name between
            // the setting and its DTO.
            list.Add(new SettingDto
            {
                SettingCode = setting.SettingCode,
                SettingName = setting.SettingName,
                SettingSource = setting.SettingSource,
                SettingValue = setting.SettingValue,
                ApplicationSettingId = setting.SettingId
            });
        }
        return list;
    }



    /// <summary>
    /// Maps roles one to one. A null collection yields an empty list.
    /// </summary>
    public static List<RoleDto> Roles(ApplicationRoles roles) {
        // Five fields per role are copied, and every role in the input gives exactly one DTO.
        List<RoleDto> list = new List<RoleDto>();
        if (roles == null)
        {
            return list;
        }
        foreach (var item in roles)
        {
            // RoleNote is copied from its own member here, unlike the function mapper, where the
            // note comes from the name.
            list.Add(new RoleDto
            {
                RoleName = item.RoleName,
                RoleCode = item.RoleCode,
                RoleNote = item.RoleNote,
                RoleTitle = item.RoleTitle,
                ApplicationRoleId = item.ApplicationRoleId
            });
        }
        return list;

    }


    /// <summary>
    /// Maps object categories, including order, status and update date. A null collection yields an
    /// empty list.
    /// </summary>
    public static List<ObjectCategoryDto> ObjectCategories(AdvObjectCategories advObjectCategories)
    {
        // Category order is copied but not used to sort; the output keeps the enumeration order of
        // the input.
        List<ObjectCategoryDto> list = new List<ObjectCategoryDto>();
        if (advObjectCategories == null)
        {
            return list;
        }
        foreach (var item in advObjectCategories)
        {
            // UpdateDate is carried over unchanged, so it keeps whatever value and kind it has on
            // the source item.
            list.Add(new ObjectCategoryDto
            {
                CategoryName = item.CategoryName,
                CategoryCode = item.CategoryCode,
                CategoryOrder = item.CategoryOrder,
                CategoryStatus = item.CategoryStatus,
                CategoryTitle = item.CategoryTitle,
                UpdateDate = item.UpdateDate,
                ObjectCategoryId = item.ObjectCategoryId
            });
        }
        return list;
    }


    /// <summary>
    /// Maps startup options. A null collection yields an empty list.
    /// </summary>
    public static List<StartDto> Starts (ApplicationStarts starts)
    {
        // Startup options follow the same pattern as begins, including the cast for the id.
        List<StartDto> list = new List<StartDto>();
        if (starts == null)
        {
            return list;
        }
        foreach (var item in starts)
        {
            // The id comes from a cast through object to ApplicationStart; an element of another
            // runtime type raises InvalidCastException and stops the whole mapping.
            list.Add(new StartDto
            {
                StartBusiness=item.StartBusiness,
                StartAppBusiness=item.StartAppBusiness,
                StartAppBusinessPage=item.StartAppBusinessPage,
                StartAppProgram=item.StartAppProgram,
                StartAppProgramPage=item.StartAppProgramPage,
                StartBegin=item.StartBegin,
                StartBusinessPage=item.StartBusinessPage,
                StartCode=item.StartCode,
                StartKeyActive=item.StartKeyActive,
                StartKeyTime=item.StartKeyTime,
                StartLogin=item.StartLogin,
                StartNotification=item.StartNotification,
                StartProgram=item.StartProgram,
                StartProgramPage=item.StartProgramPage,
                StartSecurity=item.StartSecurity,
                StartService=item.StartService,
                ClassCode=item.ClassCode,
                ApplicationStartId=((ApplicationStart)(object)item).ApplicationStartId
            });
        }
        return list;
        
    }


    /// <summary>
    /// Maps manifests one to one. A null collection yields an empty list.
    /// </summary>
    public static List<ManifestDto> Manifests(ApplicationManifests manifests) {
        // Each manifest becomes one DTO with its seventeen members copied directly, with no checks
        // on empty values.
        List<ManifestDto> list = new List<ManifestDto>();
        if (manifests == null)
        {
            return list;
        }
        foreach (var item in manifests)
        {
            // ManifestCode is the member ExtraCodes later matches on; the remaining manifest
            // fields play no part in that comparison.
            list.Add(new ManifestDto
            {
                ManifestDescription=item.ManifestDescription,
                ManifestBackground=item.ManifestBackground,
                ManifestCode=item.ManifestCode,
                ManifestDevice=item.ManifestDevice,
                ManifestDirectory=item.ManifestDirectory,
                ManifestDisplay=item.ManifestDisplay,
                ManifestIdentity=item.ManifestIdentity,
                ManifestLanguage=item.ManifestLanguage,
                ManifestName=item.ManifestName,
                ManifestOrientation=item.ManifestOrientation,
                ManifestPrefer=item.ManifestPrefer,
                ManifestRelated=item.ManifestRelated,
                ManifestScope=item.ManifestScope,
                ManifestShort=item.ManifestShort,
                ManifestTheme=item.ManifestTheme,
                ManifestUrl=item.ManifestUrl,
                ApplicationManifestId=item.ApplicationManifestId
            });
        }
        return list;
    }



    /// <summary>
    /// Maps object tags field by field. A null collection yields an empty list.
    /// </summary>
    public static List<TagDto> ObjectTags(AdvObjectTags tags)
    {
        // Ten tag members plus the id are copied, and order and status are kept as raw values.
        List<TagDto> list = new List<TagDto>();
        if (tags == null)
        {
            return list;
        }
        foreach (var item in tags)
        {
            // TagCode is copied exactly as stored, so leading or trailing spaces survive here and
            // are only ignored by the trimming in ExtraCodes.
            list.Add(new TagDto
            {
                UpdateDate=item.UpdateDate,
                 TagCode=item.TagCode,
                  TagName=item.TagName,
                   TagNote=item.TagNote,
                    TagOrder=item.TagOrder,
                     TagStatus=item.TagStatus,
                      TagTitle=item.TagTitle,
                       TagType=item.TagType,
                        TagUrl=item.TagUrl,
                         ObjectTagId=item.ObjectTagId
            });
        }
        return list;
    }


    /// <summary>
    /// Unlike the other mappers, this wraps each item in an ApplicationClass through its
    /// constructor instead of building a DTO. A null input still gives an empty list.
    /// </summary>
    public static List<ApplicationClass> Classes(ApplicationClasses classes) {
        // The null case returns a second new list rather than the local one; both are empty, so
        // callers see no difference.
        List<ApplicationClass> list = new List<ApplicationClass>();
        if (classes == null)
        {
            return new List<ApplicationClass>();
        }
        foreach (var item in classes)
        {
            // Each entry is a new ApplicationClass built from the enumerated item, so the returned
            // list holds new objects, not the input items themselves.
            ApplicationClass application = new ApplicationClass(item);
            list.Add(application);
        }
        return list;
    
    }




    /// <summary>
    /// For every section, returns a pair: first the source items whose code is missing from the
    /// destination, then the destination items whose code is missing from the source. Both lists
    /// keep the input order and share the input item instances.
    /// </summary>
    public static (ApplicationInfoDto, ApplicationInfoDto) ExtraCodes(ApplicationInfoDto source, ApplicationInfoDto destination)
    {
        // result collects destination items missing from the source and result2 collects source
        // items missing from the destination. Every list on both arguments must be non-null,
        // because Where throws ArgumentNullException on a null source.
        ApplicationInfoDto result = new ApplicationInfoDto();
        // Each section compares every item on one side against the whole other list through Any,
        // so the cost grows with the product of the two list sizes.
        ApplicationInfoDto result2 = new ApplicationInfoDto();
        // Codes match after trimming and lowercasing on both sides, so " Home" and "home" count as
        // the same item. An item is kept only when no destination item shares its code.
        var beginExtracodeSource = source.BeginList.Where(s =>
                    !string.IsNullOrWhiteSpace(s.BeginCode) &&
                    !destination.BeginList.Any(d =>
                        !string.IsNullOrWhiteSpace(d.BeginCode) &&
                        d.BeginCode.Trim().ToLower() == s.BeginCode.Trim().ToLower()
                    )
                ).ToList();

        // A source item with a blank code is never reported, since the first condition filters it
        // out. Duplicates are not collapsed: with source codes {"x", "X"} and no "x" in the
        // destination, both items are added.
        result2.BeginList.AddRange(beginExtracodeSource);

        // Unlike the source side, destination items with a blank code are always reported, because
        // the OR short-circuits before the code lookup. With source codes {"a"} and destination
        // codes {"A", "", "b"}, this yields the "" and "b" items.
        var beginExtracodeDestination = destination.BeginList.Where(d =>
                        string.IsNullOrWhiteSpace(d.BeginCode) ||
                        !source.BeginList.Any(s =>
                            !string.IsNullOrWhiteSpace(s.BeginCode) &&
                            s.BeginCode.Trim().ToLower() == d.BeginCode.Trim().ToLower()
                        )
                    ).ToList();
        // ToLower uses the current culture, so which codes match follows that culture's casing
        // rules.
        result.BeginList.AddRange(beginExtracodeDestination);

        // App infos take part in the same code comparison. AppInfos produces at most one entry per
        // side, so this section usually holds zero or one item.
        var applicationInfoDtoExtracodeSource = source.AppInfoList
                   .Where(s => !string.IsNullOrWhiteSpace(s.ApplicationCode) &&
                               !destination.AppInfoList.Any(d =>
                                   !string.IsNullOrWhiteSpace(d.ApplicationCode) &&
                                   d.ApplicationCode.Trim().ToLower() == s.ApplicationCode.Trim().ToLower()))
                   .ToList();
        // Reported items are the same DTO instances as in the source list, so changing them also
        // changes the source snapshot.
        result2.AppInfoList.AddRange(applicationInfoDtoExtracodeSource);

        var applicationInfoDtoExtracodeDestination = destination.AppInfoList
                   .Where(d => string.IsNullOrWhiteSpace(d.ApplicationCode) ||
                               !source.AppInfoList.Any(s =>
                                   !string.IsNullOrWhiteSpace(s.ApplicationCode) &&
                                   s.ApplicationCode.Trim().ToLower() == d.ApplicationCode.Trim().ToLower()))
                   .ToList();
        // A destination info whose code is blank is always reported, though AppInfos never
        // produces such an entry.
        result.AppInfoList.AddRange(applicationInfoDtoExtracodeDestination);

        // Function matching uses only FunctionCode; two functions with the same code but different
        // names, sources or parameters count as a match and are not reported.
        var functionCodeSource = source.FunctionList.Where(s =>
                                    !string.IsNullOrWhiteSpace(s.FunctionCode) &&
                                    !destination.FunctionList.Any(d =>
                                        !string.IsNullOrWhiteSpace(d.FunctionCode) &&
                                        d.FunctionCode.Trim().ToLower() == s.FunctionCode.Trim().ToLower()))
                                    .ToList();
        result2.FunctionList.AddRange(functionCodeSource);

        // With source codes {"Save"} and destination codes {" save ", "Load"}, only the "Load"
        // function is reported, because " save " trims and lowercases to "save".
        var functionCodeDestination = destination.FunctionList.Where(d =>
                                        string.IsNullOrWhiteSpace(d.FunctionCode) ||
                                        !source.FunctionList.Any(s =>
                                            !string.IsNullOrWhiteSpace(s.FunctionCode) &&
                                            s.FunctionCode.Trim().ToLower() == d.FunctionCode.Trim().ToLower()))
                                        .ToList();
        result.FunctionList.AddRange(functionCodeDestination);


        // Icons are matched on IconCode here, not on IconSize, so two icons of equal size but
        // different codes appear on both sides of the result.
        var iconCodeSource=source.IconList.Where(s=> !string.IsNullOrWhiteSpace(s.IconCode) &&
                                    !destination.IconList.Any(d =>
                                        !string.IsNullOrWhiteSpace(d.IconCode) &&
                                        d.IconCode.Trim().ToLower() == s.IconCode.Trim().ToLower()))
                                    .ToList();
        result2.IconList.AddRange(iconCodeSource);
        // A destination icon with a blank code is reported even when the source has an icon of the
        // same size and source.
        var iconCodeDestination = destination.IconList.Where(d =>
                                        string.IsNullOrWhiteSpace(d.IconCode) ||
                                        !source.IconList.Any(s =>
                                            !string.IsNullOrWhiteSpace(s.IconCode) &&
                                            s.IconCode.Trim().ToLower() == d.IconCode.Trim().ToLower()))
                                        .ToList();
        result.IconList.AddRange(iconCodeDestination);



        // Parameters match on ParameterCode alone; a changed ParameterValue under the same code
        // does not count as an extra.
        var parameterSource = source.ParameterList.Where(s =>
                                    !string.IsNullOrWhiteSpace(s.ParameterCode) &&
                                    !destination.ParameterList.Any(d =>
                                        !string.IsNullOrWhiteSpace(d.ParameterCode) &&
                                        d.ParameterCode.Trim().ToLower() == s.ParameterCode.Trim().ToLower()))
                                    .ToList();
        result2.ParameterList.AddRange(parameterSource);

        // Duplicate destination codes are all reported together when the source lacks that code,
        // and all kept out when the source has it.
        var parameterDestination = destination.ParameterList.Where(d =>
                                        string.IsNullOrWhiteSpace(d.ParameterCode) ||
                                        !source.ParameterList.Any(s =>
                                            !string.IsNullOrWhiteSpace(s.ParameterCode) &&
                                            s.ParameterCode.Trim().ToLower() == d.ParameterCode.Trim().ToLower()))
                                        .ToList();
        result.ParameterList.AddRange(parameterDestination);

        // Categories match on CategoryCode only; differences in order, status or update date are
        // ignored.
        var categoryExtracodeSource = source.ObjectCategoryList.Where(s =>
                            !string.IsNullOrWhiteSpace(s.CategoryCode) &&
                            !destination.ObjectCategoryList.Any(d =>
                                !string.IsNullOrWhiteSpace(d.CategoryCode) &&
                             d.CategoryCode.Trim().ToLower() == s.CategoryCode.Trim().ToLower()))
                            .ToList();
        result2.ObjectCategoryList.AddRange(categoryExtracodeSource);

        // With source codes {"news"} and destination codes {"NEWS", "blog"}, only the "blog"
        // category is reported.
        var categoryExtracodeDestination = destination.ObjectCategoryList.Where(d =>
                            string.IsNullOrWhiteSpace(d.CategoryCode) ||
                            !source.ObjectCategoryList.Any(s =>
                                !string.IsNullOrWhiteSpace(s.CategoryCode) &&
                                 s.CategoryCode.Trim().ToLower() == d.CategoryCode.Trim().ToLower()))
                            .ToList();
        result.ObjectCategoryList.AddRange(categoryExtracodeDestination);

        // Startup options are compared by StartCode; none of the boolean or page fields take part
        // in the match.
        var startExtracodeSource = source.StartList.Where(s =>
                                        !string.IsNullOrWhiteSpace(s.StartCode) &&
                                        !destination.StartList.Any(d =>
                                            !string.IsNullOrWhiteSpace(d.StartCode) &&
                                            d.StartCode.Trim().ToLower() == s.StartCode.Trim().ToLower()))
                                        .ToList();
        result2.StartList.AddRange(startExtracodeSource);

        // A destination start with a blank StartCode is reported on every call, whatever the
        // source contains.
        var startExtracodeDestination = destination.StartList.Where(d =>
                                        string.IsNullOrWhiteSpace(d.StartCode) ||
                                        !source.StartList.Any(s =>
                                            !string.IsNullOrWhiteSpace(s.StartCode) &&
                                            s.StartCode.Trim().ToLower() == d.StartCode.Trim().ToLower()))
                                        .ToList();
        result.StartList.AddRange(startExtracodeDestination);




        // Manifests match on ManifestCode; manifests that share a code but differ in URL, scope or
        // theme are treated as the same item.
        var manifestExtracodeSource = source.ManifestList.Where(s =>
                                        !string.IsNullOrWhiteSpace(s.ManifestCode) &&
                                        !destination.ManifestList.Any(d =>
                                            !string.IsNullOrWhiteSpace(d.ManifestCode) &&
                                            d.ManifestCode.Trim().ToLower() == s.ManifestCode.Trim().ToLower()))
                                        .ToList();
        result2.ManifestList.AddRange(manifestExtracodeSource);


        // With source codes {"main"} and destination codes {"Main ", ""}, the result holds only
        // the blank-code manifest.
        var manifestExtracodeDestination = destination.ManifestList.Where(d =>
                                        string.IsNullOrWhiteSpace(d.ManifestCode) ||
                                        !source.ManifestList.Any(s =>
                                            !string.IsNullOrWhiteSpace(s.ManifestCode) &&
                                            s.ManifestCode.Trim().ToLower() == d.ManifestCode.Trim().ToLower()))
                                        .ToList();
        result.ManifestList.AddRange(manifestExtracodeDestination);

        // Tags match on TagCode, so the same code with a different TagUrl or TagType still counts
        // as present on both sides.
        var tagsSource = source.TagList.Where(s =>
                                !string.IsNullOrWhiteSpace(s.TagCode) &&
                                !destination.TagList.Any(d =>
                                    !string.IsNullOrWhiteSpace(d.TagCode) &&
                                    d.TagCode.Trim().ToLower() == s.TagCode.Trim().ToLower()))
                                .ToList();
        result2.TagList.AddRange(tagsSource);

        // This side keeps the blank-code rule used for the other destination sections, so tags
        // without a code are always listed.
        var tagsDestination = destination.TagList.Where(d =>
                                string.IsNullOrWhiteSpace(d.TagCode) ||
                                !source.TagList.Any(s =>
                                    !string.IsNullOrWhiteSpace(s.TagCode) &&
                                    s.TagCode.Trim().ToLower() == d.TagCode.Trim().ToLower()))
                                .ToList();
        result.TagList.AddRange(tagsDestination);

        // Settings match on SettingCode only; a mismatch in SettingValue or in the id taken from
        // SettingId is not reported.
        var settingSource = source.SettingList.Where(s =>
                                !string.IsNullOrWhiteSpace(s.SettingCode) &&
                                !destination.SettingList.Any(d =>
                                    !string.IsNullOrWhiteSpace(d.SettingCode) &&
                                    d.SettingCode.Trim().ToLower() == s.SettingCode.Trim().ToLower()))
                                .ToList();
        result2.SettingList.AddRange(settingSource);

        // With source codes {"theme"} and destination codes {"Theme", "lang"}, only the "lang"
        // setting is reported.
        var settingDestination = destination.SettingList.Where(d =>
                                string.IsNullOrWhiteSpace(d.SettingCode) ||
                                !source.SettingList.Any(s =>
                                    !string.IsNullOrWhiteSpace(s.SettingCode) &&
                                    s.SettingCode.Trim().ToLower() == d.SettingCode.Trim().ToLower()))
                                    .ToList();
        result.SettingList.AddRange(settingDestination);

        // Roles match on RoleCode; the title, note and name are ignored in the comparison.
        var roleSource = source.RoleList.Where(s =>
                                !string.IsNullOrWhiteSpace(s.RoleCode) &&
                                !destination.RoleList.Any(d =>
                                    !string.IsNullOrWhiteSpace(d.RoleCode) &&
                                    d.RoleCode.Trim().ToLower() == s.RoleCode.Trim().ToLower()))
                                .ToList();
        result2.RoleList.AddRange(roleSource);

        // Blank role codes on the destination side are reported; on the source side they are
        // skipped.
        var roleDestination = destination.RoleList.Where(d =>
                                string.IsNullOrWhiteSpace(d.RoleCode) ||
                                !source.RoleList.Any(s =>
                                    !string.IsNullOrWhiteSpace(s.RoleCode) &&
                                    s.RoleCode.Trim().ToLower() == d.RoleCode.Trim().ToLower()))
                                .ToList();
        result.RoleList.AddRange(roleDestination);

        // Classes are matched on ClassCode, read from the ApplicationClass entries that the
        // Classes mapper produces.
        var classSource = source.Classes.Where(s =>
                                !string.IsNullOrWhiteSpace(s.ClassCode) &&
                                !destination.Classes.Any(d =>
                                    !string.IsNullOrWhiteSpace(d.ClassCode) &&
                                    d.ClassCode.Trim().ToLower() == s.ClassCode.Trim().ToLower()))
                                .ToList();
        result2.Classes.AddRange(classSource);

        // As in every destination section, a class without a code is treated as extra whatever the
        // source holds.
        var classDestination = destination.Classes.Where(d =>
                                string.IsNullOrWhiteSpace(d.ClassCode) ||
                                !source.Classes.Any(s =>
                                    !string.IsNullOrWhiteSpace(s.ClassCode) &&
                                    s.ClassCode.Trim().ToLower() == d.ClassCode.Trim().ToLower()))
                                .ToList();
        result.Classes.AddRange(classDestination);

        // The tuple order is (source extras, destination extras), while the local names suggest
        // the reverse. Callers must unpack by position.
        return (result2, result);
    }


    /// <summary>
    /// Produces a list of at most one entry. An empty or null ApplicationCode yields an empty list,
    /// which keeps the info out of code-based comparisons.
    /// </summary>
    public static List<AppInfoDto> AppInfos(ApplicationInfo applicationInfo) {
        // The list always holds either no entry or one entry, so the info section of a comparison
        // never has duplicates.
        List<AppInfoDto> list = new List<AppInfoDto>();
        // Only ApplicationCode is guarded. A null applicationInfo throws instead of returning an
        // empty list.
        if (string.IsNullOrEmpty(applicationInfo.ApplicationCode) )
        {
            return list;
        }
        // Six fields are copied; the code is taken unchanged, so surrounding spaces stay until
        // ExtraCodes trims them.
        AppInfoDto appInfoDto = new AppInfoDto()
        {
            ApplicationCode = applicationInfo.ApplicationCode,
            ApplicationId = applicationInfo.ApplicationId,
            ApplicationSlogon = applicationInfo.ApplicationSlogon,
            ApplicationTitle = applicationInfo.ApplicationTitle,
            ApplicationVersion = applicationInfo.ApplicationVersion,
            ApplicationName = applicationInfo.ApplicationName
        };
        // The info is added only after its code has passed the empty check, which keeps an info
        // without a code out of the list.
        list.Add(appInfoDto);
        return list;

    }



}
