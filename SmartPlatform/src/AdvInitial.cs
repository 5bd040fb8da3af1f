using System;
using System.Collections.Generic;


/// <summary>
/// Holds the first-time setup steps and checks whether the platform has been set up.
/// </summary>
public static class AdvInitial
{
    /// <summary>
    /// راه اندازی اولیه نرم افزار
    /// </summary>
    public static void Initial()
    {
        // CheckPlatform reads only Items[0], so this entry must stay first. Each call to Initial
        // appends another copy.
        Items.Add(new AdvInitialItem("Start", "BuildingYourPlatform", "Start", "/admin/platform/Initial/"));
    }

    /// <summary>
    /// بررسی راه ‌اندازی اولیه
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static string Check(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // ProgramId 0 selects the platform-level check; any other id goes to CheckProgram.
        if (User.Program(RunOption).ProgramId == 0)
        {
            return CheckPlatform(User, RunOption, BaseDetail);
        }
        else
        {
            return CheckProgram(User, RunOption, BaseDetail);
        }
    }

    /// <summary>
    /// بررسی راه ‌اندازی اولیه
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static string CheckPlatform(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (SqlOption SqlOption = new SqlOption())
        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * from ProgramInitials where (ProgramId=0)and(Deleted=0)"))
        {
            // Any non-deleted ProgramInitials row for ProgramId 0 counts as setup done, and the
            // method returns an empty string.
            if (Data.Read())
            {
                return string.Empty;
            }
            else
            {
                // If Initial never ran, Items is empty and no prompt is returned.
                if(Items.Count > 0)
                {
                    var Item = Items[0];
                    if(Item != null)
                        return Item.Title + ",<a href=\"#\" ultra-action=\"" + Item.Url + "\">" + Item.Action + "</a>" ;
                }
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// بررسی راه ‌اندازی اولیه
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static string CheckProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return string.Empty;
    }

    /// <summary>
    /// راه‌اندازی پلتفرم پایه
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public static ActionResult InitialPlatform(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string Note = string.Empty;

        using (AdvInitialItem Item = new AdvInitialItem())
        {
            SaveStep(User, RunOption, Item);
        }

        return new ActionResult(Note);
    }

    public static string SaveStep(AdvUser User, RunOption RunOption, AdvInitialItem Item)
    {
        return string.Empty;
    }

    /// <summary>
    /// The list is static and shared by all callers for the life of the process.
    /// </summary>
    private static List<AdvInitialItem> Items = new List<AdvInitialItem>();
}
