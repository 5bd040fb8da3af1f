/// <summary>
/// Declares the dbo.BusinessAuthorizations table. For each business it holds an authorization code,
/// a parent id, a provider, a client id, a client secret and a redirect URL, with version and
/// deleted fields.
/// </summary>
internal class BusinessAuthorizationModel : PlatformModel
    {
    public BusinessAuthorizationModel()
        {
        // Autorizzazioni accesso esterno al con sistema di Applicazione

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessAuthorizations";

        Add("BusinessAuthorizationId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        // AuthorizationCode is text capped at 64 characters, not a GUID like the code fields of
        // most other models here.
        Add("AuthorizationCode", FieldType.Text, 64, true);
        Add("AuthorizationParentId", FieldType.Integer, true);
        Add("AuthorizationProvider", FieldType.Text, 200, true);
        Add("AuthorizationClientID", FieldType.Text, 200, true);
        // AuthorizationClientSecret allows 1000 characters, five times the 200 of the client id
        // and redirect URL.
        Add("AuthorizationClientSecret", FieldType.Text, 1000, true);
        Add("AuthorizationRedirectURL", FieldType.Text, 200, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        }
    }
