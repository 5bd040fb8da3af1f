/*
 * Answers requests to api/Test by writing the plain text "ok" straight into the response body; the
 * action returns no result object.
 */
using System.Net.Http;
using System.Text.Json;


using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;

namespace SmartPlatform.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class TestController : Controller
    {
        public async System.Threading.Tasks.Task Get()
        {
            await Response.WriteAsync("ok");

            return;
        }
    }

}
