/*
 * Snapshot of the platform's identity values. The five properties marked [Equal] take part in the
 * comparison that Equals returns as an AdvCompare against another snapshot, while PlatformId is
 * left out of JSON. The JsonList constructor loads values only from non-null input.
 */
using System;
using System.Text.Json.Serialization;
public class PlatformInfo : Disposable, ICompare<PlatformInfo>
{
    [JsonIgnore]
    public int PlatformId { get; set; }
    [Equal]
    public string PlatformCode { get; set; }
    [Equal]
    public string PlatformVersion { get; set; }
    [Equal]
    public string PlatformVersionName { get; set; }
    [Equal]
    public DateTime PlatformDate { get; set; }
    [Equal]
    public string PlatformAssembly { get; set; }
    public PlatformInfo()
    {
    }
    public PlatformInfo(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

    public AdvCompare Equals(PlatformInfo Other) => new AdvCompare(this, Other);
}
