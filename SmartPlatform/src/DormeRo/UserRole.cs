/*
 * Holds three integer ids kept out of JSON output. Its constructor fills the object from a
 * JsonList through Load, then reads a GroupId entry into UserId when that entry parses as an
 * integer.
 */
using System.Text.Json.Serialization;
namespace DormeRo
{
    [ClassProperty(Name = "UserRole")]
    [LoadItems(typeof(UserRole))]
    public class UserRole : Disposable
    {
        [JsonIgnore]
        public int UserRoleId { get; set; }
        [JsonIgnore]
        public int UserId { get; set; }
        [JsonIgnore]
        public int ApplicationRoleId { get; set; }

        public UserRole(JsonList Base)
        {
            // A null list leaves every id at zero.
            if (Base != null)
            {
                Load(Base);
                if (Base["GroupId"] != null)
                {
                    if (int.TryParse(Base["GroupId"].ToString(), out int Result))
                        this.UserId = Result;
                }
            }
        }
    }
}
