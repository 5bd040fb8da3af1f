/*
 * Registers three platform actions, for zone, country and currency, each with a route, high
 * security and user themes, and implements their handlers. Each handler takes the action name
 * after its route. Depending on that name it builds a select element from an application
 * collection, lists zones as text, or reads or changes the user's country. With no recognised
 * action it returns a plain display value. Country changes go through User.SetCountry, either from
 * an IP lookup in the platform database or from an ISO name in the request.
 */
using System;

public static class Country_Zone
{
    /// <summary>
    /// The routes can only be served after this runs; each registration's ActTitle names a language
    /// key.
    /// </summary>
    public static void Initial()
    {
        Application.Add("platform.Zone", "Zone", ShowZone, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, "/platform/Zone/", "").ActTitle = new AdvObjectPart("language.Zone");
        Application.Add("platform.Country", "Country", ShowCountry, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, "/platform/Country/", "").ActTitle = new AdvObjectPart("language.Country");
        Application.Add("platform.Currency", "Currency", ShowCurrency, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, "/platform/Currency/", "").ActTitle = new AdvObjectPart("language.Currency");
    }
    private static ActionResult ShowZone(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/platform/Zone/"))
        {
            case "list":

                return ShowZoneList(User, RunOption, BaseDetail);
            case "select":
                return ShowZoneSelect(User, RunOption, BaseDetail);
            default:
                // The default case turns off theme drawing, so only the application zone's display
                // name is returned.
                RunOption.Page.ShowThemes = false;
                return new ActionResult(Application.Zone.DisplayName);
        }
    }
    private static ActionResult ShowZoneList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (JsonList Zones = Application.Zones.GetList())
        {
            ActionResult Result = new ActionResult(ResultType.Successful);
            for (int i = 0; i < Zones.Count; i++)
            {
                // Each zone title is followed by a newline; an empty zone list gives a successful
                // result with no text.
                Result.Append(Zones[i].Title + "\n");
            }
            return Result;
        }
    }
    private static ActionResult ShowZoneSelect(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // SelectId names the select element and defaults to "Zone"; a Value parameter overrides
        // the preselected application zone id.
        string SelectId = BaseDetail["SelectId"] == null ? "Zone" : BaseDetail["SelectId"].ToString();
        string SelectZoneValue = Application.Zone.Id.ToString();
        if (BaseDetail["Value"] != null)
        {
            SelectZoneValue = BaseDetail["Value"].ToString();
        }
        using (AdvObjectItem Selection = new AdvObjectItem(SelectId, ComponentType.Select))
        {
            Selection.Data = ZoneHandler.ToData(User, RunOption, Application.Zones);

            Selection.Value = new ActionResult(SelectZoneValue);
            // The empty option is switched on by the mere presence of EmptyOption, whatever its
            // value; it has an empty title and the value "0".
            Selection.AddAttribute(ItemAttribute.EmptyOption, BaseDetail["EmptyOption"] != null);
            Selection.AddAttribute(ItemAttribute.EmptyTitle, "");
            Selection.AddAttribute(ItemAttribute.EmptyValue, "0");
            // These attributes name the "Title" and "Id" fields as each option's text and value.
            Selection.AddAttribute(ItemAttribute.Title, "Title");
            Selection.AddAttribute(ItemAttribute.Value, "Id");
            return ElementCompiler.Compile(User, RunOption, Selection, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    private static ActionResult ShowCountry(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/platform/Country/"))
        {
            case "select":

                return ShowCountrySelect(User, RunOption, BaseDetail);
            case "get":
                return GetCountry(User, RunOption, BaseDetail);
            case "set":
                return SetCountry(User, RunOption, BaseDetail);
            default:
                // Unlike the zone route, the default here returns the current user's country
                // rather than the application's, and leaves themes on.
                return new ActionResult(User.Country.DisplayName);
        }
    }
    /// <summary>
    /// This is the same select builder as for zones, over Application.Countries, with the default
    /// id "Country" and the application country preselected.
    /// </summary>
    private static ActionResult ShowCountrySelect(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string SelectId = BaseDetail["SelectId"] == null ? "Country" : BaseDetail["SelectId"].ToString();
        string SelectCountryValue = Application.Country.Id.ToString();
        if (BaseDetail["Value"] != null)
        {
            SelectCountryValue = BaseDetail["Value"].ToString();
        }
        using (AdvObjectItem Selection = new AdvObjectItem(SelectId, ComponentType.Select))
        {
            Selection.Data = CountryHandler.ToData(User, RunOption, Application.Countries);

            Selection.Value = new ActionResult(SelectCountryValue);
            Selection.AddAttribute(ItemAttribute.EmptyOption, BaseDetail["EmptyOption"] != null);
            Selection.AddAttribute(ItemAttribute.EmptyTitle, "");
            Selection.AddAttribute(ItemAttribute.EmptyValue, "0");
            Selection.AddAttribute(ItemAttribute.Title, "Title");
            Selection.AddAttribute(ItemAttribute.Value, "Id");
            return ElementCompiler.Compile(User, RunOption, Selection, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    public static ActionResult GetCountry(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            System.Net.IPAddress ClientAddress;
            // An address that does not parse skips the lookup, and the user's current country is
            // returned unchanged.
            if (System.Net.IPAddress.TryParse(User.IpAddress(RunOption), out ClientAddress))
            {
                // The parsed address is quoted with Code.Quote and passed to the database function
                // dbo.GetCountryName, and the value is read from the "Country" column.
                var TempResult = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select dbo.GetCountryName(" + Code.Quote(ClientAddress.ToString(), "'") + ") as Country", "Country");
                string CountryName = TempResult.Result.ToString();

                // When the name holds a comma, only the text after the first comma is kept: "A,B"
                // becomes "B", and "A,B,C" becomes "B,C".
                if (CountryName.Contains(','))
                {
                    CountryName = CountryName.Substring(CountryName.IndexOf(',') + 1, CountryName.Length - CountryName.IndexOf(',') - 1);
                }

                if (String.IsNullOrEmpty(CountryName) == false)
                {
                    var Target = Application.GetCountry(CountryName);
                    // A lookup that resolves to the application's default country leaves the
                    // user's country as it was; any other result is set on the user.
                    if (Target != Application.Country)
                    {
                        User.SetCountry(Target);
                    }
                }
            }
        }

        return new ActionResult(User.Country.DisplayName);
    }
    public static ActionResult SetCountry(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string IsoName = "";
        // The "iso" parameter wins over "isoname" when both are present; with neither, the
        // find-country error message is returned.
        if (BaseDetail.IsNullOrEmpty("iso") == false)
        {
            IsoName = BaseDetail["iso"].ToString();
        }
        else if (BaseDetail.IsNullOrEmpty("isoname") == false)
        {
            IsoName = BaseDetail["isoname"].ToString();
        }
        if (String.IsNullOrEmpty(IsoName) == false)
        {
            var Target = Application.GetCountry(IsoName);
            // This follows the same rule as GetCountry: the application default country is never
            // set on the user here.
            if (Target != Application.Country)
            {
                User.SetCountry(Target);
            }
            return new ActionResult(User.Country.DisplayName);
        }
        else
        {
            return new ActionResult(User.Message(Messages.ErrorFindCountry));
        }
    }
    private static ActionResult ShowCurrency(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/platform/Currency/"))
        {
            case "select":

                return ShowCurrencySelect(User, RunOption, BaseDetail);
            default:

                // Without the select action, the currency route returns only a successful result
                // with no content.
                return new ActionResult(ResultType.Successful);
        }
    }
    private static ActionResult ShowCurrencySelect(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // This is the same select builder again, over Application.Currencies, with the default id
        // "Currency" and the application currency preselected.
        string SelectId = BaseDetail["SelectId"] == null ? "Currency" : BaseDetail["SelectId"].ToString();
        string SelectCurrencyValue = Application.Currency.Id.ToString();
        if (BaseDetail["Value"] != null)
        {
            SelectCurrencyValue = BaseDetail["Value"].ToString();
        }
        using (AdvObjectItem Selection = new AdvObjectItem(SelectId, ComponentType.Select))
        {
            Selection.Data = CurrencyHandler.ToData(User, RunOption, Application.Currencies);

            Selection.Value = new ActionResult(SelectCurrencyValue);
            Selection.AddAttribute(ItemAttribute.EmptyOption, BaseDetail["EmptyOption"] != null);
            Selection.AddAttribute(ItemAttribute.EmptyTitle, "");
            Selection.AddAttribute(ItemAttribute.EmptyValue, "0");
            Selection.AddAttribute(ItemAttribute.Title, "Title");
            Selection.AddAttribute(ItemAttribute.Value, "Id");
            return ElementCompiler.Compile(User, RunOption, Selection, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}
