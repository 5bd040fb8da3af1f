/// <summary>
/// Declares the dbo.Businesses table, one row per business. It holds parent and language ids, a
/// GUID code, name and contact texts, an order, and connection, data, domain and directory texts. A
/// central switch, integer zone, country, currency and calendar fields, a token, and cover and
/// background texts follow. It is the one model in this set that also sets ModelTitle.
/// </summary>
internal class BusinessModel : PlatformModel
    {
    public BusinessModel()
        {
        // Anagrafica dei Clienti

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "Businesses";
        // ModelTitle is set to the string Language.Businesses; no other model here sets it.
        ModelTitle = "Language.Businesses";

        Add("BusinessId", FieldType.Integer, false) .ItemIdentity = (int)IdentityType.TableId;
        // ParentId is an Integer, the same type as the BusinessId key.
        Add("ParentId", FieldType.Integer, true);
        Add("LanguageId", FieldType.Integer, true);
        Add("BusinessCode", FieldType.Guid, true);
        Add("BusinessName", FieldType.Text, 50, true);
        Add("BusinessTitle", FieldType.Text, 50, true);
        Add("BusinessLogo", FieldType.Text, 250, true);
        Add("BusinessWebsite", FieldType.Text, 50, true);
        Add("BusinessEmail", FieldType.Text, 50, true);
        Add("BusinessTaxId", FieldType.Text, 20, true);
        Add("BusinessTel", FieldType.Text, 25, true);
        Add("BusinessPost", FieldType.Text, 20, true);
        // BusinessAddress takes up to 500 characters, as does BusinessConnection.
        Add("BusinessAddress", FieldType.Text, 500, true);
        Add("BusinessOrder", FieldType.Integer, true);
        Add("BusinessConnection", FieldType.Text, 500, true);
        Add("BusinessData", FieldType.Text, 500, true);
        Add("BusinessDomain", FieldType.Text, 100, true);
        Add("BusinessDirectory", FieldType.Text, 100, true);
        Add("BusinessCentral", FieldType.Switch, true);
        Add("BusinessDataBase", FieldType.Text, 50, true);
        Add("BusinessData", FieldType.Text, 250, true);
        // BusinessZone, BusinessCountry, BusinessCurrency and BusinessCalendar are Integer fields,
        // not text.
        Add("BusinessZone", FieldType.Integer, true);
        Add("BusinessCountry", FieldType.Integer, true);
        Add("BusinessCurrency", FieldType.Integer, true);
        Add("BusinessCalendar", FieldType.Integer, true);
        // BusinessToken allows 1000 characters, the longest text field in this model.
        Add("BusinessToken", FieldType.Text, 1000, true);
        Add("BusinessCover", FieldType.Text, 250, true);
        Add("BusinessBackground", FieldType.Text, 250, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);
        }
    }
