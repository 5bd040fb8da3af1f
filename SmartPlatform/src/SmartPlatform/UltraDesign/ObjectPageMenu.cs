/*
 * Renders an object as a menu. The menu item from ObjectHandler.CreateObjectMenu is drawn as a
 * button group whose children are link icons, with the sp-rtl class added for right-to-left
 * languages. When the menu has no items, the page falls back to compiling the object's query and
 * ObjectValue template. Either way, UltraPage.Show wraps the header and body, and Setting only
 * resolves the "/setting/" action type.
 */
using System;

namespace SmartPlatform.UltraDesign
{
    internal static class ObjectPageMenu
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            string LayoutLocation;
            // A non-null result from LoadAndAction ends the call before any menu is built.
            ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out LayoutLocation);
            if (Result != null)
                return Result;

            //Page Header
            using (ActionResult Out = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
            {
                // Show is called inside this using block, so the menu is disposed only after the
                // page result has been produced.
                using (AdvObjectItem Menu = ObjectHandler.CreateObjectMenu(User, RunOption, BaseDetail.GetList(), new int[] { 3, 4 }))
                {
                    // The element ids override how things are drawn: the container is drawn as
                    // Buttons and every child as LinkIcon. The cast assumes each child is an
                    // AdvObjectItem and throws InvalidCastException otherwise.
                    Menu.ElementId = (int)ComponentType.Buttons;
                    if (User.Language.IsRightToLeft)
                    {
                        Menu.Class.Append("sp-rtl");
                    }
                    if (Menu.Items != null && Menu.Items.Count > 0)
                    {
                        foreach (ObjectItem Item in Menu.Items)
                        {
                            ((AdvObjectItem)Item).ElementId = (int)SystemElementType.LinkIcon;
                        }

                        Out.Append(ElementCompiler.Compile(User, RunOption, Menu, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                    else
                    {
                        // An empty or null item list falls back to the object's own query and
                        // template instead of drawing an empty button bar.
                        Out.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(), RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));
                    }

                    return UltraPage.Show(User, RunOption, Object, Out, BaseDetail);
                }
            }
        }

        public static ActionResult Setting(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/setting/"));
            return new ActionResult(ResultType.Result200);
        }
    }
}
