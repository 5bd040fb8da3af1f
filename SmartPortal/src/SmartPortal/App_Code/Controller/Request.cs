/*
 * Middleware, added through CheckRequest, that forwards each request to the next component. It
 * first queues a response-starting callback, which receives the HttpContext as its state object
 * and completes at once.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System;
using System.Threading.Tasks;
using System.Web;
using SmartPlatform.Controllers;


namespace SmartPortal.App_Code.Controller
{
    public class RequestController
    {

        private readonly RequestDelegate _next;

        public RequestController(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            context.Response.OnStarting(state =>
            {
                // The state is the context passed as the second argument to OnStarting, so this
                // cast always succeeds.
                var httpContext = (HttpContext)state;

                return Task.CompletedTask;
            }, context);
            await _next(context); // بعداً اجرا میشه
        }
    }

    public static class RequestExtensions
    {
        public static IApplicationBuilder CheckRequest(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<RequestController>();
        }
    }
}
