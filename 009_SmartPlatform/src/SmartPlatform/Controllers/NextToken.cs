using Microsoft.AspNetCore.Mvc;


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
        public void NextId(string t = "", string k = "", string v = "", int n = 1)
        {
            AdvUser User = new(this);
                        
            if (User.IsLogin())
            {
                WriteAsync(NextTokenSqlBuilder.nexttoken(t, k, v, n));
                return;
            }

            WriteAsync(SmartFrameware.Utility.Error.AccessDenied);
        }
    }
}
