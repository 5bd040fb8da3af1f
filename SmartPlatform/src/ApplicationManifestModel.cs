/// <summary>
/// Declares the dbo.ApplicationManifests table: an identity key, integer device and display fields,
/// and manifest texts each capped at 100 characters except the description. A GUID code and save,
/// version and deleted fields follow.
/// </summary>
internal class ApplicationManifestModel : PlatformModel
    {
    public ApplicationManifestModel()
        {
        // Modello dati

        ModelName = "ApplicationManifests";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // Struttura Campi

        Add("ApplicationManifestId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        // ManifestDevice and ManifestDisplay are Integer fields, so the text limits below do not
        // apply to them.
        Add("ManifestDevice", FieldType.Integer, true);
        Add("ManifestName", FieldType.Text, 100, true);
        Add("ManifestShort", FieldType.Text, 100, true);
        // ManifestDescription is the only text field here over 100 characters, at 1000.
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
        // BusinessManifests declares these same manifest fields plus BusinessId. A length changed
        // here leaves the two tables differing unless the same change is made there.
        Add("ManifestCode", FieldType.Guid, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        }
    }
