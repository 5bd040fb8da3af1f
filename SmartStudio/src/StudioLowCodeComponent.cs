/*
 * Entry point for the low-code component pages. It requires an ObjectElementId parameter that
 * parses as an int, then picks a page from the action type found under BaseUrl. Items is the only
 * page that also receives StudioType. A missing id and an unparsable id both lead to the same
 * information note.
 */
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.IO.Compression;
using System;

internal static class StudioLowCodeComponent
{
    private const string BaseUrl = "/admin/studio/lowcode/component/";

    internal static ActionResult Draw(
        AdvUser User,
        RunOption RunOption,
        StudioType StudioType,
        Parameters BaseDetail,
        int ProgramId
    )
    {
        if (!BaseDetail.IsNullOrEmpty("ObjectElementId"))
        {
            int ObjectElementId;
            // int.TryParse rejects text such as "abc" or a value beyond the int range, and such
            // input gets the same note as a missing id.
            if (int.TryParse(BaseDetail["ObjectElementId"].ToString(), out ObjectElementId))
            {
                // An empty action type selects the component page itself, which holds the tabs
                // that request the other actions.
                string actionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

                switch (actionType)
                {
                    case "":
                        return LowCodeComponent.Show(User, RunOption, BaseDetail, ProgramId, ObjectElementId);
                    case "design":
                        return LowCodeComponentDesign.Show(User, RunOption, BaseDetail, ProgramId, ObjectElementId);
                    case "detail":
                        return LowCodeComponentDetail.Show(User, RunOption, BaseDetail, ProgramId, ObjectElementId);
                    case "items":
                        return LowCodeComponentItems.Show(User, RunOption, StudioType, BaseDetail, ProgramId, ObjectElementId);
                    case "event":
                        return LowCodeComponentEvent.Show(User, RunOption, BaseDetail, ProgramId, ObjectElementId);
                    // Any other action gets a plain message result rather than a page.
                    default:
                        return new ActionResult(User.Message(Messages.MessageMustStartElementName));
                }
            }
            else
            {
                return UltraPage.ShowNote(
                    User, RunOption, ResultType.Information,
                    Titles.ManageStudio, Messages.SpecifiedParameters,
                    new Enum[] { Suggestions.ConfirmExistElementId },
                    "", ""
                );
            }
        }
        else
        {
            return UltraPage.ShowNote(
                User, RunOption, ResultType.Information,
                Titles.ManageStudio, Messages.SpecifiedParameters,
                new Enum[] { Suggestions.ConfirmExistElementId },
                "", ""
            );
        }
    }
}
