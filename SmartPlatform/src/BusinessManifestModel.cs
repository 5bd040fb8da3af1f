/// <summary>
/// Declares the dbo.BusinessManifests table: the manifest fields of ApplicationManifests with a
/// BusinessId added and the same 100-character text limits. Here the GUID code is moved up after
/// the device field.
/// </summary>
internal class BusinessManifestModel : PlatformModel
    {
    public BusinessManifestModel()
        {
        // Modello dati

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessManifests";

        // Struttura Campi

        Add("BusinessManifestId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        // BusinessId is declared right after the identity key, as in most Business models here.
        Add("BusinessId", FieldType.Integer, true);
        Add("ManifestDevice", FieldType.Integer, true);
        Add("ManifestCode", FieldType.Guid, true);
        Add("ManifestName", FieldType.Text, 100, true);
        Add("ManifestShort", FieldType.Text, 100, true);
        // ManifestDescription is the one text field over 100 characters, at 1000, the same as on
        // ApplicationManifests.
        Add("ManifestDescription", FieldType.Text, 1000, true);
        Add("ManifestDisplay", FieldType.Integer, true);
        Add("ManifestUrl", FieldType.Text, 100, true);
        Add("ManifestTheme", FieldType.Text, 100, true);
        Add("ManifestBackground", FieldType.Text, 100, true);
        Add("ManifestDirectory", FieldType.Text, 100, true);
        Add("ManifestIdentity", FieldType.Text, 100, true);
        Add("ManifestLanguage", FieldType.Text, 100, true);
        Add("ManifestOrientation", FieldType.Text, 100, true);
        Add("ManifestPrefer", FieldType.Text, 100, true);
        Add("ManifestRelated", FieldType.Text, 100, true);
        Add("ManifestScope", FieldType.Text, 100, true);
        Add("ManifestShortcuts", FieldType.Text, 100, true);
        // SaveDate, Version and Deleted close the list in the same order as on
        // ApplicationManifests.
        Add("SaveDate", FieldType.DateTime, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
