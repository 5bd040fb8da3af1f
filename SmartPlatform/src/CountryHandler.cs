/*
 * Fills the shared Application.Countries list with 249 entries, each an integer id, an ISO 3166-1
 * alpha-2 code and an English display name. It also turns a Countries list into AdvData rows for
 * callers. Initial must run before anything reads Application.Countries, since nothing else here
 * adds to it. ToData walks whatever list it is given, numbering rows from 0 and copying the code
 * into both the Iso and Code columns. A failure part-way is logged and marked ErrorInConvert,
 * while rows built so far stay in the table.
 */
using System.Drawing.Text;
public static class CountryHandler
{
    /// <summary>
    /// Only adds entries and never clears Application.Countries first, so what a second call leaves
    /// behind depends on how Countries.Add handles an id it already holds.
    /// </summary>
    public static void Initial()
    {
        // Ids are positions 1 to 249 in this list with no gaps, assigned in order of the English
        // display name rather than the code, so KH (Cambodia) is 38 while CA (Canada) is 40.
        Application.Countries.Add(1, "AF", "Afghanistan");
        // Åland Islands sits between Afghanistan and Albania, so the accented letter is ordered as
        // a plain A. Names like this one are stored as literal non-ASCII characters, so the source
        // file must stay in a Unicode encoding for them to load intact.
        Application.Countries.Add(2, "AX", "Åland Islands");
        Application.Countries.Add(3, "AL", "Albania");
        Application.Countries.Add(4, "DZ", "Algeria");
        Application.Countries.Add(5, "AS", "American Samoa");
        Application.Countries.Add(6, "AD", "Andorra");
        Application.Countries.Add(7, "AO", "Angola");
        Application.Countries.Add(8, "AI", "Anguilla");
        Application.Countries.Add(9, "AQ", "Antarctica");
        Application.Countries.Add(10, "AG", "Antigua and Barbuda");
        Application.Countries.Add(11, "AR", "Argentina");
        Application.Countries.Add(12, "AM", "Armenia");
        Application.Countries.Add(13, "AW", "Aruba");
        Application.Countries.Add(14, "AU", "Australia");
        Application.Countries.Add(15, "AT", "Austria");
        Application.Countries.Add(16, "AZ", "Azerbaijan");
        Application.Countries.Add(17, "BS", "Bahamas");
        Application.Countries.Add(18, "BH", "Bahrain");
        Application.Countries.Add(19, "BD", "Bangladesh");
        Application.Countries.Add(20, "BB", "Barbados");
        Application.Countries.Add(21, "BY", "Belarus");
        Application.Countries.Add(22, "BE", "Belgium");
        Application.Countries.Add(23, "BZ", "Belize");
        Application.Countries.Add(24, "BJ", "Benin");
        Application.Countries.Add(25, "BM", "Bermuda");
        Application.Countries.Add(26, "BT", "Bhutan");
        // A qualifier goes after a comma, so Bolivia still sorts under B at 27 rather than under
        // its full formal name.
        Application.Countries.Add(27, "BO", "Bolivia, Plurinational State of");
        // Bonaire, Sint Eustatius and Saba is a single entry with the single code BQ at 28.
        Application.Countries.Add(28, "BQ", "Bonaire, Sint Eustatius and Saba");
        Application.Countries.Add(29, "BA", "Bosnia and Herzegovina");
        Application.Countries.Add(30, "BW", "Botswana");
        Application.Countries.Add(31, "BV", "Bouvet Island");
        Application.Countries.Add(32, "BR", "Brazil");
        // British Indian Ocean Territory uses IO, a code that does not start with the name's first
        // letter; callers matching on code must not infer it from the name.
        Application.Countries.Add(33, "IO", "British Indian Ocean Territory");
        Application.Countries.Add(34, "BN", "Brunei Darussalam");
        Application.Countries.Add(35, "BG", "Bulgaria");
        Application.Countries.Add(36, "BF", "Burkina Faso");
        Application.Countries.Add(37, "BI", "Burundi");
        // Cambodia (KH) is placed in the C block by its name, so that block, ids 38 to 60, holds
        // codes beginning with several different letters.
        Application.Countries.Add(38, "KH", "Cambodia");
        Application.Countries.Add(39, "CM", "Cameroon");
        Application.Countries.Add(40, "CA", "Canada");
        Application.Countries.Add(41, "CV", "Cape Verde");
        Application.Countries.Add(42, "KY", "Cayman Islands");
        Application.Countries.Add(43, "CF", "Central African Republic");
        Application.Countries.Add(44, "TD", "Chad");
        Application.Countries.Add(45, "CL", "Chile");
        Application.Countries.Add(46, "CN", "China");
        Application.Countries.Add(47, "CX", "Christmas Island");
        Application.Countries.Add(48, "CC", "Cocos (Keeling) Islands");
        Application.Countries.Add(49, "CO", "Colombia");
        Application.Countries.Add(50, "KM", "Comoros");
        // Congo and the Democratic Republic of the Congo are separate ids 51 and 52 with codes CG
        // and CD, so a code lookup must not treat them as one country.
        Application.Countries.Add(51, "CG", "Congo");
        Application.Countries.Add(52, "CD", "Congo, the Democratic Republic of the");
        Application.Countries.Add(53, "CK", "Cook Islands");
        Application.Countries.Add(54, "CR", "Costa Rica");
        // Côte d'Ivoire follows Costa Rica at 55 and Curaçao follows Cuba at 58, the same
        // accent-as-plain-letter ordering as Åland Islands.
        Application.Countries.Add(55, "CI", "Côte d'Ivoire");
        Application.Countries.Add(56, "HR", "Croatia");
        Application.Countries.Add(57, "CU", "Cuba");
        Application.Countries.Add(58, "CW", "Curaçao");
        Application.Countries.Add(59, "CY", "Cyprus");
        Application.Countries.Add(60, "CZ", "Czech Republic");
        Application.Countries.Add(61, "DK", "Denmark");
        Application.Countries.Add(62, "DJ", "Djibouti");
        Application.Countries.Add(63, "DM", "Dominica");
        Application.Countries.Add(64, "DO", "Dominican Republic");
        Application.Countries.Add(65, "EC", "Ecuador");
        Application.Countries.Add(66, "EG", "Egypt");
        Application.Countries.Add(67, "SV", "El Salvador");
        Application.Countries.Add(68, "GQ", "Equatorial Guinea");
        Application.Countries.Add(69, "ER", "Eritrea");
        Application.Countries.Add(70, "EE", "Estonia");
        Application.Countries.Add(71, "ET", "Ethiopia");
        Application.Countries.Add(72, "FK", "Falkland Islands (Malvinas)");
        Application.Countries.Add(73, "FO", "Faroe Islands");
        Application.Countries.Add(74, "FJ", "Fiji");
        Application.Countries.Add(75, "FI", "Finland");
        Application.Countries.Add(76, "FR", "France");
        Application.Countries.Add(77, "GF", "French Guiana");
        Application.Countries.Add(78, "PF", "French Polynesia");
        Application.Countries.Add(79, "TF", "French Southern Territories");
        Application.Countries.Add(80, "GA", "Gabon");
        Application.Countries.Add(81, "GM", "Gambia");
        Application.Countries.Add(82, "GE", "Georgia");
        Application.Countries.Add(83, "DE", "Germany");
        Application.Countries.Add(84, "GH", "Ghana");
        Application.Countries.Add(85, "GI", "Gibraltar");
        Application.Countries.Add(86, "GR", "Greece");
        Application.Countries.Add(87, "GL", "Greenland");
        Application.Countries.Add(88, "GD", "Grenada");
        Application.Countries.Add(89, "GP", "Guadeloupe");
        Application.Countries.Add(90, "GU", "Guam");
        Application.Countries.Add(91, "GT", "Guatemala");
        Application.Countries.Add(92, "GG", "Guernsey");
        Application.Countries.Add(93, "GN", "Guinea");
        Application.Countries.Add(94, "GW", "Guinea-Bissau");
        Application.Countries.Add(95, "GY", "Guyana");
        Application.Countries.Add(96, "HT", "Haiti");
        Application.Countries.Add(97, "HM", "Heard Island and McDonald Islands");
        // Holy See (Vatican City State) is filed under H at 98 but has code VA.
        Application.Countries.Add(98, "VA", "Holy See (Vatican City State)");
        Application.Countries.Add(99, "HN", "Honduras");
        Application.Countries.Add(100, "HK", "Hong Kong");
        Application.Countries.Add(101, "HU", "Hungary");
        Application.Countries.Add(102, "IS", "Iceland");
        Application.Countries.Add(103, "IN", "India");
        Application.Countries.Add(104, "ID", "Indonesia");
        Application.Countries.Add(105, "IR", "Iran, Islamic Republic of");
        Application.Countries.Add(106, "IQ", "Iraq");
        Application.Countries.Add(107, "IE", "Ireland");
        Application.Countries.Add(108, "IM", "Isle of Man");
        Application.Countries.Add(109, "IL", "Israel");
        Application.Countries.Add(110, "IT", "Italy");
        Application.Countries.Add(111, "JM", "Jamaica");
        Application.Countries.Add(112, "JP", "Japan");
        Application.Countries.Add(113, "JE", "Jersey");
        Application.Countries.Add(114, "JO", "Jordan");
        Application.Countries.Add(115, "KZ", "Kazakhstan");
        Application.Countries.Add(116, "KE", "Kenya");
        Application.Countries.Add(117, "KI", "Kiribati");
        Application.Countries.Add(118, "KP", "Korea, Democratic People's Republic of");
        // Both Korea entries sort under "Korea," so the text after the comma decides their order:
        // 118 is KP and 119 is KR.
        Application.Countries.Add(119, "KR", "Korea, Republic of");
        Application.Countries.Add(120, "KW", "Kuwait");
        Application.Countries.Add(121, "KG", "Kyrgyzstan");
        Application.Countries.Add(122, "LA", "Lao People's Democratic Republic");
        Application.Countries.Add(123, "LV", "Latvia");
        Application.Countries.Add(124, "LB", "Lebanon");
        Application.Countries.Add(125, "LS", "Lesotho");
        Application.Countries.Add(126, "LR", "Liberia");
        Application.Countries.Add(127, "LY", "Libya");
        Application.Countries.Add(128, "LI", "Liechtenstein");
        Application.Countries.Add(129, "LT", "Lithuania");
        Application.Countries.Add(130, "LU", "Luxembourg");
        Application.Countries.Add(131, "MO", "Macao");
        Application.Countries.Add(132, "MK", "Macedonia, the former Yugoslav Republic of");
        Application.Countries.Add(133, "MG", "Madagascar");
        Application.Countries.Add(134, "MW", "Malawi");
        Application.Countries.Add(135, "MY", "Malaysia");
        Application.Countries.Add(136, "MV", "Maldives");
        Application.Countries.Add(137, "ML", "Mali");
        Application.Countries.Add(138, "MT", "Malta");
        Application.Countries.Add(139, "MH", "Marshall Islands");
        Application.Countries.Add(140, "MQ", "Martinique");
        Application.Countries.Add(141, "MR", "Mauritania");
        Application.Countries.Add(142, "MU", "Mauritius");
        Application.Countries.Add(143, "YT", "Mayotte");
        Application.Countries.Add(144, "MX", "Mexico");
        Application.Countries.Add(145, "FM", "Micronesia, Federated States of");
        Application.Countries.Add(146, "MD", "Moldova, Republic of");
        Application.Countries.Add(147, "MC", "Monaco");
        Application.Countries.Add(148, "MN", "Mongolia");
        Application.Countries.Add(149, "ME", "Montenegro");
        Application.Countries.Add(150, "MS", "Montserrat");
        Application.Countries.Add(151, "MA", "Morocco");
        Application.Countries.Add(152, "MZ", "Mozambique");
        Application.Countries.Add(153, "MM", "Myanmar");
        Application.Countries.Add(154, "NA", "Namibia");
        Application.Countries.Add(155, "NR", "Nauru");
        Application.Countries.Add(156, "NP", "Nepal");
        Application.Countries.Add(157, "NL", "Netherlands");
        Application.Countries.Add(158, "NC", "New Caledonia");
        Application.Countries.Add(159, "NZ", "New Zealand");
        Application.Countries.Add(160, "NI", "Nicaragua");
        Application.Countries.Add(161, "NE", "Niger");
        Application.Countries.Add(162, "NG", "Nigeria");
        Application.Countries.Add(163, "NU", "Niue");
        Application.Countries.Add(164, "NF", "Norfolk Island");
        Application.Countries.Add(165, "MP", "Northern Mariana Islands");
        Application.Countries.Add(166, "NO", "Norway");
        Application.Countries.Add(167, "OM", "Oman");
        Application.Countries.Add(168, "PK", "Pakistan");
        Application.Countries.Add(169, "PW", "Palau");
        Application.Countries.Add(170, "PS", "Palestinian Territory, Occupied");
        Application.Countries.Add(171, "PA", "Panama");
        Application.Countries.Add(172, "PG", "Papua New Guinea");
        Application.Countries.Add(173, "PY", "Paraguay");
        Application.Countries.Add(174, "PE", "Peru");
        Application.Countries.Add(175, "PH", "Philippines");
        Application.Countries.Add(176, "PN", "Pitcairn");
        Application.Countries.Add(177, "PL", "Poland");
        Application.Countries.Add(178, "PT", "Portugal");
        Application.Countries.Add(179, "PR", "Puerto Rico");
        Application.Countries.Add(180, "QA", "Qatar");
        // Réunion at 181 is another literal accented name; it sorts between Puerto Rico/Qatar and
        // Romania as if spelled with a plain e.
        Application.Countries.Add(181, "RE", "Réunion");
        Application.Countries.Add(182, "RO", "Romania");
        Application.Countries.Add(183, "RU", "Russian Federation");
        Application.Countries.Add(184, "RW", "Rwanda");
        // The Saint names run from 185 to 191 ordered by the word after Saint, starting with Saint
        // Barthélemy (BL).
        Application.Countries.Add(185, "BL", "Saint Barthélemy");
        Application.Countries.Add(186, "SH", "Saint Helena, Ascension and Tristan da Cunha");
        Application.Countries.Add(187, "KN", "Saint Kitts and Nevis");
        Application.Countries.Add(188, "LC", "Saint Lucia");
        Application.Countries.Add(189, "MF", "Saint Martin (French part)");
        Application.Countries.Add(190, "PM", "Saint Pierre and Miquelon");
        Application.Countries.Add(191, "VC", "Saint Vincent and the Grenadines");
        Application.Countries.Add(192, "WS", "Samoa");
        Application.Countries.Add(193, "SM", "San Marino");
        Application.Countries.Add(194, "ST", "Sao Tome and Principe");
        Application.Countries.Add(195, "SA", "Saudi Arabia");
        Application.Countries.Add(196, "SN", "Senegal");
        Application.Countries.Add(197, "RS", "Serbia");
        Application.Countries.Add(198, "SC", "Seychelles");
        Application.Countries.Add(199, "SL", "Sierra Leone");
        Application.Countries.Add(200, "SG", "Singapore");
        // Sint Maarten (SX, 201) and Saint Martin (MF, 189) are separate entries with separate
        // codes and are far apart because their names sort differently.
        Application.Countries.Add(201, "SX", "Sint Maarten (Dutch part)");
        Application.Countries.Add(202, "SK", "Slovakia");
        Application.Countries.Add(203, "SI", "Slovenia");
        Application.Countries.Add(204, "SB", "Solomon Islands");
        Application.Countries.Add(205, "SO", "Somalia");
        Application.Countries.Add(206, "ZA", "South Africa");
        Application.Countries.Add(207, "GS", "South Georgia and the South Sandwich Islands");
        Application.Countries.Add(208, "SS", "South Sudan");
        Application.Countries.Add(209, "ES", "Spain");
        Application.Countries.Add(210, "LK", "Sri Lanka");
        Application.Countries.Add(211, "SD", "Sudan");
        Application.Countries.Add(212, "SR", "Suriname");
        Application.Countries.Add(213, "SJ", "Svalbard and Jan Mayen");
        Application.Countries.Add(214, "SZ", "Swaziland");
        Application.Countries.Add(215, "SE", "Sweden");
        Application.Countries.Add(216, "CH", "Switzerland");
        Application.Countries.Add(217, "SY", "Syrian Arab Republic");
        Application.Countries.Add(218, "TW", "Taiwan, Province of China");
        Application.Countries.Add(219, "TJ", "Tajikistan");
        Application.Countries.Add(220, "TZ", "Tanzania, United Republic of");
        Application.Countries.Add(221, "TH", "Thailand");
        Application.Countries.Add(222, "TL", "Timor-Leste");
        Application.Countries.Add(223, "TG", "Togo");
        Application.Countries.Add(224, "TK", "Tokelau");
        Application.Countries.Add(225, "TO", "Tonga");
        Application.Countries.Add(226, "TT", "Trinidad and Tobago");
        Application.Countries.Add(227, "TN", "Tunisia");
        Application.Countries.Add(228, "TR", "Turkey");
        Application.Countries.Add(229, "TM", "Turkmenistan");
        Application.Countries.Add(230, "TC", "Turks and Caicos Islands");
        Application.Countries.Add(231, "TV", "Tuvalu");
        Application.Countries.Add(232, "UG", "Uganda");
        Application.Countries.Add(233, "UA", "Ukraine");
        Application.Countries.Add(234, "AE", "United Arab Emirates");
        // United Kingdom is GB, not UK, so lookups by code must use GB.
        Application.Countries.Add(235, "GB", "United Kingdom");
        Application.Countries.Add(236, "US", "United States");
        // United States Minor Outlying Islands (UM, 237) is its own entry next to United States
        // (US, 236).
        Application.Countries.Add(237, "UM", "United States Minor Outlying Islands");
        Application.Countries.Add(238, "UY", "Uruguay");
        Application.Countries.Add(239, "UZ", "Uzbekistan");
        Application.Countries.Add(240, "VU", "Vanuatu");
        Application.Countries.Add(241, "VE", "Venezuela, Bolivarian Republic of");
        Application.Countries.Add(242, "VN", "Viet Nam");
        // The two Virgin Islands entries put the qualifier after a comma, so both sort under V at
        // 243 (VG) and 244 (VI).
        Application.Countries.Add(243, "VG", "Virgin Islands, British");
        Application.Countries.Add(244, "VI", "Virgin Islands, U.S.");
        Application.Countries.Add(245, "WF", "Wallis and Futuna");
        Application.Countries.Add(246, "EH", "Western Sahara");
        Application.Countries.Add(247, "YE", "Yemen");
        Application.Countries.Add(248, "ZM", "Zambia");
        // Zimbabwe closes the list at 249, the highest id. An entry appended after it would take
        // 250 and leave other ids unchanged. Inserting one in alphabetical place means renumbering
        // every later line by hand.
        Application.Countries.Add(249, "ZW", "Zimbabwe");
    }
    /// <summary>
    /// Builds one row per country in the list's own enumeration order. index counts from 0 and is
    /// independent of Id. For example, an entry with Id 40, IsoName CA and DisplayName Canada met
    /// third becomes index 2, Id 40, Title Canada, Iso CA, Code CA.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption, Countries CountryList)
    {
        int index = 0;
        var Data = new AdvData();
        try
        {
            // A null CountryList throws on enumeration and lands in the catch, giving an empty
            // table marked ErrorInConvert.
            foreach (var Item in CountryList)
            {
                var Row = new AdvDataRow();
                Row.Add("index", index);
                Row.Add("Id", Item.Id);
                Row.Add("Title", Item.DisplayName);
                Row.Add("Iso", Item.IsoName);
                // Code repeats the ISO code, so callers reading either Iso or Code get the same
                // two-letter value.
                Row.Add("Code", Item.IsoName);
                Data.Table.Add(Row);
                index++;
            }
            // Set only after every row is built, so ListInfo marks a complete conversion.
            Data.SqlResult.ResultType = ResultType.ListInfo;
        }
        catch (System.Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Critical, ResultType.Failed, Titles.Country, Messages.ErrorConvertData, ex.Message);
            // Only the result type changes here; rows added before the failure remain in
            // Data.Table, so callers must check ResultType rather than the row count.
            Data.SqlResult.ResultType = ResultType.ErrorInConvert;
        }
        return Data;
    }
}
