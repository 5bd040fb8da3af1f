/*
 * Keeps permission entries per user. UserPolicies holds UserPolicy items in a list, finds one by
 * user id and enumerates them as BasePolicy. Each UserPolicy pairs a user id with a program
 * permission id and a can-use flag, set either from values or from JSON.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace DormeRo
{
    [ClassProperty(Name = "UserPolicy")]
    [LoadItems(typeof(UserPolicy))]
    public class UserPolicies : BasePolicies
    {
        /// <summary>
        /// Looks up by UserId, which the JSON constructor may have taken from a GroupId key; Find
        /// hands back the first match in list order.
        /// </summary>
        public UserPolicy this[long UserId]
        {
            get { return Items.Find(q => q.UserId == UserId); }
        }
        public override int Count
        {
            get { return Items.Count; }
        }
        /// <summary>
        /// Stores the instance itself, not a copy, so later edits by the caller show in the list.
        /// </summary>
        public void Add(UserPolicy Policy)
        {
            Items.Add(Policy);
        }
        public override IEnumerator<BasePolicy> GetEnumerator()
        {
            if (Items != null)
                return Items.GetEnumerator();
            return Enumerable.Empty<BasePolicy>().GetEnumerator();
        }
        /// <summary>
        /// Public field, so callers can reach the typed UserPolicy list directly as well as through
        /// the BasePolicy enumeration.
        /// </summary>
        public DisposableList<UserPolicy> Items = new DisposableList<UserPolicy>();
        public UserPolicies() { }
    }

    public class UserPolicy : BasePolicy
    {
        [JsonIgnore]
        public int UserId { get; set; }
        public UserPolicy() : base() { }
        /// <summary>
        /// Passes the permission to the base constructor and then assigns the same values again
        /// locally.
        /// </summary>
        public UserPolicy(int UserId, int ProgramPermissionId, bool CanUse)
            : base(ProgramPermissionId, CanUse)
        {
            this.UserId = UserId;
            this.ProgramPermissionId = ProgramPermissionId;
            this.CanUse = CanUse;
        }
        public UserPolicy(JsonList Base)
        {
            if (Base != null)
            {
                Load(Base);
                // A numeric GroupId key in the JSON overrides UserId.
                if (Base["GroupId"] != null)
                {
                    // A GroupId that does not parse as an int leaves UserId as it was after Load.
                    if (int.TryParse(Base["GroupId"].ToString(), out int Result))
                        UserId = Result;
                }
            }
        }
        /// <summary>
        /// Only marks the object disposed, and base.Dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
