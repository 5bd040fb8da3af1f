/*
 * Models time zones as fixed hour offsets from GMT and keeps a shared table of them keyed by Id.
 * Zones.Initial fills 82 entries with Ids 1 to 82, running from -12 to +13 hours, and Add ignores
 * taken Ids. Lookups by Id return the stored Zone, while GetList and ToData export the whole
 * table. Zone.Minute measures a zone against Application.Zone, so that value must be set before
 * Minute is called.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A Zone built without arguments keeps Id 0, Name "Local", DisplayName "Local with out Zone", no
/// daylight flag and an offset of 0, which is GMT itself.
/// </summary>
public class Zone : Disposable
{
    // Gets or sets the ID
    public int Id { get; set; }
    // Gets or sets the Name
    public string Name { get; set; } = "Local";

    // Gets or sets the Title
    public string DisplayName { get; set; } = "Local with out Zone";

    // Gets or sets the Iso Code
    public string IsoName { get; set; } = "";

    // Gets or sets a value indicating whether daylight saving time applies
    public bool DaylightTime { get; set; }

    // Gets or sets the GMT offset in hours
    public double GMTTime { get; set; }

    // Initializes a new instance of the Zone class
    public Zone()
    {
    }

    /// <summary>
    /// Initializes a new instance of the Zone class
    /// </summary>
    /// <param name="Id">Zone Id</param>
    /// <param name="Name">Zone Name</param>
    /// <param name="DisplayName">Zone title, the name when empty</param>
    /// <param name="IsoName">Zone Iso Code</param>
    /// <param name="DaylightTime">Daylight saving time</param>
    /// <param name="GMTTime">GMT offset in hours</param>
    public Zone(int Id, string Name, string DisplayName, string IsoName, bool DaylightTime, double GMTTime)
    {
        this.Id = Id;
        this.Name = Name;
        // DisplayName first takes Name and is replaced only by a non-empty argument. Every call in
        // Initial passes "", so each registered zone shows its Name.
        this.DisplayName = Name;
        if (!string.IsNullOrEmpty(DisplayName))
        {
            this.DisplayName = DisplayName;
        }
        this.IsoName = IsoName;
        this.DaylightTime = DaylightTime;
        this.GMTTime = GMTTime;
    }

    /// <summary>
    /// Minute time
    /// </summary>
    /// <returns></returns>
    public TimeSpan Minute()
    {
        // Returns the gap between this zone and Application.Zone in whole minutes. For this zone
        // at 5.5 and the application zone at 3.0, 60 × 2.5 = 150, a span of 2 h 30 min. A zone
        // west of the application zone gives a negative span. Convert.ToInt32 rounds to the
        // nearest integer with ties to even, and DaylightTime plays no part.
        return new TimeSpan(0, Convert.ToInt32(60 * (GMTTime - Application.Zone.GMTTime)), 0);
    }

    /// <summary>
    /// To String
    /// </summary>
    public override string ToString()
    {
        return DisplayName;
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        // Sets the inherited disposed flag the first time it runs, then defers to the base
        // Disposable.
        base.Dispose(true);
    }


}
public static class Zones
{
    /// <summary>
    /// Public, so outside code can add or change entries directly and skip Add's duplicate check.
    /// </summary>
    public static Dictionary<int, Zone> ZoneList = new Dictionary<int, Zone>();
    /// <summary>
    /// Registers 82 zones. Some entries pass a "GMT ± hh:mm" label as IsoName and others pass an
    /// empty string, so the Iso and Code columns from ToData are blank for those zones. Whole-hour
    /// offsets written as integers such as 4 widen to double.
    /// </summary>
    public static void Initial()
    {
        Add(1, "International Date Line West", "", "", false, -12.0);
        Add(2, "Midway Island, Samoa", "", "", false, -11.0);
        Add(3, "Hawaii", "", "", false, -10.0);
        Add(4, "Alaska", "", "", true, -9.0);
        Add(5, "Pacific Time (US & Canada)", "", "", true, -8.0);
        Add(6, "Tijuana, Baja California", "", "", true, -8.0);
        Add(7, "Arizona", "", "GMT - 07:00", false, -7.0);
        Add(8, "Chihuahua, La Paz, Mazatlan", "", "GMT - 07:00", true, -7.0);
        Add(9, "Mountain Time (US & Canada)", "", "GMT - 07:00", true, -7.0);
        Add(10, "Central America", "", "GMT - 06:00", false, -6.0);
        Add(11, "Central Time (US & Canada)", "", "GMT - 06:00", true, -6.0);
        Add(12, "Guadalajara, Mexico City, Monterrey", "", "GMT - 06:00", true, -6.0);
        Add(13, "Saskatchewan", "", "GMT - 06:00", false, -6.0);
        Add(14, "Bogota, Lima, Quito, Rio Branco", "", "GMT - 05:00", false, -5.0);
        Add(15, "Eastern Time (US & Canada)", "", "GMT - 05:00", true, -5.0);
        Add(16, "Indiana(East)", "", "GMT - 05:00", true, -5.0);
        Add(17, "Atlantic Time (Canada)", "", "GMT - 04:00", true, -4.0);
        Add(18, "Caracas, La Paz", "", "GMT - 04:00", false, -4.0);
        Add(19, "Manaus", "", "GMT - 04:00", false, -4.0);
        Add(20, "Santiago", "", "GMT - 04:00", true, -4.0);
        Add(21, "Newfoundland", "", "GMT - 03:30", true, -3.5);
        Add(22, "Brasilia", "", "GMT - 03:00", true, -3.0);
        Add(23, "Buenos Aires, Georgetown", "", "GMT - 03:00", false, -3.0);
        Add(24, "Greenland", "", "GMT - 03:00", true, -3.0);
        Add(25, "MonteExercise", "", "GMT - 03:00", true, -3.0);
        Add(26, "Mid - Atlantic", "", "GMT - 02:00", true, -2.0);
        Add(27, "Cape Verde Is.", "", "GMT - 01:00", false, -1.0);
        Add(28, "Azores", "", "GMT - 01:00", true, -1.0);
        Add(29, "Casablanca, Monrovia, Reykjavik", "", "", false, 0.0);
        Add(30, "Greenwich Mean Time: Dublin, Edinburgh, Lisbon, London", "", "", true, 0.0);
        Add(31, "Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna", "", "GMT + 01:00", true, 1.0);
        Add(32, "Belgrade, Bratislava, Budapest, Ljubljana, Prague", "", "GMT + 01:00", true, 1.0);
        Add(33, "Brussels, Copenhagen, Madrid, Paris", "", "GMT + 01:00", true, 1.0);
        Add(34, "Sarajevo, Skopje, Warsaw, Zagreb", "", "GMT + 01:00", true, 1.0);
        Add(35, "West Central Africa", "", "GMT + 01:00", true, 1.0);
        Add(36, "Amman", "", "GMT + 02:00", true, 2.0);
        Add(37, "Athens, Bucharest, Istanbul", "", "GMT + 02:00", true, 2.0);
        Add(38, "Beirut", "", "GMT + 02:00", true, 2.0);
        Add(39, "Cairo", "", "GMT + 02:00", true, 2.0);
        Add(40, "Harare, Pretoria", "", "GMT + 02:00", false, 2.0);
        Add(41, "Helsinki, Kyiv, Riga, Sofia, Tallinn, Vilnius", "", "GMT + 02:00", true, 2.0);
        Add(42, "Jerusalem", "", "GMT + 02:00", true, 2.0);
        Add(43, "Minsk", "", "GMT + 02:00", true, 2.0);
        Add(44, "Windhoek", "", "GMT + 02:00", true, 2.0);
        Add(45, "Kuwait, Riyadh, Baghdad", "", "GMT + 03:00", false, 3.0);
        Add(46, "Moscow, St.Petersburg, Volgograd", "", "GMT + 03:00", true, 3.0);
        Add(47, "Nairobi", "", "GMT + 03:00", false, 3.0);
        Add(48, "Tbilisi", "", "", false, 3.0);
        Add(49, "Tehran", "", "", true, 3.5);
        Add(50, "Abu Dhabi, Muscat", "", "", false, 4);
        Add(51, "Baku", "", "", true, 4.0);
        Add(52, "Yerevan", "", "", true, 4);
        Add(53, "Kabul", "", "", false, 4.5);
        Add(54, "Yekaterinburg", "", "", true, 5);
        Add(55, "Islamabad, Karachi, Tashkent", "", "", false, 5);
        Add(56, "Sri Jayawardenapura", "", "", false, 5.5);
        Add(57, "Chennai, Kolkata, Mumbai, New Delhi", "", "", false, 5.5);
        Add(58, "Kathmandu", "", "", false, 5.75);
        Add(59, "Almaty, Novosibirsk", "", "", true, 6);
        Add(60, "Astana, Dhaka", "", "", false, 6);
        Add(61, "Yangon(Rangoon)", "", "", false, 6.5);
        Add(62, "Bangkok, Hanoi, Jakarta", "", "", false, 7);
        Add(63, "Krasnoyarsk", "", "", true, 7);
        Add(64, "Beijing, Chongqing, Hong Kong, Urumqi", "", "", false, 8);
        Add(65, "Kuala Lumpur, Singapore", "", "", false, 8);
        Add(66, "Irkutsk, Ulaan Bataar", "", "", false, 8);
        Add(67, "Perth", "", "", false, 8);
        Add(68, "Taipei", "", "", false, 8);
        Add(69, "Osaka, Sapporo, Tokyo", "", "", false, 9);
        Add(70, "Seoul", "", "", false, 9);
        Add(71, "Yakutsk", "", "", true, 9);
        Add(72, "Adelaide", "", "GMT + 09:30", false, 9.5);
        Add(73, "Darwin", "", "GMT + 09:30", false, 9.5);
        Add(74, "Brisbane", "", "", false, 10);
        Add(75, "Canberra, Melbourne, Sydney", "", "", true, 10.0);
        Add(76, "Hobart", "", "", true, 10.0);
        Add(77, "Guam, Port Moresby", "", "", false, 10);
        Add(78, "Vladivostok", "", "", true, 10);
        Add(79, "Magadan, Solomon Is., New Caledonia", "", "", true, 11);
        Add(80, "Auckland, Wellington", "", "", true, 12);
        Add(81, "Fiji, Kamchatka, Marshall Is.", "", "", false, 12);
        Add(82, "Nuku'alofa", "", "", false, 13);
    }
    /// <summary>
    /// The first registration of an Id wins, and a later Add with the same Id is dropped without an
    /// error.
    /// </summary>
    public static void Add(int Id, string Name, string DisplayName, string IsoName, bool DaylightTime, double GMTTime)
    {
        if (!ZoneList.ContainsKey(Id))
        {
            ZoneList.Add(Id, new Zone(Id, Name, DisplayName, IsoName, DaylightTime, GMTTime));
        }
    }
    public static int Count
    {
        get { return ZoneList.Count; }
    }
    public static Zone GetById(int ZoneId)
    {
        if (ZoneList.ContainsKey(ZoneId))
        {
            return ZoneList[ZoneId];
        }
        // A missing Id gives null, so callers must check the result before using it.
        return null;
    }
    public static bool CheckById(int ZoneId)
    {
        return ZoneList.ContainsKey(ZoneId);
    }
    public static DetailList GetList()
    {
        DetailList lists = new DetailList();
        foreach (Zone content in ZoneList.Values)
        {
            // Passes the Id text, then the offset as text, then the display name. The offset uses
            // the current culture's formatting, so -3.5 can appear as "-3,5" in some cultures.
            lists.Add(content.Id.ToString(), (object)content.GMTTime.ToString(), content.DisplayName.ToString());
        }
        return lists;
    }
    /// <summary>
    /// Builds one AdvData row per zone, numbered from 0 by index, carrying the Id, Name, Title,
    /// code and the daylight and offset values. A successful run flags the result Success.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption)
    {
        int i = 0;
        AdvData Lists = new AdvData();
        try
        {
            foreach (Zone content in ZoneList.Values)
            {
                AdvDataRow row = new AdvDataRow();
                row.Add("index", (object)i);
                row.Add("Id", (object)content.Id);
                row.Add("Name", content.Name);
                row.Add("Title", content.DisplayName);
                row.Add("Iso", content.IsoName);
                row.Add("Code", content.IsoName);
                // The daylight flag and the offset are stored as text, "True" or "False" and a
                // culture-formatted number, rather than as typed values.
                row.Add("DaylightTime", content.DaylightTime.ToString());
                row.Add("GMTTime", content.GMTTime.ToString());
                Lists.Table.Add(row);
                i += 1;
            }
            Lists.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception E)
        {
            // Logs with an empty title and a message resolved through Application.Message, passing
            // the exception text as the detail.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "", Application.Message(Messages.ErrorConvertData, null), E.Message);
            // Unlike the country and currency converters, this replaces the whole SqlResult with
            // an error result carrying -1 and the exception message. Rows already added to Table
            // stay in place.
            Lists.SqlResult = new SqlResult(ResultType.Error, (object)(-1), E.Message);
        }
        return Lists;
    }
}
