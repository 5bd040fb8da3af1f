
/*
 * Stores a default path for the user. Both the "page" and "program" actions copy the Path
 * parameter into User.DefaultPage and answer with a saved notice. Any other action returns a plain
 * success result.
 */
namespace SmartPlatform
{
    internal class AccountDefault
    {
        /// <summary>
        /// The base address of these actions; the action word is read relative to it.
        /// </summary>
        private static string BaseUrl = UltraUrl.Combine(Application.DefaultUserUrl, "/default/");
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            int ProgramId = User.Program(RunOption).ProgramId;
            // Only "page" and "program" change anything; an empty or unknown action changes
            // nothing.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "page":
                    return SetDefaultPage(User, RunOption, ProgramId, BaseDetail);
                case "program":
                    return SetDefaultProgram(User, RunOption, ProgramId, BaseDetail);
                default:
                    return new ActionResult(ResultType.Success);
            }
        }
        public static ActionResult SetDefaultPage(AdvUser User, RunOption RunOption, int ProgramId, Parameters BaseDetail)
        {
            User.DefaultPage = BaseDetail.Get("Path");
            return JavaScript.ShowNotice( LogType.Update, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
        }

        public static ActionResult SetDefaultProgram(AdvUser User, RunOption RunOption, int ProgramId, Parameters BaseDetail)
        {
            User.DefaultPage = BaseDetail.Get("Path");
            return JavaScript.ShowNotice( LogType.Update, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
        }
    }
}
