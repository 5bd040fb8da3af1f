/*
 * Keeps one shared table of countries keyed by a numeric Id. Countries.Initial fills it, and
 * callers read it by Id or by two-letter code, or convert it with two display methods. The
 * dictionary starts empty, so every lookup misses and Count is 0 until Initial or Add has run. Add
 * skips any Id already present, which makes a second Initial call harmless. GetList and ToData
 * both walk the same dictionary and turn each Country into a list entry or a data row.
 */
using System;
using System.Collections.Generic;

public static class Countries
{
    /// <summary>
    /// Private and static, so Add is the only way to insert and the methods below are the only
    /// readers. The table lives for the whole process and every caller shares it.
    /// </summary>
    private static Dictionary<int, Country> CountryList = new Dictionary<int, Country>();
    /// <summary>
    /// Registers 249 countries with consecutive Ids 1 through 249, each with a two-letter code and
    /// a display name. Add ignores Ids it already has, so a second call still leaves 249 entries.
    /// An entry added earlier under one of these Ids keeps its own values.
    /// </summary>
    public static void Initial()
    {
        Add(1, "AF", "Afghanistan");
        Add(2, "AX", "Åland Islands");
        Add(3, "AL", "Albania");
        Add(4, "DZ", "Algeria");
        Add(5, "AS", "American Samoa");
        Add(6, "AD", "Andorra");
        Add(7, "AO", "Angola");
        Add(8, "AI", "Anguilla");
        Add(9, "AQ", "Antarctica");
        Add(10, "AG", "Antigua and Barbuda");
        Add(11, "AR", "Argentina");
        Add(12, "AM", "Armenia");
        Add(13, "AW", "Aruba");
        Add(14, "AU", "Australia");
        Add(15, "AT", "Austria");
        Add(16, "AZ", "Azerbaijan");
        Add(17, "BS", "Bahamas");
        Add(18, "BH", "Bahrain");
        Add(19, "BD", "Bangladesh");
        Add(20, "BB", "Barbados");
        Add(21, "BY", "Belarus");
        Add(22, "BE", "Belgium");
        Add(23, "BZ", "Belize");
        Add(24, "BJ", "Benin");
        Add(25, "BM", "Bermuda");
        Add(26, "BT", "Bhutan");
        Add(27, "BO", "Bolivia, Plurinational State of");
        Add(28, "BQ", "Bonaire, Sint Eustatius and Saba");
        Add(29, "BA", "Bosnia and Herzegovina");
        Add(30, "BW", "Botswana");
        Add(31, "BV", "Bouvet Island");
        Add(32, "BR", "Brazil");
        Add(33, "IO", "British Indian Ocean Territory");
        Add(34, "BN", "Brunei Darussalam");
        Add(35, "BG", "Bulgaria");
        Add(36, "BF", "Burkina Faso");
        Add(37, "BI", "Burundi");
        Add(38, "KH", "Cambodia");
        Add(39, "CM", "Cameroon");
        Add(40, "CA", "Canada");
        Add(41, "CV", "Cape Verde");
        Add(42, "KY", "Cayman Islands");
        Add(43, "CF", "Central African Republic");
        Add(44, "TD", "Chad");
        Add(45, "CL", "Chile");
        Add(46, "CN", "China");
        Add(47, "CX", "Christmas Island");
        Add(48, "CC", "Cocos (Keeling) Islands");
        Add(49, "CO", "Colombia");
        Add(50, "KM", "Comoros");
        Add(51, "CG", "Congo");
        Add(52, "CD", "Congo, the Democratic Republic of the");
        Add(53, "CK", "Cook Islands");
        Add(54, "CR", "Costa Rica");
        Add(55, "CI", "Côte d'Ivoire");
        Add(56, "HR", "Croatia");
        Add(57, "CU", "Cuba");
        Add(58, "CW", "Curaçao");
        Add(59, "CY", "Cyprus");
        Add(60, "CZ", "Czech Republic");
        Add(61, "DK", "Denmark");
        Add(62, "DJ", "Djibouti");
        Add(63, "DM", "Dominica");
        Add(64, "DO", "Dominican Republic");
        Add(65, "EC", "Ecuador");
        Add(66, "EG", "Egypt");
        Add(67, "SV", "El Salvador");
        Add(68, "GQ", "Equatorial Guinea");
        Add(69, "ER", "Eritrea");
        Add(70, "EE", "Estonia");
        Add(71, "ET", "Ethiopia");
        Add(72, "FK", "Falkland Islands (Malvinas)");
        Add(73, "FO", "Faroe Islands");
        Add(74, "FJ", "Fiji");
        Add(75, "FI", "Finland");
        Add(76, "FR", "France");
        Add(77, "GF", "French Guiana");
        Add(78, "PF", "French Polynesia");
        Add(79, "TF", "French Southern Territories");
        Add(80, "GA", "Gabon");
        Add(81, "GM", "Gambia");
        Add(82, "GE", "Georgia");
        Add(83, "DE", "Germany");
        Add(84, "GH", "Ghana");
        Add(85, "GI", "Gibraltar");
        Add(86, "GR", "Greece");
        Add(87, "GL", "Greenland");
        Add(88, "GD", "Grenada");
        Add(89, "GP", "Guadeloupe");
        Add(90, "GU", "Guam");
        Add(91, "GT", "Guatemala");
        Add(92, "GG", "Guernsey");
        Add(93, "GN", "Guinea");
        Add(94, "GW", "Guinea-Bissau");
        Add(95, "GY", "Guyana");
        Add(96, "HT", "Haiti");
        Add(97, "HM", "Heard Island and McDonald Islands");
        Add(98, "VA", "Holy See (Vatican City State)");
        Add(99, "HN", "Honduras");
        Add(100, "HK", "Hong Kong");
        Add(101, "HU", "Hungary");
        Add(102, "IS", "Iceland");
        Add(103, "IN", "India");
        Add(104, "ID", "Indonesia");
        Add(105, "IR", "Iran, Islamic Republic of");
        Add(106, "IQ", "Iraq");
        Add(107, "IE", "Ireland");
        Add(108, "IM", "Isle of Man");
        Add(109, "IL", "Israel");
        Add(110, "IT", "Italy");
        Add(111, "JM", "Jamaica");
        Add(112, "JP", "Japan");
        Add(113, "JE", "Jersey");
        Add(114, "JO", "Jordan");
        Add(115, "KZ", "Kazakhstan");
        Add(116, "KE", "Kenya");
        Add(117, "KI", "Kiribati");
        Add(118, "KP", "Korea, Democratic People's Republic of");
        Add(119, "KR", "Korea, Republic of");
        Add(120, "KW", "Kuwait");
        Add(121, "KG", "Kyrgyzstan");
        Add(122, "LA", "Lao People's Democratic Republic");
        Add(123, "LV", "Latvia");
        Add(124, "LB", "Lebanon");
        Add(125, "LS", "Lesotho");
        Add(126, "LR", "Liberia");
        Add(127, "LY", "Libya");
        Add(128, "LI", "Liechtenstein");
        Add(129, "LT", "Lithuania");
        Add(130, "LU", "Luxembourg");
        Add(131, "MO", "Macao");
        Add(132, "MK", "Macedonia, the former Yugoslav Republic of");
        Add(133, "MG", "Madagascar");
        Add(134, "MW", "Malawi");
        Add(135, "MY", "Malaysia");
        Add(136, "MV", "Maldives");
        Add(137, "ML", "Mali");
        Add(138, "MT", "Malta");
        Add(139, "MH", "Marshall Islands");
        Add(140, "MQ", "Martinique");
        Add(141, "MR", "Mauritania");
        Add(142, "MU", "Mauritius");
        Add(143, "YT", "Mayotte");
        Add(144, "MX", "Mexico");
        Add(145, "FM", "Micronesia, Federated States of");
        Add(146, "MD", "Moldova, Republic of");
        Add(147, "MC", "Monaco");
        Add(148, "MN", "Mongolia");
        Add(149, "ME", "Montenegro");
        Add(150, "MS", "Montserrat");
        Add(151, "MA", "Morocco");
        Add(152, "MZ", "Mozambique");
        Add(153, "MM", "Myanmar");
        Add(154, "NA", "Namibia");
        Add(155, "NR", "Nauru");
        Add(156, "NP", "Nepal");
        Add(157, "NL", "Netherlands");
        Add(158, "NC", "New Caledonia");
        Add(159, "NZ", "New Zealand");
        Add(160, "NI", "Nicaragua");
        Add(161, "NE", "Niger");
        Add(162, "NG", "Nigeria");
        Add(163, "NU", "Niue");
        Add(164, "NF", "Norfolk Island");
        Add(165, "MP", "Northern Mariana Islands");
        Add(166, "NO", "Norway");
        Add(167, "OM", "Oman");
        Add(168, "PK", "Pakistan");
        Add(169, "PW", "Palau");
        Add(170, "PS", "Palestinian Territory, Occupied");
        Add(171, "PA", "Panama");
        Add(172, "PG", "Papua New Guinea");
        Add(173, "PY", "Paraguay");
        Add(174, "PE", "Peru");
        Add(175, "PH", "Philippines");
        Add(176, "PN", "Pitcairn");
        Add(177, "PL", "Poland");
        Add(178, "PT", "Portugal");
        Add(179, "PR", "Puerto Rico");
        Add(180, "QA", "Qatar");
        Add(181, "RE", "Réunion");
        Add(182, "RO", "Romania");
        Add(183, "RU", "Russian Federation");
        Add(184, "RW", "Rwanda");
        Add(185, "BL", "Saint Barthélemy");
        Add(186, "SH", "Saint Helena, Ascension and Tristan da Cunha");
        Add(187, "KN", "Saint Kitts and Nevis");
        Add(188, "LC", "Saint Lucia");
        Add(189, "MF", "Saint Martin (French part)");
        Add(190, "PM", "Saint Pierre and Miquelon");
        Add(191, "VC", "Saint Vincent and the Grenadines");
        Add(192, "WS", "Samoa");
        Add(193, "SM", "San Marino");
        Add(194, "ST", "Sao Tome and Principe");
        Add(195, "SA", "Saudi Arabia");
        Add(196, "SN", "Senegal");
        Add(197, "RS", "Serbia");
        Add(198, "SC", "Seychelles");
        Add(199, "SL", "Sierra Leone");
        Add(200, "SG", "Singapore");
        Add(201, "SX", "Sint Maarten (Dutch part)");
        Add(202, "SK", "Slovakia");
        Add(203, "SI", "Slovenia");
        Add(204, "SB", "Solomon Islands");
        Add(205, "SO", "Somalia");
        Add(206, "ZA", "South Africa");
        Add(207, "GS", "South Georgia and the South Sandwich Islands");
        Add(208, "SS", "South Sudan");
        Add(209, "ES", "Spain");
        Add(210, "LK", "Sri Lanka");
        Add(211, "SD", "Sudan");
        Add(212, "SR", "Suriname");
        Add(213, "SJ", "Svalbard and Jan Mayen");
        Add(214, "SZ", "Swaziland");
        Add(215, "SE", "Sweden");
        Add(216, "CH", "Switzerland");
        Add(217, "SY", "Syrian Arab Republic");
        Add(218, "TW", "Taiwan, Province of China");
        Add(219, "TJ", "Tajikistan");
        Add(220, "TZ", "Tanzania, United Republic of");
        Add(221, "TH", "Thailand");
        Add(222, "TL", "Timor-Leste");
        Add(223, "TG", "Togo");
        Add(224, "TK", "Tokelau");
        Add(225, "TO", "Tonga");
        Add(226, "TT", "Trinidad and Tobago");
        Add(227, "TN", "Tunisia");
        Add(228, "TR", "Turkey");
        Add(229, "TM", "Turkmenistan");
        Add(230, "TC", "Turks and Caicos Islands");
        Add(231, "TV", "Tuvalu");
        Add(232, "UG", "Uganda");
        Add(233, "UA", "Ukraine");
        Add(234, "AE", "United Arab Emirates");
        Add(235, "GB", "United Kingdom");
        Add(236, "US", "United States");
        Add(237, "UM", "United States Minor Outlying Islands");
        Add(238, "UY", "Uruguay");
        Add(239, "UZ", "Uzbekistan");
        Add(240, "VU", "Vanuatu");
        Add(241, "VE", "Venezuela, Bolivarian Republic of");
        Add(242, "VN", "Viet Nam");
        Add(243, "VG", "Virgin Islands, British");
        Add(244, "VI", "Virgin Islands, U.S.");
        Add(245, "WF", "Wallis and Futuna");
        Add(246, "EH", "Western Sahara");
        Add(247, "YE", "Yemen");
        Add(248, "ZM", "Zambia");
        Add(249, "ZW", "Zimbabwe");
    }
    /// <summary>
    /// Inserts a new Country unless the Id is taken, so the first registration of an Id wins and
    /// later ones are dropped without an error. Codes are not checked for uniqueness, so two Ids
    /// can share one code. In that case GetbyCode returns whichever entry the dictionary yields
    /// first.
    /// </summary>
    public static void Add(int Id, string IsoName, string DisplayName)
    {
        if (!CountryList.ContainsKey(Id))
        {
            CountryList.Add(Id, new Country(Id, IsoName, DisplayName));
        }
    }
    public static int Count
    {
        get { return CountryList.Count; }
    }
    /// <summary>
    /// Finds a country by a linear scan over every entry, comparing codes ordinally and ignoring
    /// case. With the table from Initial, "de", "DE" and "De" all match Germany (Id 83).
    /// </summary>
    public static Country GetbyCode(string IsoCode)
    {
        foreach (Country content in CountryList.Values)
        {
            if (string.Equals(content.IsoName, IsoCode, StringComparison.OrdinalIgnoreCase))
            {
                return content;
            }
        }
        // A miss returns a new blank Country rather than null: Id 0 and empty strings. Initial
        // never uses Id 0, so callers can test Id == 0 to detect a miss.
        return new Country();
    }
    public static bool CheckById(int CountryId)
    {
        // Only tests whether the key is present and builds nothing, which makes it cheaper than
        // GetById when the object itself is not needed.
        return CountryList.ContainsKey(CountryId);
    }
    public static Country GetById(int Id)
    {
        if (CountryList.ContainsKey(Id))
        {
            return CountryList[Id];
        }
        // Unlike GetbyCode, a missing Id gives null here, so callers must check the result before
        // using it.
        return null;
    }
    /// <summary>
    /// Builds a new DetailList on every call, one entry per country in the dictionary's enumeration
    /// order. Each entry passes the Id as text first and the display name second.
    /// </summary>
    public static DetailList GetList()
    {
        DetailList lists = new DetailList();
        foreach (Country content in CountryList.Values)
        {
            lists.Add(content.Id.ToString(), (object)content.DisplayName.ToString());
        }
        return lists;
    }
    /// <summary>
    /// Turns the table into an AdvData grid with one row per country. A successful run flags the
    /// result Success. If building a row throws, the error is logged and the result is flagged
    /// Error, but rows added before the failure stay in the table.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption)
    {
        // A running counter, separate from Id, that numbers rows from 0 in output order.
        int i = 0;
        AdvData Lists = new AdvData();
        try
        {
            foreach (Country content in CountryList.Values)
            {
                AdvDataRow row = new AdvDataRow();
                row.Add("index", (object)i);
                row.Add("Id", (object)content.Id);
                row.Add("Title", content.DisplayName);
                row.Add("Iso", content.IsoName);
                // "Iso" and "Code" carry the same value, so readers of either key get the
                // two-letter code.
                row.Add("Code", content.IsoName);
                Lists.Table.Add(row);
                i += 1;
            }
            Lists.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception E)
        {
            // Logs under the country title with the exception text as the detail. The exception is
            // not rethrown, so callers learn of the failure only through the result type.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Country, Messages.ErrorConvertData, E.Message);
            Lists.SqlResult.ResultType = ResultType.Error;
        }
        return Lists;
    }
}
/// <summary>
/// A plain record of Id, code, display name, a right-to-left flag and a calendar type. Lookups
/// return the instance stored in the table, so a change to a returned object's public fields is
/// seen by every later lookup.
/// </summary>
public class Country : Disposable
{
    public int Id;
    public string DisplayName;
    public string IsoName;
    /// <summary>
    /// The Gregorian default comes from a field initializer, so objects built by either constructor
    /// get it. IsRightToLeft ends up false from both constructors and changes only if a caller sets
    /// it afterwards.
    /// </summary>
    public bool IsRightToLeft; public CalendarType CalendarType = CalendarType.Gregorian;
    /// <summary>
    /// Builds the blank Country that GetbyCode returns on a miss.
    /// </summary>
    public Country()
    {
        Id = 0;
        DisplayName = "";
        IsoName = "";
        IsRightToLeft = false;
    }
    /// <summary>
    /// Creates a new Country.
    /// </summary>
    /// <param name="Id">Country Id</param>
    /// <param name="IsoName">ISO code</param>
    /// <param name="DisplayName">Country name</param>
    public Country(int Id, string IsoName, string DisplayName)
    {
        this.Id = Id;
        this.DisplayName = DisplayName;
        this.IsoName = IsoName;
    }
    /// <summary>
    /// Returns the display name, so formatting or binding a Country shows text such as "Germany"
    /// instead of the type name.
    /// </summary>
    public override string ToString()
    {
        return DisplayName;
    }
    /// <summary>
    /// Sets the inherited disposed flag the first time it runs and then hands off to the base
    /// Disposable. The class holds nothing of its own to release.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

}
