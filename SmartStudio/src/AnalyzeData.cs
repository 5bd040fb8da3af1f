/*
 * Registers a hidden admin action and renders it. The page is built from an HTML template with its
 * short codes expanded from the request parameters. The program database's table list is then
 * read, and a schema-qualified name, a prefix-stripped base name and, where it ends in "s", a
 * singular form are derived for each table. The result is wrapped in a standard page with a Back
 * link. Initial must run before the route can be reached, and it passes ShowAnalyzeData as the
 * handler delegate.
 */
using System;

public static class AnalyzeData
{
    public static void Initial()
    {
        // Binds the "studio.AnalyzeData" key to ShowAnalyzeData under the listed action flags,
        // admin theme, BaseUrl route and icon.
        Application.Add("studio.AnalyzeData", "AnalyzeData", ShowAnalyzeData, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "analyze.png");
    }
    /// <summary>
    /// ShowAnalyzeData passes this same path as a literal to ShowPage, so a route change must be
    /// made in both places.
    /// </summary>
    private static string BaseUrl = "/admin/object/Analyze/";

    /// <summary>
    /// Handler invoked by the application for the registered route; User and RunOption select the
    /// program whose database is inspected.
    /// </summary>
    private static ActionResult ShowAnalyzeData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        using (AdvObjectItem _Page = new AdvObjectItem("Page", ComponentType.splitter ))
        {
            _Page.Items = new AdvObjectItems();
        }

        ActionResult _Result = Application.Files.OpenFile(User , RunOption , Application.DefaultPluginUrl + "/ObjectWizard/Pages/AnalyzeData.htm", ActionCache.Use, out ActionMessage _Message);

        //---------------------------------
        _Result = ShortCodes.Compile(User, RunOption, _Result, null, BaseDetail.GetList() , 0 );
        //---------------------------------

        // Find All DataObjects 
        var _Database = User.Program(RunOption).DatabaseSetting;
        // The option selects the programming source for the table query and is disposed once the
        // table list has been read.
        using (SqlOption _SqlOption = new SqlOption(SqlSource.Programming))
        {
            // Empty strings are passed for both filter arguments of Tables; the returned
            // collection can be null, which is checked before iterating.
            using (var Ms = User.Program(RunOption).Query( User, RunOption).Tables(User, RunOption ,_SqlOption , "", ""))
            {
                string HtmlScript = "";
                if (Ms != null)
                    foreach (var Table in Ms)
                    {
                        using (Parameters _Detail = new Parameters())
                        {
                            // Joins schema and model name with a dot, e.g. schema "dbo" and model
                            // "Users" give "dbo.Users".
                            _Detail.Add("TableName", Table.ModelSchema + "." + Table.ModelName);
                            string _BaseName = Table.ModelName;
                            // Replace removes every occurrence of the prefix in its given case and
                            // in lowercase, not just a leading one, e.g. prefix "Tbl" turns
                            // "TblUsers" into "Users" and "tblLog" into "Log".
                            if (_Database.BeforeTableName != "")
                                _BaseName = _BaseName.Replace(_Database.BeforeTableName, "").Replace(_Database.BeforeTableName.ToLower(), "");
                            _Detail.Add("BaseName", _BaseName);
                            // Case-sensitive test; "Users" yields BaseName2 "User", "Address"
                            // yields "Addres", and names without a trailing lowercase "s" get no
                            // BaseName2 entry.
                            if (_BaseName.EndsWith("s"))
                                _Detail.Add("BaseName2", _BaseName.Substring(0, _BaseName.Length - 1));
                        }
                    }

                // Substitutes the template's [ObjectWizard] placeholder with the accumulated
                // script text.
                _Result.Replace("[ObjectWizard]", HtmlScript); 
            }
        }

        using AdvObjectItem _PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks );
        _PageLinks.Items = new AdvObjectItems();

        // Back
        AdvObjectItem _Button = _PageLinks.Items.Add("Back", ComponentType.HtmlButton , HtmlButtonType.Launcher);
        // Back always targets the object admin root rather than the previous page.
        _Button.Action = User.CreateUrl(RunOption, "/admin/Object/");
        _Button.Title = new AdvObjectPart(User.Title(Titles.BackToLastPage));
        _Button.Image = User.CreateIcon(RunOption, "/object/back.png");

        // The PageLinks item is released when the method returns, after ShowPage has used it.
        return UltraPage.ShowPage(User, RunOption, "/admin/object/Analyze/", "ObjectWizard", _Result , "ObjectWizard", "" , "", _PageLinks , BaseDetail ) ;

    }

}
