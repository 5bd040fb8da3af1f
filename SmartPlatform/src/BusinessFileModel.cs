/// <summary>
/// Declares the dbo.BusinessFiles table, one row per file or directory entry. It holds a name and
/// address, the content as a binary field, a type and size, three timestamps, and seven attribute
/// switches. A user id, a web log id, and save, version and deleted fields follow.
/// </summary>
internal class BusinessFileModel : PlatformModel
    {
    public BusinessFileModel()
        {
        // File su Database SQL
        // E' possibile associare un documento ad un utente
        // Identifica il file nel file system o su database

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessFiles";

        // Struttura Campi

        Add("BusinessFileId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("FileCode", FieldType.Guid, true);
        Add("FileName", FieldType.Text, 150, true);
        Add("FileAddress", FieldType.Text, 250, true);
        // FileStream is the only Binary field in these models and passes -1 as its size, as the
        // unsized text fields do.
        Add("FileStream", FieldType.Binary, -1, true);
        Add("FileType", FieldType.Text, 50, true);
        Add("FileSize", FieldType.Integer, true);
        // FileCreation, FileLastWrite and FileLastAccess parallel the creation, last write and
        // last access times of System.IO.FileSystemInfo.
        Add("FileCreation", FieldType.DateTime, true);
        Add("FileLastWrite", FieldType.DateTime, true);
        Add("FileLastAccess", FieldType.DateTime, true);
        // The seven switches from FileIsDirectory to FileIsTemporary each match a member of
        // System.IO.FileAttributes: Directory, Offline, Hidden, ReadOnly, Archive, System and
        // Temporary.
        Add("FileIsDirectory", FieldType.Switch, true);
        Add("FileIsOffline", FieldType.Switch, true);
        Add("FileIsHidden", FieldType.Switch, true);
        Add("FileIsReadonly", FieldType.Switch, true);
        Add("FileIsArchive", FieldType.Switch, true);
        Add("FileIsSystem", FieldType.Switch, true);
        Add("FileIsTemporary", FieldType.Switch, true);
        Add("UserId", FieldType.Integer, true);
        Add("WebLogId", FieldType.Integer, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
