/*
 * Declares an empty UserRestrict type with no fields and only a parameterless constructor.
 */
namespace DormeRo
{
    [ClassProperty(Name = "UserRestricts")]
    [LoadItems(typeof(UserRestrict))]
    public class UserRestrict
    {
        public UserRestrict() { }
    }
}
