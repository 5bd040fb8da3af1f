/*
 * Describes base permissions tied to an application role. UserPolicyBase links a role id to a
 * program permission id, taken from values or from JSON, and UserPolicyBases keeps these in a
 * public list that it enumerates as BasePolicy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace DormeRo
{
    [ClassProperty(Name = "UserPolicyBase")]
    [LoadItems(typeof(UserPolicyBase))]
    public class UserPolicyBase : BasePolicy
    {
        [JsonIgnore]
        public int UserPolicyBaseId { get; set; }
        [JsonIgnore]
        public long ApplicationRoleId { get; set; }
        /// <summary>
        /// Sets only the role and permission ids; UserPolicyBaseId stays 0 and the other base
        /// values are left as the base constructor sets them.
        /// </summary>
        public UserPolicyBase(long ApplicationRoleId, int ProgramPermissionId)
        {
            this.ApplicationRoleId = ApplicationRoleId;
            this.ProgramPermissionId = ProgramPermissionId;
        }
        public UserPolicyBase(JsonList Base)
        {
            if (Base != null) Load(Base);
        }
    }

    [ClassProperty(Name = "UserPolicyBases")]
    public class UserPolicyBases : BasePolicies
    {
        /// <summary>
        /// Guards against a null Items, which callers can assign because the field is public;
        /// enumeration then yields an empty sequence.
        /// </summary>
        public override int Count
        {
            get
            {
                if (Items != null)
                    return Items.Count;
                return 0;
            }
        }
        public override IEnumerator<BasePolicy> GetEnumerator()
        {
            if (Items != null)
                return Items.GetEnumerator();
            return Enumerable.Empty<BasePolicy>().GetEnumerator();
        }
        public DisposableList<UserPolicyBase> Items = new DisposableList<UserPolicyBase>();
        public UserPolicyBases() { }
    }
}
