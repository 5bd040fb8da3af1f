/// <summary>
/// Resolves business short codes against the Business passed in by the caller, returning one field
/// as text. The action is lowercased before matching, so matching ignores case, and most fields
/// accept both a short alias and a business-prefixed name. Help returns a compiled list view built
/// from a fixed key-to-label table rather than from the switch itself. Unknown actions return an
/// InvalidShortCode result that carries the original Action text.
/// </summary>
internal static class ShortCodeBusiness
{
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, Business SelectBusiness, string Action, JsonList ActionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Lowercasing makes Title, TITLE and title all match the title case.
        switch (Action.ToLower())
        {
            case "help":
                return Help(User, RunOption, BaseDetail);
            case "id":
            case "businessid":
                return new FunctionResult(SelectBusiness.BusinessId.ToString());
            case "code":
            case "businesscode":
                return new FunctionResult(SelectBusiness.BusinessCode);
            case "title":
            case "businesstitle":
                // A title that Code.IsLanguageTitle accepts is treated as a key and looked up in
                // the user's language strings; any other title is returned as stored.
                if (Code.IsLanguageTitle(SelectBusiness.BusinessTitle))
                {
                    return new FunctionResult(User.Language.GetString(SelectBusiness.BusinessTitle));
                }
                else
                {
                    return new FunctionResult(SelectBusiness.BusinessTitle);
                }
            case "name":
            case "businessname":
                return new FunctionResult(SelectBusiness.BusinessName);
            case "logo":
            case "businesslogo":
                return new FunctionResult(SelectBusiness.BusinessLogo);
            // The background and cover aliases share this branch with the website aliases, so all
            // six names return BusinessWebsite.
            case "background":
            case "businessbackground":
            case "cover":
            case "businesscover":
            case "website":
            case "businesswebsite":
                return new FunctionResult(SelectBusiness.BusinessWebsite);
            case "email":
            case "businessemail":
                return new FunctionResult(SelectBusiness.BusinessEmail);
            case "taxid":
            case "businesstaxid":
                return new FunctionResult(SelectBusiness.BusinessTaxId);
            case "phone":
            case "businessphone":
            case "telephone":
            case "businesstel":
                return new FunctionResult(SelectBusiness.BusinessTel);
            case "businesspost":
            case "postcode":
                return new FunctionResult(SelectBusiness.BusinessPost);
            case "address":
            case "businessaddress":
                return new FunctionResult(SelectBusiness.BusinessAddress);
            case "database":
            case "businessdatabase":
                return new FunctionResult(SelectBusiness.BusinessDataBase);
            // This counts every entry in Application.Businesses, not entries tied to
            // SelectBusiness.
            case "branchcount":
                return new FunctionResult(Application.Businesses.Count.ToString());
            // The booleans are lowercased here to give "true" or "false", while hassupport and
            // isexpired below use plain bool.ToString and give "True" or "False".
            case "isbranch":
                // A business whose BusinessCentral is false reports itself as a branch.
                return new FunctionResult((!SelectBusiness.BusinessCentral).ToString().ToLower());
            case "iscentral":
                return new FunctionResult(SelectBusiness.BusinessCentral.ToString().ToLower());
            case "zone":
            case "businesszone":
                return new FunctionResult(SelectBusiness.BusinessZone.ToString());
            case "country":
            case "businesscountry":
                return new FunctionResult(SelectBusiness.BusinessCountry.ToString());
            case "currency":
            case "businesscurrency":
                return new FunctionResult(SelectBusiness.BusinessCurrency.ToString());
            case "calendar":
            case "businesscalendar":
                return new FunctionResult(SelectBusiness.BusinessCalendar.ToString());
            case "hassupport":
                return new FunctionResult(SelectBusiness.HasSupport.ToString());
            case "supportdate":
                // The format gives a four-digit year, the full month name and a two-digit day,
                // separated by spaces; the month name follows the current culture.
                return new FunctionResult(SelectBusiness.EndSupportDate.ToString("yyyy MMMM dd"));
            case "expiredate":
                return new FunctionResult(SelectBusiness.ExpireDate.ToString("yyyy MMMM dd"));
            case "isexpired":
                return new FunctionResult(SelectBusiness.IsExpired.ToString());
            default:
                return new FunctionResult(ResultType.InvalidShortCode, Action);
        }
    }

    /// <summary>
    /// The help table is built by hand, so keys added to the switch above do not appear in help
    /// unless they are also added here. Each key maps to its display label.
    /// </summary>
    public static FunctionResult Help(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using AdvObjectItem ComponentItem = new AdvObjectItem("List", ComponentType.ListView);
        JsonObject Result = new JsonObject();
        Result.Add("id", "Business Id");
        Result.Add("businessid", "Business Id");
        Result.Add("title", "Business Title");
        Result.Add("businesstitle", "Business Title");
        Result.Add("businessname", "Business Name");
        Result.Add("name", "Business Name");
        Result.Add("businesslogo", "businesslogo");
        Result.Add("logo", "businesslogo");
        Result.Add("businesswebsite", "businesswebsite");
        Result.Add("website", "businesswebsite");
        Result.Add("businessemail", "businessemail");
        Result.Add("email", "businessemail");
        Result.Add("businesstaxid", "businesstaxid");
        Result.Add("taxid", "businesstaxid");
        Result.Add("businessphone", "businessphone");
        Result.Add("phone", "businessphone");
        Result.Add("businesspost", "businesspost");
        Result.Add("postcode", "businesspost");
        Result.Add("businessaddress", "businesspost");
        Result.Add("address", "businesspost");
        // UltraData.Create turns the key-to-label object into list data for the ListView, which is
        // then compiled like the application help.
        ComponentItem.Data = UltraData.Create(User, RunOption, Result);
        return new FunctionResult(ElementCompiler.Compile(User, RunOption, ComponentItem, RunOption.DrawOption, BaseDetail));
    }
}
