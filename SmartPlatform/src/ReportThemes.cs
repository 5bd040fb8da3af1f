/*
 * Renders a report through an optional HTML theme template named by the run object's report-theme
 * attribute, with built-in renderers as the fallback. Both draw methods look for a template at
 * <themes>/Reports/<Theme>.htm and compile its short codes with the BaseDetail values. They return
 * the template only when the file exists and contains [Page_Content]. A theme of "none", in any
 * letter case, goes to ReportNone, and any other unusable theme goes to ReportDefault. The class
 * holds no state, so disposal only sets the disposed flag.
 */
using System;

public class ReportThemes : Disposable
{
    #region ReportThemes
    public ReportThemes()
    {

    }

    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

    #endregion

    #region Draw_Code

    public ActionResult DrawHtml(AdvUser User, RunOption RunOption, ActionResult Result, JsonList BaseDetail)
    {

        // Themes Type 
        var Theme = string.Empty;
        if (RunOption.Object != null && RunOption.CheckAttribute(ItemAttribute._ReportTheme))
            Theme = RunOption.GetAttribute(ItemAttribute._ReportTheme);

        if (!string.IsNullOrEmpty(Theme) && Theme.ToLower() != "none")
        {
            // The template comes from the user's admin themes folder; for example, theme Invoice
            // gives <admin themes>/Reports/Invoice.htm.
            var ReportThemePath = User.Themes( RunOption, ThemesType.AdminThemes) + "/Reports/" + Theme + ".htm";
            if (Application.Files.Exists(User, RunOption, ReportThemePath))
            {
                // Compile Page 
                ActionResult Page = Application.Files.OpenFile(User, RunOption, ReportThemePath, ActionCache.Full_Memory, out var Message);
                if (!Page.IsNullOrEmpty() && Page.Contains("[Page_Content]"))
                {
                    Page = ShortCodes.Compile(User, RunOption, Page, null, BaseDetail);
                    // The whole [BODY]…[/BODY] block of the compiled page, markers included, is
                    // the target of a Replace call with the already rendered report text in
                    // Result.
                    Page.Replace("[BODY]" + Code.GetTagBetween(Page.ToString(), "[BODY]", "[/BODY]") + "[/BODY]", Result.ToString());

                    return Page;
                }
            }
        }

        // Reached when the theme is empty or "none", the file is missing, or the page lacks
        // [Page_Content].
        if (Theme.ToLower() == "none")
            return ReportNone.DrawHtml(User, RunOption, Result, BaseDetail);

        return ReportDefault.DrawHtml(User, RunOption, Result, BaseDetail);
    }
    public ActionResult Draw(AdvUser User, RunOption RunOption, Report Report, ReportPage ReportPage, JsonList BaseDetail)
    {
        var ReportThemes = User.Themes(RunOption, ThemesType.AdminThemes);

        // Themes Type 
        var Theme = string.Empty;
        if (RunOption.Object != null)
        {
            if (RunOption.CheckAttribute(ItemAttribute._ReportTheme))
                Theme = RunOption.GetAttribute(ItemAttribute._ReportTheme);

            // Object theme mode CustomThemes with a named theme takes its report templates from
            // the shared theme folder, not the user's admin themes.
            if (RunOption.Object.ObjectThemes == (int)ThemesType.CustomThemes && !string.IsNullOrEmpty(RunOption.Object.ObjectTheme))
                ReportThemes = Application.DefaultThemesUrl + RunOption.Object.ObjectTheme + "/";
        }

        if (!string.IsNullOrEmpty(Theme) && Theme.ToLower() != "none")
        {
            var ReportThemePath = ReportThemes + "/Reports/" + Theme + ".htm";
            if (Application.Files.Exists(User, RunOption, ReportThemePath))
            {
                // Compile Page 
                ActionResult Page = Application.Files.OpenFile(User, RunOption, ReportThemePath, ActionCache.Full_Memory, out var Message);

                // Only the text between [BODY] and [/BODY] of the template is kept, and content
                // outside those markers is dropped.
                Page = new ActionResult(Code.GetTagBetween(Page.ToString(), "[BODY]", "[/BODY]"));

                // Layout and orientation become CSS class names; for example, layout A4 gives
                // sp-report-a4. They are added before the [Page_Content] check, so they stay in
                // BaseDetail even when a fallback renderer runs.
                BaseDetail.Add("ClassLayout", "sp-report-" + Report.DefaultLayout.Name.ToLower());
                BaseDetail.Add("ClassOrientation", "sp-report-" + Report.DefaultOrientation.ToString().ToLower());


                if (!Page.IsNullOrEmpty() && Page.Contains("[Page_Content]"))
                    return ShortCodes.Compile(User, RunOption, Page, null, BaseDetail);
            }
        }
    
        if (Theme.ToLower() == "none")
            return ReportNone.Draw(User, RunOption, Report, BaseDetail);

        return ReportDefault.Draw(User, RunOption, Report, ReportPage, BaseDetail);
    }


    #endregion
}
