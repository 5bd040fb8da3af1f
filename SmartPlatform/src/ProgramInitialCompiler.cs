/*
 * Produces a setup prompt when no initial setup record exists yet. Initial registers the prompt
 * entry in a static list, and Check routes on the user's current program id. CheckPlatform queries
 * the stored setup records for program 0 and returns an HTML link built from the first registered
 * entry only when none is found.
 */
using System.Collections.Generic;

public static class ProgramInitialCompiler
{
    private static List<ProgramInitial> Items = new List<ProgramInitial>();

    public static void Initial()
    {
        Items.Add(new ProgramInitial("Start", "BuildingYourPlatform", "Start", "/admin/platform/Initial/"));
    }

    public static string Check(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        // Id 0 takes the platform check; any other id goes to CheckProgram, which returns an empty
        // string.
        if (User.Program(RunOption).ProgramId == 0)
        {
            return CheckPlatform(User, RunOption, BaseDetail);
        }
        else
        {
            return CheckProgram(User, RunOption, BaseDetail);
        }
    }

    public static string CheckPlatform(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using (AdvData Instruct = ProgramInitialHandler.Loads(User, RunOption, 0))
        {
            // A single readable row means setup is already recorded, so no prompt is shown. Only
            // Items[0] is used, so entries added by repeated Initial calls never appear.
            if (Instruct.Read())
            {
                return string.Empty;
            }
            else
            {
                if (Items.Count > 0)
                {
                    var data = Items[0];
                    if (data != null)
                    {
                        return data.InitialTitle + ",<a href=\"#\" ultra-action=\"" + data.InitialUrl + "\">" + data.InitialAction + "</a>";
                    }
                }
            }
        }

        return string.Empty;
    }

    public static string CheckProgram(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        return string.Empty;
    }

    public static ActionResult InitialPlatform(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (ProgramInitial Item = new ProgramInitial())
        {
            SaveStep(User, RunOption, Item);
        }

        return new ActionResult(string.Empty);
    }

    public static string SaveStep(AdvUser User, RunOption RunOption, ProgramInitial Item)
    {
        return string.Empty;
    }
}
