/*
 * Builds the HTML for object list pages: the search panel above a list, the page wrapper around
 * the list data, report exports, and the page parts of a report or Excel export. The
 * three-argument CreateSearch is left to subclasses; the four-argument overload picks a search
 * builder from RunOption attributes. SimpleSearch assembles a tree of AdvObjectItem nodes and
 * hands it to ElementCompiler. AdvanceSearch fills an HTML template, or answers its "detail" and
 * "compile" sub-actions. ShowWebList places the search output and list HTML in divisions named
 * after the object, which the Search button targets by name. The class keeps no instance state;
 * User, RunOption and BaseDetail are passed through every call.
 */
using System;
using System.Drawing;
using System.Net;

namespace TaldeVio.Abstract.Object;

/// <summary>
/// Subclasses must supply only the three-argument CreateSearch; every other member is concrete and
/// works only from its arguments, with no instance fields.
/// </summary>
public abstract class ObjectListBase : Disposable
{
    //#Region <================[CreateSearch]================>

    /// <summary>
    /// ایجاد جستجو
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    public abstract ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail);

    /// <summary>
    /// ایجاد جستجو
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="FilterItems">فیلدهای جستجو</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public ActionResult CreateSearch(AdvUser User, RunOption RunOption, ObjectItems? FilterItems, Parameters BaseDetail)
    {
        // <<--بررسی درخواستی جستجوی مجزا-->>
        if (RunOption.CheckAttribute(ObjectAttribute._ObjectSearch) && !string.IsNullOrEmpty(RunOption.GetAttribute(ObjectAttribute._ObjectSearch)))
        {
            // A non-empty _ObjectSearch attribute hands the whole search rendering to
            // ObjectCompiler.RunAction under the name "_ObjectSearch". That skips the search-type
            // switch below, and FilterItems is never used.
            return ObjectCompiler.RunAction(User, RunOption, "_ObjectSearch", null, (JsonList)BaseDetail.GetList());
        }

        // Simple is the starting value, and it is also passed to ToEnum as its second argument.
        // For example, _SearchType "Smart" routes to SmartSearch, and a missing attribute routes
        // to SimpleSearch.
        var linkType = ObjectSearchType.Simple;
        if (RunOption.CheckAttribute(ObjectAttribute._SearchType))
        {
            linkType = RunOption.GetAttribute(ObjectAttribute._SearchType).ToEnum(ObjectSearchType.Simple);
        }
        // The discard arm sends Simple, and any other enum value not listed, to SimpleSearch.
        return linkType switch
        {
            ObjectSearchType.Advance => AdvanceSearch(User, RunOption, FilterItems, BaseDetail),//جستجوی پیشرفته
            ObjectSearchType.Smart => SmartSearch(User, RunOption, FilterItems, BaseDetail),//جستجوی هوشمند
            ObjectSearchType.Total => TotalSearch(User, RunOption, FilterItems, BaseDetail),//جستجوی انبوه
            _ => SimpleSearch(User, RunOption, FilterItems, BaseDetail)//جستجوی ساده
        };
    }
    /// <summary>
    /// جستجوی ساده
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="FilterItems">فیلدهای جستجو</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public ActionResult SimpleSearch(AdvUser User, RunOption RunOption, ObjectItems? FilterItems, Parameters BaseDetail)
    {
        // The ObjectFilterId detail is resolved from the run details and BaseDetail. When it is
        // non-empty it is carried in the form as a hidden field, so the posted search keeps the
        // filter id it came from.
        var filterPageId = RunOption.SelectDetail("ObjectFilterId", null, BaseDetail.GetList());

        if (filterPageId != null && !string.IsNullOrEmpty(filterPageId.ToString()))
        {
            FilterItems.Add("ObjectFilterId", ComponentType.Hidden).Value = new ActionResult(filterPageId.ToString());
        }

        // haveFilter is taken before the object parameters are appended as hidden fields below. So
        // only the caller's filter items, plus ObjectFilterId, decide whether the Search and Renew
        // buttons appear.
        var haveFilter = FilterItems.Count > 0;

        // Each filter item is made visible and given a tab index in order: 0, 1, 2 and so on. Its
        // width is reset to 0, and it is given ColCount "6". An item that does not already declare
        // EmptyOption gets one, plus an empty-string EmptyTitle and EmptyValue when those are
        // missing. Items that already declare EmptyOption keep their own empty-option settings.
        var tabIndex = 0;
        if (FilterItems != null && FilterItems.Count > 0)
        {
            foreach (var item in FilterItems)
            {
                item.ItemIsHidden = false;
                item.ItemTabIndex = tabIndex++;
                if (!item.CheckAttribute(ItemAttribute.EmptyOption))
                {
                    item.AddAttribute(ItemAttribute.EmptyOption, true);
                    if (!item.CheckAttribute(ItemAttribute.EmptyTitle))
                    {
                        item.AddAttribute(ItemAttribute.EmptyTitle, string.Empty);
                    }
                    if (!item.CheckAttribute(ItemAttribute.EmptyValue))
                    {
                        item.AddAttribute(ItemAttribute.EmptyValue, string.Empty);
                    }
                }
                item.ItemWidth = 0;
                item.AddAttribute(ItemAttribute.ColCount, "6");
            }
        }

        #region <<--انتقال پارامتر-->>
        // Each object parameter becomes a hidden field named ParameterName. A short-code value is
        // compiled; any other value is looked up as a detail name. Date and DateTime values are
        // reparsed as ShortDate and rewritten in the user's zone and calendar. A missing detail or
        // a failed date parse yields an empty string. These fields are added after the tab-index
        // loop, so they get no tab index and no empty-option attributes.
        if (RunOption.Object.Parameters != null && RunOption.Object.Parameters.Count > 0)
        {
            foreach (var item in RunOption.Object.Parameters)
            {
                var paramArgument = "";
                if (Code.CheckShortCode(item.ParameterValue))
                {
                    paramArgument = ShortCodes.Compile(User, RunOption, item.ParameterValue, null, (JsonList)BaseDetail.GetList());
                }
                else
                {
                    var paramValue = RunOption.SelectDetail(item.ParameterValue, null, BaseDetail.GetList());
                    if (paramValue != null)
                    {
                        if (paramValue.FieldType == FieldType.DateTime || paramValue.FieldType == FieldType.Date)
                        {
                            if (AdvDate.TryParse(User, RunOption, CalendarType.ShortDate, paramValue.ToString(), out var date))
                            {
                                paramArgument = AdvDate.ToString(User.Zone, User.CalendarType(RunOption), date);
                            }
                        }
                        else
                        {
                            paramArgument = paramValue.ToString();
                        }
                    }
                }
                FilterItems.Add(new AdvObjectItem(item.ParameterName, ComponentType.Hidden)).Value = new ActionResult(paramArgument);
            }
        }
        #endregion
        // This is a copy of the run's DrawOption. Its Position is set to Modal further down,
        // before both compile passes use it, so the caller's option is not changed.
        using var drawOption = new DrawOption(RunOption.DrawOption);
        using AdvObjectItem tagForm = new("Search", ComponentType.Form); tagForm.Items = new AdvObjectItems();
        #region <<--FilterQuery-->>
        // _FilterQuery and _FilterOrder are always the first two items of the form. They are
        // filled from BaseDetail only when a value was received there, so the next submit posts
        // the current query and order back.
        var filterQueryItem = tagForm.Items.Add("_FilterQuery", ComponentType.Hidden);
        if (!BaseDetail.IsNullOrEmpty("_FilterQuery"))
        {
            filterQueryItem.Value = new(BaseDetail.Get("_FilterQuery"));
        }
        #endregion
        #region <<--FilterOrder-->>
        var filterOrderItem = tagForm.Items.Add("_FilterOrder", ComponentType.Hidden);
        if (!BaseDetail.IsNullOrEmpty("_FilterOrder"))
        {
            filterOrderItem.Value = new(BaseDetail.Get("_FilterOrder"));
        }
        #endregion
        // This GetAttribute overload evaluates the ClassSearch attribute against User, RunOption
        // and BaseDetail before its result is appended as a CSS class.
        if (RunOption.CheckAttribute(ObjectAttribute.ClassSearch))
        {
            tagForm.Class.Append(RunOption.GetAttribute(User, RunOption, ObjectAttribute.ClassSearch, null, BaseDetail.GetList()));
        }
        drawOption.Position = DrawPosition.Modal;
        #region <<--Search-->>
        // The form posts to the object's own URL, not a copy. The filter items are appended after
        // the two hidden query and order fields.
        tagForm.Action = User.CreateUrl(RunOption, RunOption.Object.GetObjectUrl(RunOption, false));
        tagForm.Items.Append(FilterItems);
        using AdvObjectItem tagPanel = new("Panel", ComponentType.Division); tagPanel.Items = new AdvObjectItems();
        #region <<--Category-->>
        // The panel is laid out as three columns: Category sp-c-3, Search sp-c-7 and Setting
        // sp-c-2. Category is added with an empty child list and gets nothing more here.
        var itemCategory = tagPanel.Items.Add("Category", ComponentType.Division); itemCategory.Items = new AdvObjectItems();
        itemCategory.Class.Append("sp-c-3");
        itemCategory.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        #endregion
        #region <<--Search-->>
        var itemSearch = tagPanel.Items.Add("Search", ComponentType.Division); itemSearch.Items = new AdvObjectItems();
        itemSearch.Class.Append("sp-c-7");
        itemSearch.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        #region <<--SearchRow-->>
        var itemSearchRow = itemSearch.Items.Add("SearchRow", ComponentType.Division); itemSearchRow.Items = new AdvObjectItems();
        itemSearchRow.Class.Append("sp-center");
        #region <<--ObjectSearchButton-->>
        // The Search button submits the form and refreshes the division named ObjectName + "Data".
        // ShowWebList gives its data division that same name, so renaming one side breaks the
        // refresh.
        if (haveFilter)
        {
            var btnObjectSearch = itemSearchRow.Items.AddByDivision("Search", ComponentType.Button, "sp-group-item sp-ml-1");
            btnObjectSearch.Title = new(User.Title(Titles.Search));
            btnObjectSearch.Action = new("/search/");
            btnObjectSearch.Class.Append(PlatformClass.sp_btn);
            btnObjectSearch.Class.Append("sp-btn-search");
            btnObjectSearch.AddAttribute(ItemAttribute.Type, HtmlButtonType.Form);
            btnObjectSearch.AddAttribute(ItemAttribute.Ultra_Target, RunOption.Object.ObjectName + "Data");
            btnObjectSearch.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Refresh.ToString());

            // Renew is built outside SearchAdv acts only. Its conditions object receives just the
            // hidden items from FilterItems, meaning ObjectFilterId, the parameter fields and any
            // hidden caller items. The button URL is the object URL combined with the FilterUrl
            // built from those hidden items. The result loads into the division that
            // UltraObjectHandler.DefaultDivision returns.
            if (RunOption.ActType != ActType.SearchAdv)
            {
                AdvObjectItems? advanceFilterSearchItems = new();
                if (FilterItems != null && FilterItems.Count > 0)
                {
                    foreach (var item in FilterItems)
                    {
                        // Hidden items are matched by comparing ElementId with the integer value
                        // of ComponentType.Hidden.
                        if (item.ElementId == (int)ComponentType.Hidden)
                        {
                            advanceFilterSearchItems.Add(item);
                        }
                    }
                }
                using DrawOption drawOptionAdvanceSearch = new(RunOption.DrawOption);
                using AdvObjectConditions conditions = new(User, RunOption, advanceFilterSearchItems, drawOptionAdvanceSearch, null, BaseDetail.GetList());
                var btnClear = itemSearchRow.Items.AddByDivision("Renew", ComponentType.Button, "sp-group-item sp-ml-1");
                btnClear.Title = new(User.Title(Titles.Renew));
                btnClear.Action = User.CreateUrl(RunOption, UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), conditions.FilterUrl(false)));
                btnClear.Class.Append(PlatformClass.sp_btn);
                btnClear.Class.Append("sp-btn-undo");
                btnClear.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
                btnClear.AddAttribute(ItemAttribute.Ultra_Target, UltraObjectHandler.DefaultDivision(User, RunOption, BaseDetail.GetList()));
            }
        }
        #endregion
        #region <<--ObjectPrintButton-->>
        // The Print and Export buttons each appear only when their attribute passes
        // Code.CheckBoolean. Both submit the form, to the relative actions "/preview/" and
        // "/export/", with Ultra type _Blank.
        if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsPrint)))
        {
            var btnObjectPrint = itemSearchRow.Items.AddByDivision("Print", ComponentType.Button, "sp-group-item sp-ml-1");
            btnObjectPrint.Title = new(User.Title(Titles.Print));
            btnObjectPrint.Action = new("/preview/");
            btnObjectPrint.Class.Append(PlatformClass.sp_btn);
            btnObjectPrint.Class.Append("sp-btn-print");
            btnObjectPrint.AddAttribute(ItemAttribute.Type, HtmlButtonType.Form);
            btnObjectPrint.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank.ToString());
        }
        #endregion
        #region <<--ExportButton-->>
        if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsExport)))
        {
            var btnObjectExport = itemSearchRow.Items.AddByDivision("Export", ComponentType.Button, "sp-group-item sp-ml-1");
            btnObjectExport.Title = new(User.Title(Titles.Export));
            btnObjectExport.Action = new("/export/");
            btnObjectExport.Class.Append(PlatformClass.sp_btn);
            btnObjectExport.Class.Append("sp-btn-export");
            btnObjectExport.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank.ToString());
            btnObjectExport.AddAttribute(ItemAttribute.Type, HtmlButtonType.Form);
        }
        #endregion
        #region <<--ObjectGroupByButton-->>
        // The GroupBy control is added only when ObjectHandler.CreateFilter returns non-empty HTML
        // for FilterType.GroupBy. Its toggle targets "divGroupBy", the name of the popup division
        // added next to it, so the two names must match.
        if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsGroupBy)))
        {
            var objectGroupBy = new ActionResult(ObjectHandler.CreateFilter(User, RunOption, "", FilterType.GroupBy, BaseDetail.GetList()));
            if (!objectGroupBy.IsNullOrEmpty())
            {
                var itemGroupBy = itemSearchRow.Items.Add("GroupBy", ComponentType.Division);
                itemGroupBy.Class.Append("sp-group-item sp-ml-1");
                itemGroupBy.Items = new AdvObjectItems();
                itemGroupBy.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                var btnGroupBy = itemGroupBy.Items.Add("GroupBy", ComponentType.Button, HtmlButtonType.Ultra);
                btnGroupBy.Title = new(User.Title(Titles.GroupBy));
                btnGroupBy.Class.Append(PlatformClass.sp_btn);
                btnGroupBy.Class.Append("sp-btn-chart");
                btnGroupBy.AddAttribute(ItemAttribute.Ultra_Role, "toggle");
                btnGroupBy.AddAttribute(ItemAttribute.Ultra_Target, "divGroupBy");
                var divGroupBy = itemGroupBy.Items.Add("divGroupBy", ComponentType.Division);
                divGroupBy.Class.Append("sp-menu-popup");
                divGroupBy.Value = objectGroupBy;
            }
        }
        #endregion
        #region <<--ObjectFavoritesButton-->>
        // The Favorites popup has no emptiness check: when _IsFavorites is on, it is added with
        // whatever ObjectHandler.CreateFavorite returns. Its toggle targets the sibling division
        // "divFavorites".
        if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsFavorites)))
        {
            var itemFavorite = itemSearchRow.Items.Add("Favorite", ComponentType.Division);
            itemFavorite.Class.Append("sp-group-item sp-ml-1");
            itemFavorite.Items = new AdvObjectItems();
            itemFavorite.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
            var btnObjectFavorites = itemFavorite.Items.Add("Favorite", ComponentType.Button, HtmlButtonType.Ultra);
            btnObjectFavorites.Title = new(User.Title(Titles.Blog));
            btnObjectFavorites.Class.Append(PlatformClass.sp_btn);
            btnObjectFavorites.Class.Append("sp-btn-star");
            btnObjectFavorites.AddAttribute(ItemAttribute.Ultra_Role, "toggle");
            btnObjectFavorites.AddAttribute(ItemAttribute.Ultra_Target, "divFavorites");
            var divFavorites = itemFavorite.Items.Add("divFavorites", ComponentType.Division);
            divFavorites.Class.Append("sp-menu-popup");
            divFavorites.Value = ObjectHandler.CreateFavorite(User, RunOption, "", BaseDetail.GetList());
        }
        #endregion
        #endregion
        #endregion
        #region <<--Setting-->>
        // The Setting column is built for every simple search, whatever the attributes. It holds a
        // settings button that opens "/setting/" as a dialog and a clear button that runs
        // "/setting/clear/", both under the object URL.
        var itemSetting = tagPanel.Items.Add("Setting", ComponentType.Division); itemSetting.Items = new AdvObjectItems();
        itemSetting.Class.Append("sp-c-2");
        itemSetting.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        #region <<--SettingRow-->>
        var itemSettingRow = itemSetting.Items.Add("SettingRow", ComponentType.Division); itemSettingRow.Items = new AdvObjectItems();
        itemSettingRow.Class.Append("sp-left");
        #region <<--Environment-->>
        var btnObjectSetting = itemSettingRow.Items.AddByDivision("Setting", ComponentType.Button, "sp-group-item sp-ml-1");
        btnObjectSetting.Title = new(User.Title(Titles.Setting));
        btnObjectSetting.Action = User.CreateUrl(RunOption, UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/setting/"));
        btnObjectSetting.Class.Append("sp-btn-none");
        btnObjectSetting.Value = new("<i class=\"fa fa-lg fa-cogs\"></i>");
        btnObjectSetting.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
        btnObjectSetting.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
        #endregion
        #region <<--ClearFilter-->>
        var btnClearFilter = itemSettingRow.Items.AddByDivision("clear", ComponentType.Button, "sp-group-item sp-ml-1");
        btnClearFilter.Title = new(User.Title(Titles.Renew));
        btnClearFilter.Action = User.CreateUrl(RunOption, UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/setting/clear/"));
        btnClearFilter.Class.Append("sp-btn-none");
        btnClearFilter.Value = new("<i class=\"fa fa-lg fa-retweet\"></i>");
        btnClearFilter.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        btnClearFilter.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());
        #endregion
        #endregion
        #region <<--Panel-->>
        // The panel is compiled to HTML first and stored as the value of a Frame inside the form.
        // The form itself is compiled afterwards, so both passes use the same Modal drawOption.
        var tagPanelFrame = tagForm.Items.Add("Panel", ComponentType.Frame);
        tagPanelFrame.Class.Append("sp-row");
        tagPanelFrame.Value = ElementCompiler.Compile(User, RunOption, tagPanel, drawOption, (JsonList)BaseDetail.GetList());
        #endregion
        #endregion
        #endregion
        var resultSearch = ElementCompiler.Compile(User, RunOption, tagForm, drawOption, (JsonList)BaseDetail.GetList());
        #region <<--ذخیره فیلتر جستجو-->>
        // With _SaveFilter on, FilterItems is saved as JSON under the user setting "Filter", keyed
        // by the object id. At this point it also holds ObjectFilterId and the parameter hidden
        // fields. This runs after compiling and does not change the returned HTML.
        if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._SaveFilter)))
        {
            UserSettingHandler.SaveUserSetting(User, RunOption, RunOption.Object.ObjectId, "Filter", DetailCompiler.SaveToJson(FilterItems.ToDetail()));
        }
        #endregion
        return resultSearch;
    }
    /// <summary>
    /// جستجوی پیشرفته
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="FilterItems">فیلدهای جستجو</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public ActionResult AdvanceSearch(AdvUser User, RunOption RunOption, ObjectItems? FilterItems, Parameters BaseDetail)
    {
        // The AdvanceSearch.htm template is loaded before anything else. With zero filter items,
        // that raw template is returned without being compiled.
        ActionResult bodyResult = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/Object/AdvanceSearch.htm", ActionCache.None, out ActionMessage resultMessage);
        if (FilterItems.Count == 0)
        {
            return bodyResult;
        }

        // Code.GetActionType takes the object URL combined with "/search/advance/" as its last
        // argument. "detail" and "compile" are answered by the two methods below; any other value
        // renders the full template.
        string actionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/search/advance/"));
        switch (actionType)
        {
            case "detail":
                return DetailAdvanceSearch(User, RunOption, BaseDetail);
            case "compile":
                return CompileAdvanceSearch(User, RunOption, BaseDetail);
            default:
                #region <<--دریافت فیلدهای ساختگی-->>

                // One row is added for each object item whose Location attribute contains
                // "search", case-insensitively. For example, "list,Search" matches. Each row is
                // the item's JSON from ObjectItemHandler.ToJson, using the names "Detail",
                // "ObjectDetailId" and "ObjectId".
                using (AdvData tableElement = new AdvData())
                {
                    if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                    {
                        foreach (var item in RunOption.Object.Items)
                        {
                            if (item.GetAttribute(ItemAttribute.Location).Contains("search", StringComparison.OrdinalIgnoreCase))
                            {
                                tableElement.Table.Add(new AdvDataRow("", ObjectItemHandler.ToJson(User, RunOption, item, ObjectItemType.Object, "Detail", "ObjectDetailId", "ObjectId")));
                            }
                        }
                    }
                    #region <<--Convert TextTitle To AdvText-->>
                    // A DetailTitle that Code.IsLanguageTitle recognises is replaced by the user's
                    // language string before the template sees the rows.
                    if (tableElement != null && tableElement.Count > 0)
                    {
                        foreach (var item in tableElement)
                        {
                            if (Code.IsLanguageTitle(item["DetailTitle"].ToString()))
                            {
                                item["DetailTitle"] = User.Language.GetString(item["DetailTitle"].ToString());
                            }
                        }
                    }
                    #endregion
                    using Ultra advanceSearch = new(bodyResult.ToString(), RunOption.Object);
                    return advanceSearch.Compile(User, RunOption, tableElement, null, BaseDetail.GetList());
                }
                #endregion
        }
    }
    /// <summary>
    /// جستجوی پیشرفته - نمایش
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    public ActionResult DetailAdvanceSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // ObjectDetailId selects the item by string key from RunOption.Object.Items. A missing or
        // empty id, or no such item, returns the ErrorFindItem message. When the item is found,
        // the result is an empty ActionResult.
        var objectAdvanceDetailId = RunOption.SelectDetail("ObjectDetailId", null, BaseDetail.GetList());
        if (objectAdvanceDetailId == null || string.IsNullOrEmpty(objectAdvanceDetailId.ToString()))
        {
            return new(User.Message(Messages.ErrorFindItem));
        }
        var objectItem = RunOption.Object.Items[objectAdvanceDetailId.ToString()];
        if (objectItem == null)
        {
            return new(User.Message(Messages.ErrorFindItem));
        }
        return new ActionResult();
    }
    /// <summary>
    /// جستجوی پیشرفته - محاسبه
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    public ActionResult CompileAdvanceSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The item is looked up the same way as in DetailAdvanceSearch. Then the detail named by
        // the item's ItemName is read. A missing item returns ErrorFindItem, and a null value
        // returns ErrorNotFindData.
        var objectAdvanceDetailId = RunOption.SelectDetail("ObjectDetailId", null, BaseDetail.GetList());
        if (objectAdvanceDetailId == null || string.IsNullOrEmpty(objectAdvanceDetailId.ToString()))
        {
            return new(User.Message(Messages.ErrorFindItem));
        }

        var objectItem = RunOption.Object.Items[objectAdvanceDetailId.ToString()];
        if (objectItem == null)
        {
            return new(User.Message(Messages.ErrorFindItem));
        }
        var objectValue = RunOption.SelectDetail(objectItem.ItemName, null, BaseDetail.GetList());
        if (objectValue == null)
        {
            return new(User.Message(Messages.ErrorNotFindData));
        }
        using HtmlTag spanValue = new(objectItem.Id.ToString(), "div");
        spanValue.Class.Append("sp-w-12");
        spanValue.InnerHtml.Append(objectItem.Title + ":" + WebUtility.HtmlEncode(objectValue.ToString()));
        spanValue.Add(objectItem.Id.ToString(), "i").Class.Append("far fa-times-circle sp-font-large sp-p-1 sp-pointer");

        return new ActionResult(spanValue.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()));
    }
    /// <summary>
    /// جستجوی هوشمند
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="FilterItems">فیلدهای جستجو</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public ActionResult SmartSearch(AdvUser User, RunOption RunOption, ObjectItems? FilterItems, Parameters BaseDetail)
    {
        using AdvObjectItem tagForm = new("Form", ComponentType.Form); tagForm.Items = new AdvObjectItems();
        // Smart search is a flat form holding one dropdown. Its data is ObjectCompiler.ToData over
        // FilterItems. It compiles with RunOption.DrawOption directly, not a copy.
        tagForm.Class.Append(PlatformClass.sp_f_flat);
        tagForm.Items.Add("Select", ComponentType.Section, HtmlSelectType.DropDown).Data = ObjectCompiler.ToData(User, RunOption, FilterItems);
        return ElementCompiler.Compile(User, RunOption, tagForm, RunOption.DrawOption, BaseDetail.GetList());
    }
    /// <summary>
    /// جستجوی انبوه
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="FilterItems">فیلدهای جستجو</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public ActionResult TotalSearch(AdvUser User, RunOption RunOption, ObjectItems? FilterItems, Parameters BaseDetail)
    {
        using AdvObjectItem tagForm = new("Form", ComponentType.Form); tagForm.Items = new AdvObjectItems();
        // Total search matches SmartSearch except that the data goes into a Section of type NoTag
        // instead of a dropdown.
        tagForm.Class.Append(PlatformClass.sp_f_flat);
        tagForm.Items.Add("Section", ComponentType.Section, HtmlSectionType.NoTag).Data = ObjectCompiler.ToData(User, RunOption, FilterItems);
        return ElementCompiler.Compile(User, RunOption, tagForm, RunOption.DrawOption, BaseDetail.GetList());
    }

    //#Region <<--فرستادن خروجی-->>

    /// <summary>
    /// نمایش خروجی
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="Condition">شرط جستجو</param>
    /// <param name="ReportHeader">سرعنوان</param>
    /// <param name="Body">بدنه</param>
    /// <param name="ReportFooter">پانوشت</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public ActionResult ShowExport(AdvUser User, RunOption RunOption, AdvObjectConditions Condition, ReportPart? ReportHeader, ActionResult? Body, ReportPart? ReportFooter, JsonList BaseDetail)
    {
        #region <<--دریافت عنوان فیلتر-->>
        // The filter title is the condition's FilterTitle unless a _FilterTitle attribute
        // overrides it. Either way, if the result is a short code it is compiled through
        // UltraCompiler.
        var filterTitle = Condition.FilterTitle(User);
        if (RunOption.CheckAttribute(ObjectAttribute._FilterTitle))
        {
            filterTitle = RunOption.GetAttribute(ObjectAttribute._FilterTitle);
        }
        if (Code.CheckShortCode(filterTitle))
        {
            filterTitle = UltraCompiler.Compile(User, RunOption, filterTitle, null, BaseDetail).ToString();
        }
        #endregion

        // The rendered report title and the filter title are appended to a JsonArray built from
        // BaseDetail. Header and footer short codes are compiled against that list, so they can
        // use ReportTitle and FilterTitle.
        string reportTitle = RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail);

        using JsonList BaseDetailWithReportTitle = new JsonArray(BaseDetail);
        using DrawOption drawOption = new(RunOption, DrawType.Report);

        BaseDetailWithReportTitle.Append("ReportTitle", reportTitle);
        BaseDetailWithReportTitle.Append("FilterTitle", filterTitle);

        // The output is header, then body, then footer, and each is skipped when null or empty.
        // Only the header and footer are compiled as short codes; Body is appended as given.
        ActionResult resultData = new ActionResult();
        #region <<--Header-->>
        if (ReportHeader != null && !ReportHeader.IsNullOrEmpty())
        {
            resultData.Append(ShortCodes.Compile(User, RunOption, ReportHeader.ToString(), null, BaseDetailWithReportTitle));
        }
        #endregion
        #region <<--Body-->>
        if (Body != null && !Body.IsNullOrEmpty())
        {
            resultData.Append(Body.ToString());
        }
        #endregion
        #region <<--Footer-->>
        if (ReportFooter != null && !ReportFooter.IsNullOrEmpty())
        {
            resultData.Append(ShortCodes.Compile(User, RunOption, ReportFooter.ToString(), null, BaseDetailWithReportTitle));
        }
        #endregion
        return resultData;
    }
    /// <summary>
    /// نمایش خروجی - نمایش وب
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="SearchData">داده</param>
    /// <param name="Html">داده</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public ActionResult ShowWebList(AdvUser User, RunOption RunOption, ActionResult? SearchData, ActionResult? Html, JsonList BaseDetail)
    {
        using JsonList BaseDetailWithOption = new JsonArray();
        // A search header is shown when SearchData is non-empty and _IsSearch is either absent or
        // passes CheckBoolean. For example, _IsSearch "false" hides the header even when search
        // HTML exists.
        bool haveFilter = false;
        if (!SearchData.IsNullOrEmpty())
        {
            if (!RunOption.CheckAttribute(ObjectAttribute._IsSearch) || Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsSearch)))
            {
                haveFilter = true;
            }
        }
        // The list type defaults to NormalList. ToEnum is given NormalList as its second argument,
        // as with the search type.
        var objectType = ObjectListType.NormalList;
        if (RunOption.CheckAttribute(ObjectAttribute._ListType))
        {
            objectType = RunOption.GetAttribute(ObjectAttribute._ListType).ToEnum(ObjectListType.NormalList);
        }
        #region <<--انتقال پارامترها-->>
        if (RunOption.Object != null && RunOption.Object.Options != null)
        {
            foreach (var item in RunOption.Object.Options)
            {
                if (item.OptionName.StartsWith("_is", StringComparison.OrdinalIgnoreCase))
                {
                    BaseDetailWithOption.AddReplace(item.OptionName, item.ToString());
                }
            }

        }
        #endregion
        switch (objectType)
        {
            #region <<---------[NormalList]--------->>
            // In a NormalList page, both the Class and ClassContainer attributes go on the page.
            // It has an optional ObjectName + "Header" division holding SearchData and an
            // ObjectName + "Data" division holding Html. The Data division is the target of the
            // simple search's Search button.
            case ObjectListType.NormalList:
                using (AdvObjectItem tagPage = new("Page", ComponentType.Division))
                {
                    #region <<--Items-->>
                    tagPage.Items = new();
                    #region <<--Class-->>
                    if (RunOption.CheckAttribute(ObjectAttribute.Class))
                    {
                        tagPage.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));
                    }
                    if (RunOption.CheckAttribute(ObjectAttribute.ClassContainer))
                    {
                        tagPage.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassContainer));
                    }
                    #endregion
                    #region <<--Search-->>
                    if (haveFilter && !SearchData.IsNullOrEmpty())
                    {
                        var tagSearch = tagPage.Items.Add(RunOption.Object.ObjectName + "Header", ComponentType.Division);
                        tagSearch.Value = SearchData;
                        tagSearch.Class.Append("sp-p-header");
                        tagSearch.Class.Append("sp-c-12");
                        if (RunOption.CheckAttribute(ObjectAttribute.ClassHeader))
                        {
                            tagSearch.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassHeader));
                        }
                        tagSearch.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                    }
                    #endregion
                    #region <<--Data-->>
                    var tagData = tagPage.Items.Add(RunOption.Object.ObjectName + "Data", ComponentType.Division);
                    tagData.Class.Append("sp-p-data");
                    tagData.Class.Append("sp-c-12");
                    tagData.Value = Html;
                    tagData.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                    #endregion
                    #endregion
                    return ElementCompiler.Compile(User, RunOption, tagPage, RunOption.DrawOption, BaseDetail);
                }
            #endregion
            #region <<-----------[Chart]----------->>
            // Every other list type shares this layout. Only ClassContainer goes on the page.
            // After the optional header comes an optional filter-title division from
            // RunOption.Object.Condition. When _IsGroupData is on, an empty ObjectName + "Group"
            // division follows. Last is the data division, which adds sp-pt-1 and the ClassBody
            // attribute.
            case ObjectListType.Total:
            case ObjectListType.Chart:
            case ObjectListType.Cards:
            case ObjectListType.TimeLine:
            case ObjectListType.List:
            case ObjectListType.Kanban:
            case ObjectListType.NewsList:
            default:
                using (AdvObjectItem tagPage = new AdvObjectItem("Page", ComponentType.Division))
                {
                    tagPage.Items = new AdvObjectItems();
                    #region <<--Class-->>
                    if (RunOption.CheckAttribute(ObjectAttribute.ClassContainer))
                    {
                        tagPage.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassContainer));
                    }
                    #endregion
                    #region <<--Search-->>
                    if (haveFilter)
                    {
                        var tagSearch = tagPage.Items.Add(RunOption.Object.ObjectName + "Header", ComponentType.Division);
                        tagSearch.Class.Append("sp-p-header");
                        tagSearch.Class.Append("sp-c-12");
                        if (RunOption.CheckAttribute(ObjectAttribute.ClassHeader))
                        {
                            tagSearch.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassHeader));
                        }
                        tagSearch.Value = SearchData;
                        tagSearch.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                    }
                    #endregion
                    #region <<--FilterTitle-->>
                    if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsFilterTitle)))
                    {
                        var tagFilterTitle = tagPage.Items.Add(RunOption.Object.ObjectName + "FilterTitle", ComponentType.Division, HtmlDivisionType.NoContainer);
                        tagFilterTitle.Class.Append("sp-p-filter");
                        tagFilterTitle.Class.Append("sp-c-12");
                        tagFilterTitle.Value = new(RunOption.Object.Condition.FilterTitle(User));
                    }
                    #endregion
                    #region <<--SearchData(Category/Detail)-->>
                    if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsGroupData)))
                    {
                        var tagGroupData = tagPage.Items.Add(RunOption.Object.ObjectName + "Group", ComponentType.Division);
                        tagGroupData.Class.Append("sp-p-group");
                        tagGroupData.Class.Append("sp-c-12");
                        tagGroupData.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                    }
                    #endregion
                    #region <<--Data-->>
                    var tagData = tagPage.Items.Add(RunOption.Object.ObjectName + "Data", ComponentType.Division);
                    tagData.Class.Append("sp-p-data");
                    tagData.Class.Append("sp-c-12 sp-pt-1");
                    if (RunOption.CheckAttribute(ObjectAttribute.ClassBody))
                    {
                        tagData.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassBody));
                    }
                    tagData.Value = Html;
                    tagData.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                    #endregion
                    return ElementCompiler.Compile(User, RunOption, tagPage, RunOption.DrawOption, BaseDetail);
                }
                #endregion
        }
    }

    //#Region <<--فشرده سازی خروجی-->>

    /// <summary>
    /// فشرده سازی - سرعنوان
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="Items">فیلدها</param>
    /// <param name="DrawOption">کشیدن</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public ActionResult CreatePageHeader(AdvUser User, RunOption RunOption, ObjectItems Items, DrawOption? DrawOption, JsonList BaseDetail)
    {
        using DrawOption drawOption = new(DrawOption);
        using HtmlTag tagPage = new("", "div");
        // The caller's DrawOption is copied and set to the Header position. The compiled items are
        // wrapped in a div with class sp-page-header, plus the collection's ClassContainer when
        // the collection is non-empty and declares one.
        drawOption.Position = DrawPosition.Header;
        tagPage.Class.Append("sp-page-header");
        if (Items.Count > 0 && Items.CheckAttribute(ItemAttribute.ClassContainer))
        {
            tagPage.Class.Append(Items.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, null, BaseDetail));
        }
        tagPage.InnerHtml.Append(ElementCompiler.Compiles(User, RunOption, Items, drawOption, BaseDetail));
        return new ActionResult(tagPage.Draw(User, RunOption, drawOption, null, BaseDetail));
    }
    /// <summary>
    /// فشرده سازی - پس زمینه
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="Report">گزارش</param>
    /// <param name="Items">فیلدها</param>
    /// <param name="Data">داده</param>
    /// <param name="DrawOption">کشیدن</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public Report CreatePageBody(AdvUser User, RunOption RunOption, Report Report, ObjectItems? Items, AdvData Data, DrawOption? DrawOption, JsonList BaseDetail)
    {
        // Each item is given the same Data before ElementCompiler.ParserReport writes it into
        // Report. The same Report instance is returned, unchanged when Items is null or empty.
        if (Items != null && Items.Count > 0)
        {
            foreach (var item in Items)
            {
                item.Data = Data;
                ElementCompiler.ParserReport(User, RunOption, Report, item, DrawOption, null, BaseDetail);
            }
        }
        return Report;
    }
    /// <summary>
    /// فشرده سازی - پانوشت
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="Items">فیلدها</param>
    /// <param name="DrawOption">کشیدن</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public ActionResult CreatePageFooter(AdvUser User, RunOption RunOption, ObjectItems Items, DrawOption? DrawOption, JsonList BaseDetail)
    {
        using DrawOption drawOption = new(DrawOption);
        // This mirrors CreatePageHeader, using the Footer position and the class sp-page-footer.
        using (HtmlTag tagPage = new("", "div"))
        {
            drawOption.Position = DrawPosition.Footer;
            tagPage.Class.Append("sp-page-footer");
            if (Items.Count > 0 && Items.CheckAttribute(ItemAttribute.ClassContainer))
            {
                tagPage.Class.Append(Items.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, null, BaseDetail));
            }
            tagPage.InnerHtml.Append(ElementCompiler.Compiles(User, RunOption, Items, drawOption, BaseDetail));
            return new ActionResult(tagPage.Draw(User, RunOption, drawOption, null, BaseDetail));
        }
    }

    //#Region <<--------[ Export/Excel ]------>>

    /// <summary>
    /// ایجاد اکسل - پس زمینه ای
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">اجرا</param>
    /// <param name="Items">فیلدها</param>
    /// <param name="Data">داده</param>
    /// <param name="DrawOption">کشیدن</param>
    /// <param name="BaseDetail">پارامتر</param>
    /// <returns>نتیجه</returns>
    /// <exception cref="ArgumentNullException"></exception>
    public ActionResult CreateExcelBody(AdvUser User, RunOption RunOption, ObjectItems Items, AdvData Data, DrawOption? DrawOption, JsonList BaseDetail)
    {
        // The result is concatenated item by item: the item's title sub-items, then the item
        // itself, then its footer sub-items. Each item first receives the shared Data, and all
        // compiles here pass the DrawOption parameter.
        ActionResult actionResult = new();
        using DrawOption drawOption = new(DrawOption);
        using HtmlTag tagPage = new("", "div");
        drawOption.Position = DrawPosition.Body;
        tagPage.Class.Append("sp-page-body");
        if (Items.Count > 0 && Items.CheckAttribute(ItemAttribute.ClassContainer))
        {
            tagPage.Class.Append(Items.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, null, BaseDetail));
        }
        if (Items != null && Items.Count > 0)
        {
            foreach (var item in Items)
            {
                item.Data = Data;
                if (item.Title.Items != null && item.Title.Items.Count > 0)
                {
                    actionResult.Append(ElementCompiler.Compiles(User, RunOption, item.Title.Items, DrawOption, null, BaseDetail));
                }
                actionResult.Append(ElementCompiler.Compile(User, RunOption, item, DrawOption, null, BaseDetail));
                if (item.Footer.Items != null && item.Footer.Items.Count > 0)
                {
                    actionResult.Append(ElementCompiler.Compiles(User, RunOption, item.Footer.Items, DrawOption, null, BaseDetail));
                }

            }
        }
        return actionResult;
    }

}
