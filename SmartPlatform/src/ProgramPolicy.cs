/*
 * ProgramPolicies holds ProgramPolicy entries that are looked up by ApplicationRoleId. Each policy
 * ties a role to a permission id, either set directly or loaded from a JsonList.
 */
using Newtonsoft.Json;
using Smart;
using System.Collections.Generic;
using System.Linq;

public class ProgramPolicies : BasePolicies
{
    // دسترسی
    public ProgramPolicy this[long ApplicationRoleId]
    {
        get
        {
            // Returns the first policy for the role, or null if none matches.
            return Items.Find(q => q.ApplicationRoleId == ApplicationRoleId);
        }
    }

    public override int Count
    {
        get
        {
            return Items.Count;
        }
    }

    public void Add(ProgramPolicy Policy)
    {
        Items.Add(Policy);
    }

    public override IEnumerator<BasePolicy> GetEnumerator()
    {
        // Enumerates the typed list as BasePolicy items and yields nothing if Items has been set
        // to null.
        if (Items != null)
            return Items.GetEnumerator();
        else
            return Enumerable.Empty<BasePolicy>().GetEnumerator();
    }

    public DisposableList<ProgramPolicy> Items = new DisposableList<ProgramPolicy>();
}

public class ProgramPolicy : BasePolicy
{
    [JsonIgnore]
    public int ProgramPolicyId { get; set; }
    [JsonIgnore]
    public long ApplicationRoleId { get; set; }

    public ProgramPolicy(long ApplicationRoleId, int ProgramPermissionId)
    {
        this.ApplicationRoleId = ApplicationRoleId;
        // ProgramPermissionId is inherited from BasePolicy.
        this.ProgramPermissionId = ProgramPermissionId;
    }

    public ProgramPolicy(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }
}
