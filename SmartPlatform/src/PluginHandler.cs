/*
 * Discovers plugins under Application.DefaultPluginUrl and describes each one from its own folder.
 * GetList produces one entry per directory found there. GetDetail builds a PluginInfo from the
 * plugin's info.ini, its logo and its file list. SaveToJson wraps a PluginInfo in a Json document
 * holding a Plugin object and a Files array.
 */
using System;
using TwoFactorAuthNet;

public static class PluginHandler
{
    /// <summary>
    /// Adds one entry per directory that Application.Files.Directories returns for the plugin root,
    /// named by its path with the root text removed. A missing root gives an empty list. Any
    /// exception is logged as a plugin error, and the entries gathered before it are returned.
    /// </summary>
    public static Plugins GetList(AdvUser User, RunOption RunOption, string SearchPattern = "*")
    {
        Plugins Result = new Plugins();
        try
        {
            if (Application.Files.DirectoryExists(User, RunOption, Application.DefaultPluginUrl))
            {
                using (AdvDirectories AdvFiles = Application.Files.Directories(User, RunOption, Application.DefaultPluginUrl, string.Empty, 1))
                {
                    if (AdvFiles != null && AdvFiles.Count > 0)
                    {
                        foreach (AdvDirectory Directory in AdvFiles)
                        {
                            string PluginName = Directory.Name.Replace(Application.DefaultPluginUrl, string.Empty);
                            Result.Add(User, RunOption, PluginName);
                        }
                    }
                }
            }
        }
        catch (Exception Ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.gPlugin, Titles.Plugin, Messages.ErrorGetPluginDirectory, RunOption.SaveToJson(User, Ex.Message));
        }

        return Result;
    }

    /// <summary>
    /// The plugin folder is the plugin root plus PluginName and a trailing slash, combined with
    /// PluginAddress, so file names can be appended directly. Without info.ini the PluginInfo keeps
    /// what its constructor set. Without logo.png the shared plugin icon is used. Files are
    /// gathered from all subfolders.
    /// </summary>
    public static PluginInfo GetDetail(AdvUser User, RunOption RunOption, FileSystem FileSystem, string PluginAddress, string PluginName)
    {
        PluginInfo Result = new PluginInfo(PluginName);
        PluginAddress = UltraUrl.Combine(PluginAddress, Application.DefaultPluginUrl + PluginName + "/");

        if (FileSystem.Exists(User, RunOption, PluginAddress + "info.ini"))
        {
            using (JsonObject Config = DetailCompiler.LoadFromText(User, RunOption, FileSystem.ReadText(User, RunOption, PluginAddress + "info.ini")))
            {
                if (Config != null && Config.Count > 0)
                {
                    Result.Load(Config);
                }
            }
        }

        if (FileSystem.Exists(User, RunOption, PluginAddress + "logo.png"))
        {
            Result.PluginLogo = PluginAddress + "logo.png";
        }
        else
        {
            Result.PluginLogo = User.GetIcon(RunOption, "/images/Plugin.png");
        }

        Result.Files = FileSystem.Files(User, RunOption, PluginAddress, "*.*", System.IO.SearchOption.AllDirectories);
        // The plugin's date is its files' latest write.
        if (Result.Files != null)
            foreach (AdvFile File in Result.Files)
                if (File.LastWriteTime > Result.PluginDate)
                    Result.PluginDate = File.LastWriteTime;
        return Result;
    }
    public static SqlResult Install(AdvUser User, RunOption RunOption, string InstallAddress)
    {
        SqlResult Result = new SqlResult();
        

        return Result;
    }
    /// <summary>
    /// Returns null for a null plugin. Otherwise the Plugin entry is typed as a JSON object and
    /// Files as a JSON array.
    /// </summary>
    internal static Json SaveToJson(AdvUser user, RunOption runOption, PluginInfo plugin)
    {
        if (plugin != null)
        {
            Json Json = new Json();
            Json.Add("Plugin", new Json(plugin)).Type = DataType.JObject;
            JsonItem Files = Json.Add("Files", "");
            Files.Type = DataType.JArray;
            Files.Items = new JsonArray();
            if (plugin.Files != null && plugin.Files.Count > 0)
            {
                foreach (AdvFile File in plugin.Files)
                {

                }
            }

            return Json;
        }
        return null;
    }

}
