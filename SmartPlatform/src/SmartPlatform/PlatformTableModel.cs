/*
 * Declares two table models, dbo.Platforms and dbo.Plugins, each set up wholly in its constructor.
 * The model type, schema and name are set first, then columns are added one at a time through the
 * inherited Add overloads. Only string columns get a length argument.
 */
using EnumsNET;
using System;

namespace SmartPlatform
{
    public class PlatformTableModel : PlatformModel
    {
        public PlatformTableModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "Platforms";
            // The key is the only column added with false as the last argument, and ItemIdentity
            // is set to 1 on the item that Add returns.
            Add("PlatformId", FieldType.Int, false).ItemIdentity = 1;
            Add("PlatformCode", FieldType.Guid, true);
            Add("PlatformVersion", FieldType.String, 64, true);
            Add("PlatformVersionName", FieldType.String, 50, true);
            Add("PlatformDate", FieldType.Date, true);
            Add("PlatformAssembly", FieldType.String, 50, true);
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
        }
    }
    public class PluginTableModel : PlatformModel
    {
        public PluginTableModel()
        {
            ModelType = DataModelType.Table;
            ModelSchema = "dbo";
            ModelName = "Plugins";
            Add("PluginId", FieldType.Int, false).ItemIdentity = 1;
            Add("PluginCode", FieldType.Guid, true);
            Add("PluginName", FieldType.String, 50, true);
            Add("PluginVersion", FieldType.String, 64, true);
            Add("PluginDate", FieldType.Date, true);
            Add("PluginAssembly", FieldType.String, 50, true);
            Add("Version", FieldType.Byte, true);
            Add("Deleted", FieldType.Bool, true);
        }
    }
}
