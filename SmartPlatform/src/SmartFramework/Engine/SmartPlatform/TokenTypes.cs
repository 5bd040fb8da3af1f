/*
 * Numbers thirty-eight token entries 0 to 37 in declaration order with no gaps, and tags every one
 * with a short text through AbvAttribute. The number and the text are independent: code handles
 * the member's integer value, while the text, one to three characters long, is read from the
 * attribute.
 */
using System.Xml.Serialization;

namespace SmartFramework.Engine.SmartPlatform
{
    public enum TokenTypes
    {
        /// <summary>
        /// None keeps code 0 and the text n, so the default value of this type is still a member
        /// that carries a text.
        /// </summary>
        [AbvAttribute("n")]
        None = 0,

        [AbvAttribute("dt")]
        DateTime = 1,

        [AbvAttribute("sc")]
        SecurityCode = 2,

        [AbvAttribute("p")]
        Platform = 3,

        [AbvAttribute("s")]
        System = 4,

        [AbvAttribute("wli")]
        WeblogId = 5,

        [AbvAttribute("sli")]
        ServiceLogId = 6,

        [AbvAttribute("b")]
        Blocked = 7,

        [AbvAttribute("lg")]
        Login = 8,

        /// <summary>
        /// The text 2f is the only one that starts with a digit rather than a letter.
        /// </summary>
        [AbvAttribute("2f")]
        TwoFactorEnabled = 9,

        [AbvAttribute("ui")]
        UserId = 10,

        [AbvAttribute("pi")]
        ParentId = 11,

        [AbvAttribute("pn")]
        ParentName = 12,

        [AbvAttribute("img")]
        UserImage = 13,

        [AbvAttribute("is")]
        IsSecure = 14,

        [AbvAttribute("bs")]
        Businesses = 15,

        [AbvAttribute("bi")]
        BusinessId = 16,

        [AbvAttribute("ps")]
        Programs = 17,

        [AbvAttribute("pi")]
        ProgramId = 18,

        [AbvAttribute("ci")]
        ClassId = 19,

        [AbvAttribute("co")]
        Country = 20,

        [AbvAttribute("z")]
        Zone = 21,

        [AbvAttribute("cu")]
        Currency = 22,

        [AbvAttribute("l")]
        Language = 23,

        [AbvAttribute("ss")]
        Settings = 24,

        [AbvAttribute("iss")]
        Initials = 25,

        /// <summary>
        /// jti, exp, iss and aud are the only members with lower-case names, and each carries its
        /// own name as its text.
        /// </summary>
        [AbvAttribute("jti")]
        jti = 26,

        [AbvAttribute("exp")]
        exp = 27,

        [AbvAttribute("iss")]
        iss = 28,

        [AbvAttribute("aud")]
        aud = 29,

        [AbvAttribute("un")]
        UserName = 30,

        [AbvAttribute("ut")]
        UserTitle = 31,

        [AbvAttribute("t")]
        Themes = 32,

        [AbvAttribute("pt")]
        ProgramType = 33,

        [AbvAttribute("url")]
        Url = 34,

        /// <summary>
        /// The last value is 37. Keep each new text short, because it becomes a claim name in every
        /// token.
        /// </summary>
        [AbvAttribute("us")]
        UserStatus = 35,

        [AbvAttribute("ue")]
        UserEmail = 36,

        /// <summary>
        /// Calendar holds the top code, so a new member takes 38 and needs its own attribute text
        /// like every member above.
        /// </summary>
        [AbvAttribute("ca")]
        Calendar = 37
    }
}
