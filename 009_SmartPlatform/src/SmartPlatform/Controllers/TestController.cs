using System.Net.Http;
using System.Text.Json;


using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;

namespace SmartPlatform.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class TestController : Controller
    {
        public void Get()
        {
            WriteAsync("ok");

            return;
        }
    }

}
