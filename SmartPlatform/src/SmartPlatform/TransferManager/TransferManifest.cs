/*
 * Imports application manifests. Each JSON item's Items are loaded by ApplicationManifestHandler
 * and saved, and the outcome is stored under ManifestName. The combined SqlResults gives the
 * returned type and note.
 */
namespace SmartPlatform.TransferManager;

internal class TransferManifest
{
    public static SqlResult Run(AdvUser User, RunOption RunOption, ImportOption Option, JsonList BaseDetail)
    {
        SqlResults result = new();
        if (BaseDetail != null)
        {
            foreach (JsonItem Detail in BaseDetail)
            {
                var Item = ApplicationManifestHandler.LoadFromJson(User, RunOption, Detail.Items, out ActionMessage action);
                if (Item == null)
                {
                    result.Add("Manifest", new SqlResult(action.ResultType, action.Note));
                    continue;
                }
                try
                {
                    result.Add(Item.ManifestName, ApplicationManifestHandler.Save(User, RunOption, Item));
                }
                finally
                {
                    // Disposal runs even if Save throws. The exception still leaves Run, and later
                    // entries are then not processed.
                    Item?.Dispose();
                }
            }
        }

        return new SqlResult(result.ResultType, result.Note);
    }
}
