

/*
 * Dispatches one object's pages in the low-code studio by action name to the form class for that
 * page. It handles the save action itself, storing the object's query and value text through
 * ObjectHandler.SaveObjectText. StudioLowCode.Draw calls it only after ObjectId has parsed,
 * passing the request's fields as a JsonList.
 */
namespace SmartPlatform.Studio.Appearances
{
    /// <summary>
    /// StudioLowCode => Object
    /// </summary>
    internal class StudioLowCodeObject
    {
        /// <summary>
        /// آدرس صفحه
        /// </summary>
        private static string BaseUrl = "/admin/studio/lowcode/object/";

        /// <summary>
        /// نمایش
        /// </summary>
        internal static ActionResult Draw(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, JsonList BaseDetail)
        {
            // Mind the argument order: FormLowCodeObject and FormLowCodeDetail take ObjectId
            // before ProgramId, while the other forms take ProgramId first. Only some of them
            // receive the request's fields.
            switch (Code.GetActionType(User, RunOption, BaseDetail, BaseUrl))
            {
                case "": // پیش فرض
                    return FormLowCodeObject.Show(User, RunOption, ObjectId, ProgramId);

                // detail and edit open the same form with the same arguments.
                case "detail":
                    return FormLowCodeDetail.Show(User, RunOption, ObjectId, ProgramId);

                case "edit":
                    return FormLowCodeDetail.Show(User, RunOption, ObjectId, ProgramId);

                case "items":
                    return FormLowCodeItems.Show(User, RunOption, ProgramId, ObjectId, BaseDetail);

                case "actions":
                    return FormLowCodeActions.Show(User, RunOption, ProgramId, ObjectId, BaseDetail);

                case "tree":
                    // tree returns the literal text tree rather than a page.
                    return new ActionResult("tree");

                case "text":
                    return FormLowCodeText.Show(User, RunOption, ProgramId, ObjectId);

                case "options":
                    return FormLowCodeOptions.Show(User, RunOption, ProgramId, ObjectId, BaseDetail);

                case "menus":
                    return FormLowCodeMenus.Show(User, RunOption, ProgramId, ObjectId, BaseDetail);

                case "filters":
                    return FormLowCodeFilters.Show(User, RunOption, ProgramId, ObjectId, BaseDetail);

                case "rules":
                    return FormLowCodeRules.Show(User, RunOption, ProgramId, ObjectId, BaseDetail);

                case "parameters":
                    return FormLowCodeParameters.Show(User, RunOption, ProgramId, ObjectId, BaseDetail);

                case "settings":
                    return FormLowCodeSettings.Show(User, RunOption, ProgramId, ObjectId, BaseDetail);

                case "save":
                    return SaveText(User, RunOption, ProgramId, ObjectId, BaseDetail);

                default:
                    // An unrecognised action returns a bare Successful result, not an error.
                    return new ActionResult(ResultType.Successful);
            }
        }

        /// <summary>
        /// ذخیره متن شئ
        /// </summary>
        internal static ActionResult SaveText(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, JsonList BaseDetail)
        {
            // اطلاعات ارسال نشده است
            if (BaseDetail.IsNull("ObjectQuery") || BaseDetail.IsNull("ObjectValue"))
            {
                // Both ObjectQuery and ObjectValue must be present. If either is null, nothing is
                // saved and a SaveFailed error notice is returned.
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.SaveFailed, "", "");
            }
            else
            {
                using (JsonList Values = new JsonArray())
                {
                    Values.Add("ObjectId", ObjectId, FieldType.Number);

                    // متن شئ
                    string ObjectQuery = BaseDetail.Get("ObjectQuery");
                    string ObjectValue = BaseDetail.Get("ObjectValue");

                    // ذخیره اطلاعات
                    SqlResult Result = ObjectHandler.SaveObjectText(User, RunOption, ProgramId, ObjectId, ObjectQuery, ObjectValue);

                    // Any result other than Successful gets the same SaveFailed notice as missing
                    // input, so the handler's own detail is not shown.
                    if (Result.ResultType == ResultType.Successful)
                    {
                        return JavaScript.ShowNotice(User, LogType.Success, Titles.Information, Messages.UpdateSuccessfully, "", "");
                    }

                    return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.SaveFailed, "", "");
                }
            }
        }
    }
}
