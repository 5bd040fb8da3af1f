/*
 * Describes time zones by id, name, display name, ISO code, daylight-saving flag and GMT offset,
 * and keeps the application's zones in a dictionary keyed by id. Add keeps the first zone for an
 * id, GetById returns null when the id is absent, and GetList exports each zone as a JSON array
 * entry named by its id.
 */
using System.Linq;
using System.Collections.Generic;

public class Zone : Disposable
{
    public int Id { get; set; }

    /// <summary>
    /// A parameterless Zone is a local zone with a GMT offset of 0 and no daylight time.
    /// </summary>
    public string Name { get; set; } = "Local";

    public string DisplayName { get; set; } = "Local with out Zone";

    public string IsoName { get; set; } = "";

    public bool DaylightTime { get; set; }

    public double GMTTime { get; set; }

    public Zone()
    {
    }

    public Zone(int Id, string Name, string? DisplayName, string? IsoName, bool DaylightTime, double GMTTime)
    {
        this.Id = Id;
        this.Name = Name;
        // The display name falls back to Name when the given one is null or empty.
        this.DisplayName = Name;
        if (!string.IsNullOrEmpty(DisplayName))
        {
            this.DisplayName = DisplayName;
        }
        this.IsoName = IsoName;
        this.DaylightTime = DaylightTime;
        this.GMTTime = GMTTime;
    }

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
        base.Dispose(true);
    }
}

public class Zones
{
    public Dictionary<int, Zone> Items = new Dictionary<int, Zone>();

    public void Add(int Id, string Name, string? DisplayName, string? IsoName, bool DaylightTime, double GMTTime)
    {
        if (!Items.ContainsKey(Id))
        {
            Items.Add(Id, new Zone(Id, Name, DisplayName, IsoName, DaylightTime, GMTTime));
        }
    }

    public int Count
    {
        get
        {
            return Items.Count;
        }
    }

    public Zone GetById(int ZoneId)
    {
        if (Items.ContainsKey(ZoneId))
        {
            return Items[ZoneId];
        }
        return null;
    }

    public bool CheckById(int ZoneId)
    {
        return Items.ContainsKey(ZoneId);
    }

    public JsonList GetList()
    {
        JsonList jsonList = new JsonArray();
        foreach (Zone p in Items.Values)
        {
            // Each entry carries the offset as its value, as text formatted by the current
            // culture, and passes the display name as the third argument.
            jsonList.Add(p.Id.ToString(), (object)p.GMTTime.ToString(), p.DisplayName.ToString());
        }
        return jsonList;
    }

    public IEnumerator<Zone> GetEnumerator()
    {
        return (Items != null) ? Items.Values.GetEnumerator() : System.Linq.Enumerable.Empty<Zone>().GetEnumerator();
    }

    /// <summary>
    /// The static export of the application's zone list, as ZoneHandler writes it.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption)
    {
        return ZoneHandler.ToData(User, RunOption, Application.Zones);
    }

}
