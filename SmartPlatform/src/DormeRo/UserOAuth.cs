/*
 * Declares an empty UserOAuth type that holds no data and offers only a parameterless constructor.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;

namespace DormeRo
{
    [ClassProperty(Name = "UserOAuth")]
    public class UserOAuth
    {
        public UserOAuth() { }
    }
}
