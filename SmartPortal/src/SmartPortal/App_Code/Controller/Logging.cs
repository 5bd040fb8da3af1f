/*
 * Middleware that passes every request straight to the next pipeline component, after first
 * registering a response-starting callback that returns a completed task. UseLogging adds it to an
 * application builder.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System;
using System.Web;
using SmartPlatform.Controllers;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Tasks;

namespace SmartPortal.App_Code.Controller
{
    public class LoggingController
    {
        private readonly RequestDelegate _next;

        public LoggingController(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            // The callback is registered before _next runs because OnStarting accepts callbacks
            // only until the response headers are sent.
            context.Response.OnStarting(state =>
            {
                return Task.CompletedTask;
            }, context);

            await _next(context);
        }
    }

    public static class LoggingExtensions
    {
        public static IApplicationBuilder UseLogging(
            this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<LoggingController>();
        }
    }
}
