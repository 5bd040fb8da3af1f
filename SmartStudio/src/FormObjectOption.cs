/*
 * Renders the option browser for one object: a two-pane toggle whose left pane searches and lists
 * option records, and whose right pane shows editor content the caller supplies. ShowOptions is
 * the shared worker. It loads the object's options, filtered by kind and an optional name search,
 * compiles them into a repeater of edit links with delete sub-links, and reports through
 * ExistRecord whether any rows came back. Search wraps three ShowOptions results as Other, Base
 * and Event tabs. The four-argument Show instead joins the three lists in order and uses the
 * ExistRecord flags to reveal at most one of them.
 */
using System;

internal static class FormObjectOption
{
    /// <summary>
    /// Used as the left form's action and as the prefix for the edit and delete URLs built in
    /// ShowOptions.
    /// </summary>
    private static string BaseUrl = "/admin/object/option/";

    /// <summary>
    /// Reault is content already rendered by the caller; it is placed unchanged into the right
    /// pane's OptionValue.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, ActionResult Reault, JsonList BaseDetail, int ObjectId)
    {

        using (var divObjectOption = new AdvObjectItem("Page", ComponentType.None, HtmlDivisionType.Container))
        {
            divObjectOption.Items = new AdvObjectItems();
            divObjectOption.Class.Append(PlatformClass.Layout);

            var Toggle = divObjectOption.Items.Add("Toggle", SystemElementType.Toggle, HtmlToggleType.Default);
            Toggle.Items = new AdvObjectItems();

            var ToggleLeft = Toggle.Items.Add("ToggleLeft", ComponentType.None, HtmlDivisionType.Default);
            ToggleLeft.Items = new AdvObjectItems();
            ToggleLeft.Class.Append("sp-top");

            var PanelLeft = ToggleLeft.Items.Add("PanelLeft", ComponentType.Form);
            PanelLeft.Items = new AdvObjectItems();
            PanelLeft.Class.Append("sp-c-12");
            PanelLeft.Action = new ActionResult(BaseUrl);

            var ObjectId_Item = PanelLeft.Items.Add("ObjectId", ComponentType.Hidden);
            ObjectId_Item.Value = new ActionResult(ObjectId.ToString());

            var ObjectTypeName = PanelLeft.Items.AddByDivision("ObjectTypeName", ComponentType.Label, "sp-center");
            ObjectTypeName.Value = new ActionResult(BaseDetail.Get("ObjectTypeName"));
            ObjectTypeName.ItemIsCompiled = false;

            // The search box posts to /search/, and because its Target is SearchResult, each
            // response replaces the list division below.
            var SearchText = PanelLeft.Items.AddByDivision("Text", ComponentType.Search, "sp-center");
            SearchText.Action = new ActionResult("/search/");
            SearchText.AddAttribute(ItemAttribute.data_ultra, Ultra_Type.Result);
            SearchText.AddAttribute(ItemAttribute.Target, "SearchResult");

            var SearchResult = PanelLeft.Items.Add("SearchResult", ComponentType.None, HtmlDivisionType.Default);
            // Filled on first render by calling Search with the same BaseDetail, so the pane opens
            // with the tabs already populated; BaseDetail's Text, if any, is applied as the
            // initial filter.
            SearchResult.Value = Search(User, RunOption, BaseDetail, ObjectId);
            SearchResult.Class.Append(PlatformClass.Calendar);

            var ToggleRight = Toggle.Items.Add("ToggleRight", ComponentType.None);
            ToggleRight.Items = new AdvObjectItems();
            var OptionValue = ToggleRight.Items.Add("OptionValue", ComponentType.None);
            OptionValue.Items = new AdvObjectItems();
            OptionValue.Value = Reault;
            OptionValue.ItemIsCompiled = false;
            return ElementCompiler.Compile(User, RunOption, divObjectOption, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// Returns the three option lists joined in the order Other, Base, Event, without tabs; only
    /// one list keeps a visible class.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, JsonList BaseDetail, int ObjectId)
    {

        var text = "";
        if (!BaseDetail.IsNullOrEmpty("Text"))
            text = BaseDetail["Text"].ToString();
        var Result = new ActionResult();
        bool ExistRecord;

        // Other means options whose kind is not in the Event and Base strings joined together.
        var Other = ShowOptions(User, RunOption, BaseDetail, ObjectId, text, "Other", "not in",
            ObjectProperties.ToString(OptionKind.Event) + ObjectProperties.ToString(OptionKind.Base), out ExistRecord).ToString();
        // Visibility cascade: Other shows whenever it has rows, Base only if Other is empty, and
        // Event only if both are empty. With Other empty and Base non-empty, Base loses the
        // sp-none class and the other two keep it. If all three are empty, all three stay hidden.
        if (ExistRecord)
            Other = Other.Replace("[ShowClass]", "");
        else
            Other = Other.Replace("[ShowClass]", "sp-none");
        Result.Append(Other);



        bool ExistRecord2;
        var Base = ShowOptions(User, RunOption, BaseDetail, ObjectId, text, "Base", "in", ObjectProperties.ToString(OptionKind.Base), out ExistRecord2).ToString();
        if ((!ExistRecord) && (ExistRecord2))
            Base = Base.Replace("[ShowClass]", "");
        else
            Base = Base.Replace("[ShowClass]", "sp-none");
        Result.Append(Base);

        bool ExistRecord3;
        var Event = ShowOptions(User, RunOption, BaseDetail, ObjectId, text, "Event", "in", ObjectProperties.ToString(OptionKind.Event), out ExistRecord3).ToString();
        if ((!ExistRecord2) && (!ExistRecord) && (ExistRecord3))
            Event = Event.Replace("[ShowClass]", "");
        else
            Event = Event.Replace("[ShowClass]", "sp-none");
        Result.Append(Event);
        return Result;
    }
    /// <summary>
    /// In is either "in" or "not in" and is passed to ObjectOptionHandler.Loads together with the
    /// OptionKind string, which picks whether rows of those kinds are included or excluded.
    /// </summary>
    private static ActionResult ShowOptions(AdvUser User, RunOption RunOption, JsonList BaseDetail, int ObjectId, string text, string DivName, string In, string OptionKind, out bool ExistRecord)
    {
        var Query_List = "";
        if (!String.IsNullOrEmpty(text))
            Query_List = "and(OptionName like N'%" + text.Replace("'", "''") + "%')";
        using (var dt = ObjectOptionHandler.Loads(User, RunOption, ObjectId, In, OptionKind, Query_List))
        {
            // ExistRecord is set from the loaded rows before any markup is built, so callers get
            // the flag even when the list is empty.
            ExistRecord = !dt.Empty();

            using (var divObjectOption = new AdvObjectItem("divOption" + DivName, ComponentType.None))
            {
                // [ShowClass] stays in the class string as literal text; only the four-argument
                // Show replaces it with nothing or sp-none.
                divObjectOption.Class.Append("sp-r sp-html [ShowClass]");
                divObjectOption.Items = new AdvObjectItems();
                var Section = divObjectOption.Items.Add("Section", ComponentType.Section);
                Section.Items = new AdvObjectItems();
                // The repeater binds to dt, so the bracketed [OptionName], [ObjectOptionId] and
                // [ObjectId] in the link below refer to row fields.
                Section.Data = dt;
                Section.AddAttribute(ItemAttribute.data_kind, HtmlSectionType.Repeater.ToString());
                var Link = Section.Items.Add("Link", SystemElementType.Link);
                Link.Image = User.CreateIcon(RunOption, "/images/Option/other.png");
                Link.Title = new AdvObjectPart("[OptionName]");
                Link.Items = new AdvObjectItems();
                // Clicking a row fetches its editor with a get request and puts the response into
                // divOptionValue.
                Link.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectOptionId=[ObjectOptionId]&ObjectId=[ObjectId]");
                Link.AddAttribute(ItemAttribute.data_ultra, Ultra_Type.get);
                Link.AddAttribute(ItemAttribute.Target, "divOptionValue");

                // Nested inside each link, the delete action loads in a window half the width and
                // height.
                var Delete = Link.Items.Add("delete", ComponentType.SubmitLink);
                Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectOptionId=[ObjectOptionId]&ObjectId=[ObjectId]");
                Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Delete.Image = User.CreateIcon(RunOption, "/object/delete.png");
                Delete.AddAttribute(ItemAttribute.data_ultra, Ultra_Type.load);
                Delete.AddAttribute(ItemAttribute.data_width, 0.5);
                Delete.AddAttribute(ItemAttribute.data_height, 0.5);
                // Compiling here, inside both using blocks, finishes rendering before the item
                // tree and the loaded rows are disposed.
                return ElementCompiler.Compile(User, RunOption, divObjectOption, RunOption.DrawOption, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Reads the same optional Text filter as Show and lays out the three lists as small tabs in a
    /// centered tablist.
    /// </summary>
    public static ActionResult Search(AdvUser User, RunOption RunOption, JsonList BaseDetail, int ObjectId)
    {
        var text = "";
        if (!BaseDetail.IsNullOrEmpty("Text"))
            text = BaseDetail["Text"].ToString();

        using (var divObjectOption = new AdvObjectItem("", ComponentType.None, HtmlDivisionType.Container))
        {
            divObjectOption.Items = new AdvObjectItems();
            var LeftTablist = divObjectOption.Items.AddByDivision("LeftTablist", ComponentType.Tablist, "sp-center");
            LeftTablist.Items = new AdvObjectItems();
            var OptionOther = LeftTablist.Items.Add("OptionOther", ComponentType.Tab);
            OptionOther.Title = new AdvObjectPart("[Language.Other]");
            bool ExistRecord;
            // The ExistRecord flags from these calls are not used to pick a tab here; each tab
            // always gets its list.
            OptionOther.Value = ShowOptions(User, RunOption, BaseDetail, ObjectId, text, "Other", "not in",
          ObjectProperties.ToString(OptionKind.Event) + ObjectProperties.ToString(OptionKind.Base), out ExistRecord);
            OptionOther.AddAttribute(ItemAttribute.data_class, "sp-tab-small");

            bool ExistRecord2;
            var OptionBase = LeftTablist.Items.Add("OptionBase", ComponentType.Tab);
            OptionBase.Title = new AdvObjectPart("[Language.Base]");
            OptionBase.Value = ShowOptions(User, RunOption, BaseDetail, ObjectId, text, "Base", "in", ObjectProperties.ToString(OptionKind.Base), out ExistRecord2);
            OptionBase.AddAttribute(ItemAttribute.data_class, "sp-tab-small");

            bool ExistRecord3;
            var OptionEvent = LeftTablist.Items.Add("OptionEvent", ComponentType.Tab);
            OptionEvent.Title = new AdvObjectPart("[Language.Event]");
            OptionEvent.Value = ShowOptions(User, RunOption, BaseDetail, ObjectId, text, "Event", "in", ObjectProperties.ToString(OptionKind.Event), out ExistRecord3);
            OptionEvent.AddAttribute(ItemAttribute.data_class, "sp-tab-small");
            return ElementCompiler.Compile(User, RunOption, divObjectOption, RunOption.DrawOption, BaseDetail);
        }
    }

}
