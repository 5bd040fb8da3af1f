/*
 * Converts a ProgramInfo to a Json tree and rebuilds a ProgramInfo from that tree, so the two
 * methods work as a pair. SaveToJson always writes "Program", "Schema" and "ReportSetting" as
 * object nodes. It then adds one array section for each collection that is non-null and non-empty.
 * Load reads "Program" into a new ProgramInfo and refills each collection whose section is
 * present. Section keys match property names except MenuClasses, which is stored under
 * "ClassMenus". Both methods pass User and RunOption only to elements, element items and
 * permissions.
 */
using SmartFramework;

public static class ProgramCompiler
{
    /// <summary>
    /// The first three sections are written without null checks, so SelectProgram, its
    /// ProgramSchema and its ReportSetting must all be non-null. Each of these becomes an object
    /// node whose Items are that member's own ToJson output turned into an array.
    /// </summary>
    public static Json SaveToJson(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram)
    {
        Json json = new Json();
        var program = json.Add("Program", "");
        program.Type = DataType.JsonObject;
        program.Items = SelectProgram.ToJson().ToArray();
        var schema = json.Add("Schema", "");
        schema.Type = DataType.JsonObject;
        schema.Items = SelectProgram.ProgramSchema.ToJson().ToArray();
        var reportSetting = json.Add("ReportSetting", "");
        reportSetting.Type = DataType.JsonObject;
        reportSetting.Items = SelectProgram.ReportSetting.ToJson().ToArray();

        // A null or empty collection writes no section at all, rather than an empty array. For
        // example, an Elements list with 0 entries leaves no "Elements" key, and Load then keeps
        // whatever the ProgramInfo constructor produced for that collection.
        if (SelectProgram.Elements != null && SelectProgram.Elements.Count > 0)
        {
            var section = json.Add("Elements", "");
            section.Type = DataType.JsonArray;
            section.Items = new JsonArray();
            foreach (var i in SelectProgram.Elements)
            {
                // Append with an empty name and value creates an unnamed array slot. Setting its
                // type to JsonObject lets it hold the element's fields as child items.
                var item = section.Items.Append("","");
                item.Type = DataType.JsonObject;
                ActionMessage message;
                // Elements serialize with the caller's User and RunOption, and the ActionMessage
                // out parameter is required by this ToJson overload.
                item.Items = i.ToJson(User, RunOption, out message).ToArray();
            }
        }

        if (SelectProgram.Defaults != null && SelectProgram.Defaults.Count > 0)
        {
            var section = json.Add("Defaults", "");
            section.Type = DataType.JsonArray;
            section.Items = new JsonArray();
            foreach (var i in SelectProgram.Defaults)
            {
                var item = section.Items.Append("", "");
                item.Type = DataType.JsonObject;
                item.Items = i.ToJson().ToArray();
            }
        }

        if (SelectProgram.SettingPages != null && SelectProgram.SettingPages.Count > 0)
        {
            var section = json.Add("SettingPages", "");
            section.Type = DataType.JsonArray;
            section.Items = new JsonArray();
            foreach (var i in SelectProgram.SettingPages)
            {
                var item = section.Items.Append("", "");
                item.Type = DataType.JsonObject;
                item.Items = i.ToJson().ToArray();
            }
        }

        if (SelectProgram.Dashboards != null && SelectProgram.Dashboards.Count > 0)
        {
            var section = json.Add("Dashboards", "");
            section.Type = DataType.JsonArray;
            section.Items = new JsonArray();
            foreach (var i in SelectProgram.Dashboards)
            {
                var item = section.Items.Append("", "");
                item.Type = DataType.JsonObject;
                item.Items = i.ToJson().ToArray();
            }
        }

        if (SelectProgram.Permissions != null && SelectProgram.Permissions.Count > 0)
        {
            var section = json.Add("Permissions", "");
            section.Type = DataType.JsonArray;
            section.Items = new JsonArray();
            foreach (var i in SelectProgram.Permissions)
            {
                var item = section.Items.Append("", "");
                item.Type = DataType.JsonObject;
                // Permissions are written with User and RunOption, matching Load, which passes the
                // same two values to the ProgramPermission constructor.
                item.Items = i.ToJson(User, RunOption).ToArray();
            }
        }

        if (SelectProgram.Parameters != null && SelectProgram.Parameters.Count > 0)
        {
            var section = json.Add("Parameters", "");
            section.Type = DataType.JsonArray;
            section.Items = new JsonArray();
            foreach (var i in SelectProgram.Parameters)
            {
                var item = section.Items.Append("", "");
                item.Type = DataType.JsonObject;
                item.Items = i.ToJson().ToArray();
            }
        }

        if (SelectProgram.ObjectCategories != null && SelectProgram.ObjectCategories.Count > 0)
        {
            var section = json.Add("ObjectCategories", "");
            section.Type = DataType.JsonArray;
            section.Items = new JsonArray();
            foreach (var i in SelectProgram.ObjectCategories)
            {
                var item = section.Items.Append("", "");
                item.Type = DataType.JsonObject;
                item.Items = i.ToJson().ToArray();
            }
        }

        if (SelectProgram.ObjectTags != null && SelectProgram.ObjectTags.Count > 0)
        {
            var section = json.Add("ObjectTags", "");
            section.Type = DataType.JsonArray;
            section.Items = new JsonArray();
            foreach (var i in SelectProgram.ObjectTags)
            {
                var item = section.Items.Append("", "");
                item.Type = DataType.JsonObject;
                item.Items = i.ToJson().ToArray();
            }
        }

        if (SelectProgram.Menus != null && SelectProgram.Menus.Count > 0)
        {
            var section = json.Add("Menus", "");
            section.Type = DataType.JsonArray;
            section.Items = new JsonArray();
            foreach (var i in SelectProgram.Menus)
            {
                var item = section.Items.Append("", "");
                item.Type = DataType.JsonObject;
                item.Items = i.ToJson().ToArray();
            }
        }

        if (SelectProgram.MenuClasses != null && SelectProgram.MenuClasses.Count > 0)
        {
            // The key here is "ClassMenus", not the property name MenuClasses. Load reads the same
            // key, so renaming either side breaks the round trip.
            var section = json.Add("ClassMenus", "");
            section.Type = DataType.JsonArray;
            section.Items = new JsonArray();
            foreach (var i in SelectProgram.MenuClasses)
            {
                var item = section.Items.Append("", "");
                item.Type = DataType.JsonObject;
                item.Items = i.ToJson().ToArray();
            }
        }

        return json;
    }
    /// <summary>
    /// Returns null when Base is null or has no "Program" entry. Otherwise it builds the
    /// ProgramInfo from "Program" and then overlays each array section it finds.
    /// </summary>
    public static ProgramInfo Load(AdvUser User, RunOption RunOption, Parameters Base)
    {
        if (Base != null && Base["Program"] != null)
        {
            // The ProgramInfo constructor receives only the "Program" items. Any collections it
            // fills are either kept or cleared below, depending on whether Base holds the matching
            // section.
            ProgramInfo Info = new ProgramInfo(Base["Program"].Items);

            // The section must pass IsNull and also have non-null Items before the collection is
            // touched. A present but item-less section therefore leaves the collection unchanged.
            if(!Base.IsNull("Elements") && Base["Elements"].Items!=null)
            {
                // An existing collection instance is reused and cleared rather than replaced. This
                // way the loaded entries replace, instead of append to, any entries set by the
                // constructor.
                if (Info.Elements == null) 
                    Info.Elements = new ObjectElements(); 
                else
                    Info.Elements.Clear();

                foreach (var i in Base["Elements"].Items)
                {
                    // Array entries with null Items are skipped without error. For example, 3
                    // stored elements with one null entry yield 2 loaded elements.
                    if(i.Items!=null)
                    {
                        // Add returns the added element, so nested "Items" can be attached to it
                        // afterward. Those nested items need User and RunOption to be built.
                        var o = Info.Elements.Add(new AdvObjectElement(i.Items));
                        // Nested items are built only when the "Items" key exists and has
                        // children. Otherwise the element keeps whatever Items its own constructor
                        // set.
                        if (i.Items["Items"] != null && i.Items["Items"].Items != null)
                            o.Items = new ObjectElementItems(User, RunOption, i.Items["Items"].Items);
                    }
                }
            }

            if (!Base.IsNull("Defaults") && Base["Defaults"].Items != null)
            {
                if (Info.Defaults == null)
                    Info.Defaults = new ProgramDefaults();
                else
                    Info.Defaults.Clear();

                // Defaults, setting pages, dashboards, parameters, categories and tags all follow
                // the same pattern: clear or create, then add one object per non-null entry.
                foreach (var i in Base["Defaults"].Items)
                    if (i.Items != null)
                        Info.Defaults.Add(new ProgramDefault(i.Items));
            }

            if (!Base.IsNull("SettingPages") && Base["SettingPages"].Items != null)
            {
                if (Info.SettingPages == null)
                    Info.SettingPages = new ProgramSettingPages();
                else
                    Info.SettingPages.Clear();

                foreach (var i in Base["SettingPages"].Items)
                    if (i.Items != null)
                        Info.SettingPages.Add(new ProgramSettingPage(i.Items));
            }

            if (!Base.IsNull("Dashboards") && Base["Dashboards"].Items != null)
            {
                if (Info.Dashboards == null)
                    Info.Dashboards = new ProgramDashboards();
                else
                    Info.Dashboards.Clear();

                foreach (var i in Base["Dashboards"].Items)
                    if (i.Items != null)
                        Info.Dashboards.Add(new ProgramDashboard(i.Items));
            }

            if (!Base.IsNull("Permissions") && Base["Permissions"].Items != null)
            {
                if (Info.Permissions == null)
                    Info.Permissions = new ProgramPermissions();
                else
                    Info.Permissions.Clear();

                foreach (var i in Base["Permissions"].Items)
                    if (i.Items != null)
                        Info.Permissions.Add(new ProgramPermission(User, RunOption, i.Items));
            }

            if (!Base.IsNull("Parameters") && Base["Parameters"].Items != null)
            {
                if (Info.Parameters == null)
                    Info.Parameters = new ProgramParameters();
                else
                    Info.Parameters.Clear();

                foreach (var i in Base["Parameters"].Items)
                    if (i.Items != null)
                        Info.Parameters.Add(new ProgramParameter(i.Items));
            }

            if (!Base.IsNull("ObjectCategories") && Base["ObjectCategories"].Items != null)
            {
                if (Info.ObjectCategories == null)
                    Info.ObjectCategories = new AdvObjectCategories();
                else
                    Info.ObjectCategories.Clear();

                foreach (var i in Base["ObjectCategories"].Items)
                    if (i.Items != null)
                        Info.ObjectCategories.Add(new AdvObjectCategory(i.Items));
            }

            if (!Base.IsNull("ObjectTags") && Base["ObjectTags"].Items != null)
            {
                if (Info.ObjectTags == null)
                    Info.ObjectTags = new AdvObjectTags();
                else
                    Info.ObjectTags.Clear();

                foreach (var i in Base["ObjectTags"].Items)
                    if (i.Items != null)
                        Info.ObjectTags.Add(new AdvObjectTag(i.Items));
            }

            if (!Base.IsNull("Menus") && Base["Menus"].Items != null)
            {
                if (Info.Menus == null)
                    Info.Menus = new ProgramMenus();
                else
                    Info.Menus.Clear();

                foreach (var i in Base["Menus"].Items)
                    if (i.Items != null)
                    {
                        var Menu = new ProgramMenu(i.Items);
                        // Menus are added under the PlatformType and MenuType read from the parsed
                        // menu itself, so those values come from the stored data and not from
                        // array position.
                        Info.Menus.Add(Menu.PlatformType, Menu.MenuType, Menu);
                    }
            }

            if (!Base.IsNull("ClassMenus") && Base["ClassMenus"].Items != null)
            {
                if (Info.MenuClasses == null)
                    Info.MenuClasses = new ProgramMenuClasses();
                else
                    Info.MenuClasses.Clear();

                foreach (var i in Base["ClassMenus"].Items)
                    if (i.Items != null)
                    {
                        var Menu = new ProgramMenuClass(i.Items);
                        // Class menus add a third key taken from
                        // Menu.ApplicationClass.ApplicationClassId. Because that reference is read
                        // without a check, each parsed menu must have a non-null ApplicationClass.
                        Info.MenuClasses.Add(Menu.PlatformType, Menu.MenuType, Menu.ApplicationClass.ApplicationClassId, Menu);
                    }
            }

            // Sections missing from Base leave the matching collections exactly as the ProgramInfo
            // constructor created them.
            return Info;
        }

        return null;
    }
}
