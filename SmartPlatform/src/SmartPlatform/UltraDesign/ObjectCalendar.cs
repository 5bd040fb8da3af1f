/*
 * Renders a calendar object page and handles its setting action. Draw first lets
 * UltraObjectHandler.LoadAndAction produce an early result; otherwise it builds a page header,
 * compiles one calendar element into it and passes the output to UltraPage.Show. Setting sends the
 * object's setting URL to Code.GetActionType.
 */
using System;
using System.Net.Mail;
using System.Xml.Serialization;

namespace SmartPlatform.UltraDesign
{
    /// <summary>
    /// Object Calendar Class
    /// </summary>
    public static class ObjectCalendar
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            string LayoutLocation;
            // A non-null result from LoadAndAction is returned as is, and only a null result lets
            // the page be built.
            ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out LayoutLocation);
            if (Result != null)
                return Result;

            //Page Header
            using (ActionResult Out = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
            {
                using (AdvObjectItem TableStructure = new AdvObjectItem("Calendar", ComponentType.Calendar))
                {
                    // The calendar element carries the current object's name.
                    TableStructure.ItemName = RunOption.Object.ObjectName;
                    Out.Append(ElementCompiler.Compile(User, RunOption, TableStructure, RunOption.DrawOption, BaseDetail.GetList()));
                    // Show runs inside both using blocks, so Out and TableStructure are disposed
                    // only after Show returns.
                    return UltraPage.Show(User, RunOption, Object, Out, BaseDetail);
                }
            }
        }

        public static ActionResult Setting(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            // The setting URL is the object URL with "/setting/" appended; GetActionType's return
            // value is ignored and a 200 result is always returned.
            Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/setting/"));
            return new ActionResult(ResultType.Result200);
        }
    }
}
