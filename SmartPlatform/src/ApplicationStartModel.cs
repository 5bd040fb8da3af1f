/// <summary>
/// Declares the dbo.ApplicationStarts table of start values for an application class. It holds
/// action, login, menu and page names as 50-character text, integer program and business targets, a
/// key switch and key time, and save, version and deleted fields. StartCode gets a non-clustered
/// index named IX_ApplicationStarts_StartCode, passed true like the PermissionCode index on
/// ApplicationPermissions. BusinessStarts repeats these fields with BusinessId added and most text
/// widened to 150.
/// </summary>
internal class ApplicationStartModel : PlatformModel
    {
    public ApplicationStartModel()
        {
        // Modello dati

        ModelName = "ApplicationStarts";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // Struttura Campi

        Add("ApplicationStartId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        // ApplicationClassId carries the name of the identity key of ApplicationClasses.
        Add("ApplicationClassId", FieldType.Integer, true);
        Add("StartCode", FieldType.Guid, true);
        Add("StartAction", FieldType.Text, 50, true);
        Add("StartLogin", FieldType.Text, 50, true);
        // StartKeyActive is a Switch and StartKeyTime an Integer, whereas the matching
        // DefaultKeyActive and DefaultKeyTime on BusinessDefaults are text.
        Add("StartKeyActive", FieldType.Switch, true);
        Add("StartKeyTime", FieldType.Integer, true);
        Add("StartQuickMenu", FieldType.Text, 50, true);
        Add("StartMainMenu", FieldType.Text, 50, true);
        Add("StartProfileMenu", FieldType.Text, 50, true);
        Add("StartApplicationMenu", FieldType.Text, 50, true);
        Add("StartProgramPage", FieldType.Text, 50, true);
        Add("StartBusinessPage", FieldType.Text, 50, true);
        Add("StartAppProgramPage", FieldType.Text, 50, true);
        Add("StartAppBusinessPage", FieldType.Text, 50, true);
        // These four targets are Integer, while the matching page fields above are 50-character
        // text.
        Add("StartProgram", FieldType.Integer, true);
        Add("StartAppProgram", FieldType.Integer, true);
        Add("StartBusiness", FieldType.Integer, true);
        Add("StartAppBusiness", FieldType.Integer, true);
        Add("StartService", FieldType.Text, 50, true);
        Add("StartBegin", FieldType.Text, 50, true);
        Add("StartSecurity", FieldType.Text, 50, true);
        Add("StartNotification", FieldType.Text, 50, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        // Indici

        AddIndex("StartCode", FieldType.Guid, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ApplicationStarts_StartCode";

        }
    }
