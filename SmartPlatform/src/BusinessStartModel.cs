/// <summary>
/// Declares the dbo.BusinessStarts table of start values per business and application class. It
/// holds the fields of ApplicationStarts with BusinessId added and the action, login, menu and page
/// texts widened from 50 to 150 characters. The GUID code is moved near the end, and it has no
/// index.
/// </summary>
internal class BusinessStartModel : PlatformModel
    {
    public BusinessStartModel()
        {
        // Valori di partenza nel Cliente

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessStarts";

        Add("BusinessStartId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        Add("ApplicationClassId", FieldType.Integer, true);
        // These 150-character fields allow more than the 50 on ApplicationStarts, so a value
        // copied from here to there can exceed the target length.
        Add("StartAction", FieldType.Text, 150, true);
        Add("StartLogin", FieldType.Text, 150, true);
        Add("StartKeyActive", FieldType.Switch, true);
        // StartKeyTime is an Integer, while DefaultKeyTime on BusinessDefaults is text.
        Add("StartKeyTime", FieldType.Integer, true);
        Add("StartQuickMenu", FieldType.Text, 150, true);
        Add("StartMainMenu", FieldType.Text, 150, true);
        Add("StartProfileMenu", FieldType.Text, 150, true);
        Add("StartApplicationMenu", FieldType.Text, 150, true);
        Add("StartProgramPage", FieldType.Text, 150, true);
        Add("StartBusinessPage", FieldType.Text, 150, true);
        Add("StartAppProgramPage", FieldType.Text, 150, true);
        Add("StartAppBusinessPage", FieldType.Text, 150, true);
        Add("StartProgram", FieldType.Integer, true);
        Add("StartAppProgram", FieldType.Integer, true);
        Add("StartBusiness", FieldType.Integer, true);
        Add("StartAppBusiness", FieldType.Integer, true);
        // StartService through StartNotification stay at 50 characters, the same as on
        // ApplicationStarts.
        Add("StartService", FieldType.Text, 50, true);
        Add("StartBegin", FieldType.Text, 50, true);
        Add("StartSecurity", FieldType.Text, 50, true);
        Add("StartNotification", FieldType.Text, 50, true);
        // StartCode has no AddIndex call here, unlike the indexed StartCode of ApplicationStarts.
        Add("StartCode", FieldType.Guid, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
