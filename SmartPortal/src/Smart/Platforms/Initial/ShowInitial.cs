/*
 * Registers and renders the initial-settings board of the admin area. The parameterless Initial
 * adds an action whose handler is the three-argument Initial, so requests for that action reach
 * the overload that builds the page. The handler sends program id 0 to the platform's own initial
 * route and shows a warning when the program's initial data is empty. Otherwise it builds a board
 * holding one card template whose bracketed placeholders and If section ElementCompiler fills in
 * when it compiles the board.
 */
namespace Smart.Platforms.Initial
{
    /// <summary>
    /// نمایش تنظیم های اولیه
    /// </summary>
    public static class ShowInitial
    {
        #region Private
        /// <summary>
        /// Route the action is registered under. It is passed as the URL argument of
        /// Application.Add.
        /// </summary>
        private static string BaseUrl = "/admin/initial/";
        #endregion

        #region Initial

        public static void Initial()
        {
            ActionItem v;
            // Registers the action under the key "Platform.Initial". It passes the three-argument
            // overload as a method group, together with the action types, base security, the admin
            // theme, this route and the icon file.
            v=Application.Add("Platform.Initial" , "Initial" , Initial , new ActionType[] {ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform}, SecurityType.Base, ThemesType.AdminThemes, BaseUrl,"Initial.png");
            // The returned item is kept only to set its title from the language key
            // "language.Initial".
            v.ActTitle=new AdvObjectPart("language.Initial");
        }
        /// <summary>
        /// نمایش تنظیمات اولیه
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">تنظیمات جاری</param>
        /// <param name="BaseDetail">پارامترها</param>
        public static ActionResult Initial(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            var _ProgramId = User.Program(RunOption).ProgramId;
            // A program id of 0 is not looked up here. The same user, options and parameters are
            // re-run against "/admin/platform/initial/" instead.
            if (_ProgramId == 0) return Application.Run(User, RunOption, "/admin/platform/initial/", BaseDetail);
            // The loaded data is disposed when this block ends, on every return path below.
            using (var _Data = ProgramInitialHandler.Loads(User, RunOption, _ProgramId))
            {
                if (_Data.Empty())
                {
                    // Empty data gives a warning page that suggests refreshing, with no board
                    // built.
                    return UltraPage.ShowWarning(User, RunOption, "/admin/Initial/", "Initial.png", Titles.Initial, Messages.DataNotSet, new System.Enum[] { Suggestions.RefreshPage }, "", "", null, BaseDetail);
                }
                else
                {
                    using (var _Obj = new AdvObjectItem("Board", ComponentType.InitialSettingBoard))
                    {
                        _Obj.Items = new AdvObjectItems();

                        // The card is a template. [UserId], [GroupName] and [GroupTitle] are
                        // filled in at compile time, so a GroupName of "Admin" makes the image
                        // path "/themes/base/Users/AdminGroup.png".
                        var _OItem = _Obj.Items.AddByDivision("Card", ComponentType.InitialSettingCard, "sp-c-2");
                        _OItem.ItemName = "[UserId]";
                        _OItem.Image = new AdvObjectImage("/themes/base/Users/[GroupName]Group.png");
                        _OItem.Title = new AdvObjectPart("[GroupTitle]");
                        _OItem.Items = new AdvObjectItems();
                        _OItem.Footer.Items = new AdvObjectItems();
                        var _Condition = _OItem.Footer.Items.Add("Condition", ComponentType.System);
                        // Condition is an If section that evaluates "not(bool(Hidden))". Going by
                        // the inline comments, its Title items render when the test is true and
                        // its Footer items when it is false.
                        _Condition.AddAttribute(ItemAttribute.Type, HtmlSectionType.If.ToString());
                        _Condition.Action = new ActionResult("not(bool(Hidden))");

                        _Condition.Title.Items = new AdvObjectItems();
                        var _TIcon = _Condition.Title.Items.Add("TrueIcon", ComponentType.Activity);//simple Image of active boolen
                        _TIcon.Image = new AdvObjectImage("[BoolImage(true,20)]");

                        var _TButton = _Condition.Title.Items.Add("TrueIcon", ComponentType.LinkButton, HtmlButtonType.Button);//execute a command when active
                        _TButton.Class.Append(PlatformClass.Right);
                        _TButton.Class.Append("sp-btn-visible");
                        _TButton.Title = new AdvObjectPart(User.Title(Titles.Appearance));
                        // Both buttons post to object save with Type=Hidden and the row's
                        // [ObjectName]. The "sp-btn-visible" and "sp-btn-hidden" classes tell them
                        // apart, and DoCommand marks each as a command.
                        _TButton.Action = User.CreateUrl(RunOption, "/admin/platform/object/save/?Type=Hidden&ObjectName=[ObjectName]");
                        _TButton.AddAttribute(ItemAttribute.CommandType, Ultra_Type.DoCommand);

                        _Condition.Footer.Items = new AdvObjectItems();
                        var _FIcon = _Condition.Footer.Items.Add("FalseIcon", ComponentType.Activity);//simple Image when is false
                        _FIcon.Image = new AdvObjectImage("[BoolImage(false,20)]");

                        var _FButton = _Condition.Footer.Items.Add("FalseButton", ComponentType.LinkButton, HtmlButtonType.Button);//execute a command when false
                        _FButton.Class.Append(PlatformClass.Right);
                        _FButton.Class.Append("sp-btn-hidden");
                        _FButton.Title = new AdvObjectPart(User.Title(Titles.Hidden));
                        _FButton.Action = new ActionResult("/admin/platform/object/save/?Type=Hidden&ObjectName=[ObjectName]");
                        _FButton.AddAttribute(ItemAttribute.CommandType, Ultra_Type.DoCommand);

                        // Only the compiled board leaves the method. The element tree and the
                        // loaded data are disposed by the enclosing using blocks afterwards.
                        return ElementCompiler.Compile(User, RunOption, _Obj, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
            }
        }
        #endregion
    }
}
