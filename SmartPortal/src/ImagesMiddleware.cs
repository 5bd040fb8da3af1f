/*
 * Answers requests under /images itself and passes all others to the next middleware. For an image
 * request it sets up a user, page, run option and parameters, lets ImageController parse the
 * request into a result, and compares the client's If-None-Match with that result's etag. A match
 * yields an empty 304; otherwise the result's bytes, or its text when it has none, become the
 * body.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using System.Threading.Tasks;
using SmartPortal.App_Code.Controller;
using SmartPortal.Model;

public class ImagesMiddleware
{
    private readonly RequestDelegate _next;

    public ImagesMiddleware(RequestDelegate next)
    {
        _next = next;
    }

    public async Task InvokeAsync(HttpContext context)
    {
        // Segment matching accepts /images and /images/... but not a path such as /imagesx.
        if (context.Request.Path.StartsWithSegments("/images"))
        {
            Status Rst = Status.Start;
            using (AdvUser currentUser = new AdvUser())
            using (AdvPage advPage = new AdvPage(context))
            using (RunOption option = new RunOption(advPage, "image", ActType.None))
            using (Parameters parms = Application.Request_Initial(currentUser, option, ref Rst))
            using (ActionResult result = ImageController.ParserRequest(currentUser, option, context))
            {
                StringValues requestEtag = context.Request.Headers["If-None-Match"];
                string s_requestEtag = requestEtag.ToString();
                // A non-empty If-None-Match that matches ends the request here without a body;
                // otherwise the image is served.
                if (!string.IsNullOrEmpty(s_requestEtag))
                {
                    if (s_requestEtag == result.etag)
                    {
                        context.Response.StatusCode = StatusCodes.Status304NotModified;
                        await context.Response.WriteAsync("");
                        return;
                    }
                }
                if (result.Bytes != null)
                {
                    // Raw bytes go straight to the body, with byte-range support advertised in the
                    // header first.
                    context.Response.Headers.Append("accept-ranges", "bytes");
                    await context.Response.Body.WriteAsync(result.Bytes, 0, Convert.ToInt32(result.Bytes.Length));
                }
                else
                {
                    await context.Response.WriteAsync(result.ToString());
                }
            }
        }
        else
        {
            await _next(context);
        }
    }
}
