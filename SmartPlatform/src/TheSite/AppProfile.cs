/*
 * Registers the application profile object with the empty name and the profile kinds it accepts.
 * It draws by running the registered web Profile object with the same user, options and details,
 * or returns NotFound when that object is missing.
 */
namespace TheSite
{
    internal partial class AppProfile : UltraObject
    {
        public AppProfile()
        {
            // Each name added below is a kind this app object offers; any kind not listed here is
            // not registered for it.
            UltraObjectItem Item = Application.AppObjects.Add(UltraObjectType.AppProfile, Draw, "EF63AE25-E90F-487C-A1FA-6ED0BD5648A8", 0);
            Item.Add("", "");
            Item.Add(UltraObjectProfileType.Register, "");
            Item.Add(UltraObjectProfileType.RegisterPage, "");
            Item.Add(UltraObjectProfileType.OneTimePassword, "");
            Item.Add(UltraObjectProfileType.Attach, "");
            Item.Add(UltraObjectProfileType.AttachPage, "");
            Item.Add(UltraObjectProfileType.Initial, "");
        }

        /// <summary>
        /// The app profile offers the same kinds as the web profile object, so it is drawn by it.
        /// </summary>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            UltraObjectItem Web = Application.Objects[UltraObjectType.Profile.ToString()];
            return Web != null ? Web.ObjectRun(User, RunOption, BaseDetail) : new ActionResult(ResultType.NotFound);
        }
    }
}
