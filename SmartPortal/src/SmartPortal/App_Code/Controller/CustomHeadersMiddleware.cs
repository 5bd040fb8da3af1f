/*
 * Removes a fixed set of response headers from every response and adds another set only to
 * successful ones. It does this in a hook that runs just before the headers are sent. Both header
 * lists come from ResponseHeaders, and the pipeline's next delegate is required when the
 * middleware is constructed.
 */
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Reflection.Metadata;
using System.Threading.Tasks;
using System.Web;
using SmartPlatform.Controllers;

namespace SmartPortal.App_Code.Controller
{
    public class CustomHeadersMiddleware
    {
        private readonly RequestDelegate _next;

        public CustomHeadersMiddleware(RequestDelegate next)
        {
            if (next == null)
            {
                throw new ArgumentNullException(nameof(next));
            }

            _next = next;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // The callback is registered before _next runs. It therefore sees headers set anywhere
            // later in the pipeline and can still change them before they are written.
            context.Response.OnStarting(() =>
            {
                foreach (var header in ResponseHeaders.HeadersToRemove)
                {
                    if (context.Response.Headers.ContainsKey(header))
                    {
                        context.Response.Headers.Remove(header);
                    }
                }

                // Only statuses 200 to 299 receive the added headers. A 404 or 500, for example,
                // still loses the listed headers but gets none added.
                if (IsSuccessStatusCode(context.Response.StatusCode))
                {
                    // ToList makes a new list, so the loop walks a copy of the entries.
                    foreach (var header in ResponseHeaders.HeadersToAdd.ToList())
                    {
                        context.Response.Headers[header.Key] = header.Value;
                    }
                }

                return Task.CompletedTask;
            });

            await _next(context);
        }

        public bool IsSuccessStatusCode(int statusCode) => statusCode >= 200 && statusCode <= 299;

    }
}
