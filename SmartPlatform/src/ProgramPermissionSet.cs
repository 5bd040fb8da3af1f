/*
 * Holds one program permission set. Its three integer keys are left out of JSON, and the
 * constructor loads from a JsonList only when one is passed. ToData and Equals hand the instance
 * itself to AdvDataRow and AdvCompare.
 */
using Newtonsoft.Json;
using System;

public class ProgramPermissionSet : Disposable, ICompare<ProgramPermissionSet>
{
    [JsonIgnore]
    public int ProgramPermissionSetId { get; set; }
    [JsonIgnore]
    public int ProgramId { get; set; }
    [JsonIgnore]
    public int ParentId { get; set; }

    [Equal]
    public string SetCode { get; internal set; }

    [Equal]
    public string SetName { get; set; }

    [Equal]
    public string SetTitle { get; set; }

    [Equal]
    public bool SetActive { get; set; }

    [Equal]
    public int SetOrder { get; set; }

    public ProgramPermissionSet(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }

    public override AdvDataRow ToData(int Index)
    {
        return new AdvDataRow(this, Index);
    }

    public AdvCompare Equals(ProgramPermissionSet Other)
    {
        return new AdvCompare(this, Other);
    }
}
