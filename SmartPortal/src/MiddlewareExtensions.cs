/*
 * Adds an extension method that registers CustomHeadersMiddleware in an application's request
 * pipeline.
 */
using Microsoft.AspNetCore.Builder;
using SmartPortal.App_Code.Controller;

public static class MiddlewareExtensions
{
    public static IApplicationBuilder UseCustomHeaders(this IApplicationBuilder builder)
    {
        return builder.UseMiddleware<CustomHeadersMiddleware>();
    }
}
