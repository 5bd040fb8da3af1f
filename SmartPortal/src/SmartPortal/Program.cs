/*
 * Starts the portal web host from the default builder, configured by the Startup class.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore;

namespace SmartPortal
{
        public class Program
    {
        public static void Main(string[] args)
        {
            CreateHostBuilder(args).Build().Run();
        }

        public static IWebHostBuilder CreateHostBuilder(string[] args)
        {
            
                // CreateDefaultBuilder sets up Kestrel, configuration and logging before Startup
                // is applied.
                return WebHost.CreateDefaultBuilder(args).UseStartup<Startup>();
            
        }
    }
}
