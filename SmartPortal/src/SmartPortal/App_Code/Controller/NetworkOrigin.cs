/*
 * Marks requests that come from a local or private network address. The client address comes from
 * the connection. The first X-Forwarded-For entry is used only when the connection reports no
 * address. NetworkHelpers.IsLocalOrPrivate decides whether the address matches. Matching requests
 * get a context item and an X-Network response header before the rest of the pipeline runs.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using System;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using SmartPlatform.Controllers;

namespace SmartPortal.App_Code.Controller
{
    public class NetworkOriginMiddleware
    {
        private readonly RequestDelegate _next;

        public NetworkOriginMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            IPAddress remoteIp = null;

            // مرجع مستقیم
            remoteIp = context.Connection.RemoteIpAddress;

            // پشتیبانی از فوروارد امنیتی (اگر تنظیم دقیق داشتی)
            if (remoteIp == null && context.Request.Headers.TryGetValue("X-Forwarded-For", out var xForwardedFor))
            {
                var ip = xForwardedFor.ToString().Split(',').FirstOrDefault()?.Trim();
                if (IPAddress.TryParse(ip, out var parsedIp))
                    remoteIp = parsedIp;
            }

            bool isLocal = NetworkHelpers.IsLocalOrPrivate(remoteIp);

            if (isLocal)
            {
                // Only local requests get this item. Elsewhere the key is absent, so readers must
                // treat a missing _IsLocalNetwork as false.
                context.Items["_IsLocalNetwork"] = isLocal;
                context.Response.Headers["X-Network"] = "local"; // فقط برای دیباگ
            }

            await _next(context);
        }
    }

    public static class NetworkOriginMiddlewareExtensions
    {
        public static IApplicationBuilder UseNetworkOrigin(this IApplicationBuilder app)
        {
            return app.UseMiddleware<NetworkOriginMiddleware>();
        }
    }
}
