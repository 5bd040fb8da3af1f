/*
 * Reads plugin folders under the application's plugin root. GetList adds one entry for each
 * subdirectory, using the folder name with the root prefix removed. If file access throws, it logs
 * the error and returns whatever it had already collected. GetDetail fills a PluginInfo from the
 * plugin's info.ini file and its logo, falling back to a generic icon when there is no logo.
 * Install returns a default SqlResult and does nothing else.
 */
using System;

public static class PluginControl
{
    public static Plugins GetList(AdvUser User, RunOption RunOption, string SearchPattern = "*")
    {
        Plugins Result = new Plugins();
        try
        {
            if (Application.Files.DirectoryExists(User, RunOption, Application.DefaultPluginUrl))
            {
                using (AdvDirectories Dirs = Application.Files.Directories(User, RunOption, Application.DefaultPluginUrl, ""))
                {
                    if (Dirs != null)
                    {
                        if (Dirs.Count > 0)
                        {
                            foreach (AdvDirectory Dir in Dirs)
                            {
                                // Removes the plugin root from the directory name, so
                                // "<root>Sample" is stored as "Sample", the same name that
                                // GetDetail later joins back onto the root.
                                string BaseResult = Dir.Name.Replace(Application.DefaultPluginUrl, string.Empty);
                                Result.Add(User, RunOption, BaseResult);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Only the exception message is logged, and the partial list is still returned.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Titles.Plugin, Messages.ErrorGetPluginDirectory, RunOption.SaveToJson(User, ex.Message));
        }
        return Result;
    }
    /// <summary>
    /// Only the key "pluginCode" is read from info.ini, matched case-sensitively, and all other
    /// keys are ignored. Without the file the code stays unset. Without logo.png, the user's icon
    /// for the generic plugin image is used.
    /// </summary>
    public static PluginInfo GetDetail(AdvUser User, RunOption RunOption, string PluginName)
    {
        PluginInfo Result = new PluginInfo(PluginName);
        if (Application.Files.Exists(User, RunOption, Application.DefaultPluginUrl + PluginName + "/info.ini"))
        {
            using (DetailList BaseDetails = new DetailList())
            {
                BaseDetails.LoadFromText(User, RunOption, Application.Files.ReadText(User, RunOption, Application.DefaultPluginUrl + PluginName + "/info.ini"));
                if (BaseDetails.Count > 0)
                {
                    foreach (DetailItem Item in BaseDetails)
                    {
                        string ItemName = Item.DetailName.ToString();
                        if (ItemName == "pluginCode")
                        {
                            Result.PluginCode = Item.DetailValue.ToString();
                        }
                    }
                }
            }
        }
        if (Application.Files.Exists(User, RunOption, Application.DefaultPluginUrl + PluginName + "/logo.png"))
        {
            Result.PluginLogo = Application.DefaultPluginUrl + PluginName + "/logo.png";
        }
        else
        {
            Result.PluginLogo = User.GetIcon(RunOption, "/images/Plugin.png");
        }
        return Result;
    }
    public static SqlResult Install(AdvUser User, RunOption RunOption, string InstallAddress)
    {
        return new SqlResult();
    }
}
