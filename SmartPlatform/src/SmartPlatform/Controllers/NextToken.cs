/*
 * Returns the result of NextTokenSqlBuilder.nexttoken for the table, key, value and count given in
 * the query string, to any signed-in user.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;


namespace SmartPlatform.Controllers
{
    [ApiController]
    [Route("api/nexttoken")]
    public class NextToken : Controller
    {
        /// <summary>
        ///  t => Table
        ///  k => Key
        ///  v => Value
        ///  where clauses connect with + (and) | - (or)
        /// </summary>
        /// <param name="t"></param>
        /// <param name="k"></param>
        /// <param name="v"></param>
        /// <param name="n"></param>
        [HttpGet]
        public async System.Threading.Tasks.Task NextId(string t = "", string k = "", string v = "", int n = 1)
        {
            // The request's session is read as every page reads it, so the login check below
            // sees the signed-in user.
            using AdvUser User = new();
            using AdvPage Page = new(HttpContext);
            using RunOption RunOption = new(Page, "NextToken", ActType.None);
            Status Status = Status.Initial;
            using Parameters BaseDetail = Application.Request_Initial(User, RunOption, ref Status);
            using ActionMessage Message = Application.Page_Initial(User, RunOption, Page.Path(RunOption).ToLower(), BaseDetail, ref Status);

            // Unlike the field-text lists, this endpoint needs only a login and not membership of
            // the admin group.
            if (User.CheckLogin(RunOption))
            {
                // The builder's string goes out as the raw response body, and n defaults to 1 when
                // the query omits it.
                await Response.WriteAsync(NextTokenSqlBuilder.nexttoken(t, k, v, n));
                return;
            }

            await Response.WriteAsync(User.Message(Messages.AccessDenied));
        }
    }
}
