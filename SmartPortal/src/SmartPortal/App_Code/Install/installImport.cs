/*
 * Handles an object import request. Without an Import parameter it shows the import page.
 * Otherwise it imports the posted Import text into the user's program, using options read from the
 * request, and answers with a plain status string. A successful import is reopened by its result
 * id and serialized to JSON, and the reply is "OK:" followed by the MD5 of that JSON text.
 */
using SmartPlatform.DataControl;
using System;
using System.Web;

namespace SmartPortal.App_Code.Install
{
    public static class InstallImport
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/import/");

            if (BaseDetail["Import"] == null)
            {
                return PortalPage.ShowImport(User, RunOption, Titles.ImportAdv, "/import/", "", BaseDetail);
            }

            using (var Option = new ImportOption())
            {
                // Replace defaults to No and becomes Yes only when Replace is present and
                // CheckBoolean returns true. Preview and History keep the ImportOption defaults
                // unless their parameters are present.
                Option.Replace = ReplaceType.No;
                if (!BaseDetail.IsNullOrEmpty("Replace") && Code.CheckBoolean(BaseDetail["Replace"].ToString()) == true)
                {
                    Option.Replace = ReplaceType.Yes;
                }
                if (!BaseDetail.IsNullOrEmpty("Preview"))
                {
                    Option.Preview = Code.CheckBoolean(BaseDetail["Preview"].ToString());
                }
                if (!BaseDetail.IsNullOrEmpty("History"))
                {
                    Option.History = Code.CheckBoolean(BaseDetail["History"].ToString());
                }

                var Result = PlatformTransfer.ImportObject(User, RunOption, User.Program(RunOption), Option, BaseDetail["Import"].ToString());
                if (Result.ResultType == ResultType.Success)
                {
                    using (var Object = ObjectHandler.Open(User, RunOption, (int)Result.ResultId, false, false))
                    {

                        Json Json = ObjectHandler.SaveToJson(User, RunOption, Object, out ActionMessage ActionMessage);
                        if (Json != null)
                        {
                            return new ActionResult("OK:" + Code.Md5(Json.ToString()));
                        }
                        // Reached when serialization returns null. The message is built from the
                        // import result type, which is Success on this path, followed by the
                        // import note.
                        return new ActionResult("Error:" + User.Message(Code.Message(Result.ResultType)) + ":" + Result.Note);
                    }

                }
                else
                {
                    // Failure replies take the form Error:<message>:<note>.
                    return new ActionResult("Error:" + User.Message(Code.Message(Result.ResultType)) + ":" + Result.Note);
                }
            }
        }
    }
}
