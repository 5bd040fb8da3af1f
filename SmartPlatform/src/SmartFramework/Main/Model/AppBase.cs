/*
 * Registers the AppBase object type with a handler that does nothing but report success.
 */
using SmartFramework.Sys.Common.Sync;

namespace SmartFramework.Main.Model
{
    public static class AppBase
    {
        public static void Initial()
        {
            Application.AppObjects.Add(UltraObjectType.AppBase, _ServiceBase, "91D56950-D192-42EC-B816-8B67DFFA032F", 1);
        }

        public static ActionResult _ServiceBase(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Succeeds for any input, including null arguments.
            return new ActionResult(ResultType.Success);
        }
    }
}
