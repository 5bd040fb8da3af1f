/*
 * Sets up the portal's web host: the constructor loads appSettings.json, ConfigureServices
 * registers the services and their options, and Configure first starts the application and then
 * builds the request pipeline. Configure sets Application.SameSiteMode, which the cookie and
 * session option lambdas from ConfigureServices read later, when those options are first built.
 * During startup the application mode is picked: an upgrade marker file gives Upgrade, and a
 * failed database check gives Verification. That mode chooses the initializer and the page-drawing
 * delegate. Each request then passes through error handling, caching, compression, static files,
 * session, auth and controllers. A request that nothing else answers reaches a terminal delegate,
 * which compiles it into a Report and writes that Report out.
 */
namespace SmartPortal;

#region using ...
using System;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.CookiePolicy;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.ResponseCompression;
using Microsoft.AspNetCore.Http.Timeouts;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.AspNetCore.ResponseCaching;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.HttpsPolicy;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Microsoft.Net.Http.Headers;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using System.IO.Compression;
using Microsoft.AspNetCore.OutputCaching;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Server.IIS;
using Microsoft.AspNetCore.Cors;

#endregion

public class Startup
{
    #region Members....

    /// <summary>
    /// Name of the CORS policy registered in ConfigureServices, which accepts any origin, method
    /// and header.
    /// </summary>
    private static readonly string devCorsPolicy = "devCorsPolicy";

    #endregion

    #region  =============>>> Class Constructors <<<============================================================================

    public Startup()
    {
        // AddJsonFile without the optional flag makes Build throw if the file is absent, so a
        // missing appSettings.json stops construction.
        var builder = new ConfigurationBuilder().AddJsonFile("appSettings.json");
        Configuration = builder.Build();
    }
    #endregion

    #region  =============>>> Public Properties & Methods <<<====================================================================

    public IConfiguration Configuration { get; }

    #endregion

    #region  =============>>> Configure Services <<<============================================================================

    public void ConfigureServices(IServiceCollection services)
    {
        // Every registration sits in one try: a throw is logged and not rethrown, so the host
        // starts with only the registrations made before it.
        try
        {
            // Session keeps its data in the registered IDistributedCache; this one holds it in
            // process memory, so session data is lost on restart and is not shared between
            // instances.
            services.AddDistributedMemoryCache();
            services.AddCors(options =>
            {
                options.AddPolicy(devCorsPolicy, builder =>
                {
                    builder.AllowAnyOrigin().AllowAnyMethod().AllowAnyHeader();
                });
            });
            services.Configure<ForwardedHeadersOptions>(options =>
            {
                // Client address and scheme are taken from X-Forwarded-For and X-Forwarded-Proto
                // when forwarded headers are processed.
                options.ForwardedHeaders = ForwardedHeaders.XForwardedFor | ForwardedHeaders.XForwardedProto;
            });
            services.AddAntiforgery(options =>
            {
                // Antiforgery tokens are read from the form field Token or the header
                // X-CSRF-TOKEN-HEADERNAME; leaving X-Frame-Options unsuppressed makes token
                // generation also add that header.
                options.FormFieldName = "Token";
                options.HeaderName = "X-CSRF-TOKEN-HEADERNAME";
                options.SuppressXFrameOptionsHeader = false;
            });
            services.Configure<CookiePolicyOptions>(options =>
            {
                // Consent is always required, so cookies not marked essential are withheld until
                // the consent cookie exists; the session cookie is marked essential below for this
                // reason.
                options.CheckConsentNeeded = context => { return true; };
                // Read when the options are built, after Configure has set
                // Application.SameSiteMode, and not when this method runs.
                options.MinimumSameSitePolicy = Application.SameSiteMode;
                options.Secure = CookieSecurePolicy.SameAsRequest;
                // Forces HttpOnly on every cookie written through the cookie policy, whatever the
                // caller asked for.
                options.HttpOnly = HttpOnlyPolicy.Always;
                // Appends and deletes both pass through CheckSameSite, so a cookie's SameSite is
                // decided the same way when it is set and when it is removed.
                options.OnAppendCookie = cookieContext => CheckSameSite(cookieContext.Context, cookieContext.CookieOptions);
                options.OnDeleteCookie = cookieContext => CheckSameSite(cookieContext.Context, cookieContext.CookieOptions);
            });
            services.AddSession(options =>
            {
                options.Cookie.Name = ".sp.";
                // A session idle for 120 seconds, meaning no request carrying its cookie, loses
                // its stored data.
                options.IdleTimeout = TimeSpan.FromSeconds(120);
                options.Cookie.HttpOnly = true;
                options.Cookie.IsEssential = true;
                options.Cookie.SecurePolicy = CookieSecurePolicy.SameAsRequest;
                options.Cookie.SameSite = Application.SameSiteMode;
            });
            services.AddControllers();
            services.AddRouting();
            services.AddAuthentication(options =>
            {
                // Requests are authenticated and challenged under the scheme named Bearer.
                options.DefaultAuthenticateScheme = "Bearer";
                options.DefaultChallengeScheme = "Bearer";
            });
            // The hosted service is started with the host and runs alongside request handling.
            services.AddHostedService<HostedService>();
            services.AddResponseCompression(options =>
            {
                options.EnableForHttps = true;
                options.Providers.Add<GzipCompressionProvider>();
                options.Providers.Add<BrotliCompressionProvider>();
                // Only responses whose content type is in this list are compressed; gzip and
                // Brotli are offered, and the client's Accept-Encoding decides which is used.
                options.MimeTypes = new[] { "text/plain", "text/css", "application/javascript", "text/html", "application/xml", "text/xml", "application/json", "text/json" };
            });
            services.Configure<Microsoft.AspNetCore.ResponseCompression.GzipCompressionProviderOptions>(options =>
           {
               // Gzip favours speed and Brotli favours size.
               options.Level = CompressionLevel.Fastest;
           });
            services.Configure<Microsoft.AspNetCore.ResponseCompression.BrotliCompressionProviderOptions>(options =>
           {
               options.Level = CompressionLevel.Optimal;
           });
            services.Configure<KestrelServerOptions>(options =>
            {
                // With synchronous IO disallowed, blocking reads or writes on the request or
                // response body throw, which is why every write here awaits.
                options.AllowSynchronousIO = false;
                options.Limits.KeepAliveTimeout = TimeSpan.FromMinutes(2);
                options.Limits.RequestHeadersTimeout = TimeSpan.FromMinutes(1);
                // Keep-alive and header timeouts are given as 2 and 1 minutes; the Server header
                // is left out, and endpoints accept both HTTP/1.1 and HTTP/2.
                options.AddServerHeader = false;
                options.ConfigureEndpointDefaults(lo =>
                {
                    lo.Protocols = HttpProtocols.Http1AndHttp2;
                });
            });
            services.AddOutputCache(options =>
            {
                // A page is kept for the session that asked for it (its cookies), not handed to another.
                options.AddBasePolicy(builder => builder.Expire(TimeSpan.FromSeconds(10)).SetVaryByHeader(HeaderNames.Cookie));
                // Named policies with longer lifetimes, applied only where an endpoint asks for
                // them by name.
                options.AddPolicy("Expire20", builder => builder.Expire(TimeSpan.FromSeconds(20)));
                options.AddPolicy("Expire30", builder => builder.Expire(TimeSpan.FromSeconds(30)));
            });
            services.Configure<IISServerOptions>(options =>
            {
                options.AllowSynchronousIO = false;
            });
            services.AddRequestTimeouts(options =>
            {
                // After 9000 ms (9 s) the request's abort token is cancelled. If the response has
                // not started, the client gets 504 with a plain-text body; work that ignores the
                // token keeps running.
                options.DefaultPolicy = new RequestTimeoutPolicy
                {
                    Timeout = TimeSpan.FromMilliseconds(9000),
                    TimeoutStatusCode = StatusCodes.Status504GatewayTimeout,
                    WriteTimeoutResponse = async (context) =>
                    {
                        context.Response.ContentType = "text/plain";
                        await ResponseWriteAsync(context, "Response Output");
                    }
                };
            });
            services.Configure<ForwardedHeadersOptions>(options =>
           {
               // Sets the same flags as above; configure actions run in registration order, so
               // this one is applied last.
               options.ForwardedHeaders = ForwardedHeaders.XForwardedFor | ForwardedHeaders.XForwardedProto;
           });
        }
        catch (Exception ex)
        {
            using var User = new AdvUser();
            using var RunOption = new RunOption("Startup", ActType.Run);
            // Only the exception message is kept; the stack trace is not logged.
            Application.Savelog(User, RunOption, LogType.System, ResultType.System, Titles.System, Messages.System, ex.Message);
        }
    }
    private void CheckSameSite(HttpContext context, CookieOptions options)
    {
        // Only cookies marked SameSite=None are changed, and Code.GetSameSiteMode picks the new
        // value from the request; every other mode passes through unchanged.
        if (options.SameSite == Microsoft.AspNetCore.Http.SameSiteMode.None)
        {
            options.SameSite = Code.GetSameSiteMode(context, options.SameSite);
        }
    }
    /// <summary>
    /// Configure attaches this to the process-wide UnhandledException event. It logs the message,
    /// and the process still ends afterwards. If ExceptionObject is not an Exception, the cast
    /// throws and the catch rethrows that.
    /// </summary>
    private static void ErrorHandler(object sender, UnhandledExceptionEventArgs args)
    {
        try
        {
            Exception e = (Exception)args.ExceptionObject;
            using var User = new AdvUser();
            using var RunOption = new RunOption("Startup", ActType.Run);
            Application.Savelog(User, RunOption, LogType.System, ResultType.System, Titles.DefaultPage, Messages.SystemFailed, e.Message);
        }
        catch (Exception)
        {
            throw;
        }
    }
    /// <summary>
    /// Shared by the timeout response, both error handlers and the terminal delegate; WriteAsync
    /// encodes the text as UTF-8 and never blocks.
    /// </summary>
    public Task ResponseWriteAsync(HttpContext context, string Text)
    {
        return context.Response.WriteAsync(Text);
    }
    #endregion

    #region  =============>>> Configure <<<======================================================================================
    /// <summary>
    /// The file under Folder whose path is Parts from At on in any letter case (of two folders
    /// that differ in case, the first that holds it), or null.
    /// </summary>
    internal static string FindIgnoringCase(string Folder, string[] Parts, int At)
    {
        // All parts used up: the path built so far counts only if it is a file, so a path that
        // ends on a folder gives null.
        if (At == Parts.Length)
            return System.IO.File.Exists(Folder) ? Folder : null;
        // A part that lands on a file, or on nothing, while more parts remain ends this branch.
        if (!System.IO.Directory.Exists(Folder))
            return null;
        // Entries are compared by name only. '.' and '..' are never listed, so such parts never
        // match, and an empty part from a doubled slash matches nothing either.
        foreach (string Entry in System.IO.Directory.EnumerateFileSystemEntries(Folder))
        {
            if (string.Equals(System.IO.Path.GetFileName(Entry), Parts[At], StringComparison.OrdinalIgnoreCase))
            {
                // Example: Parts ["object","Delete.png"] under the web root matches folder Object,
                // then file delete.png inside it, and returns that path. On null the loop tries
                // the next entry with the same name in another case.
                string Found = FindIgnoringCase(Entry, Parts, At + 1);
                if (Found != null)
                    return Found;
            }
        }
        return null;
    }

    /// <summary>
    /// The startup block runs once, before any middleware is added. A throw inside it is logged and
    /// rethrown, which stops the host from starting.
    /// </summary>
    public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
    {
        using (var User = new AdvUser())
        {
            using (var RunOption = new RunOption("StartUp", ActType.Content))
            {
                try
                {
                    AppDomain currentDomain = AppDomain.CurrentDomain;
                    // Hooked before anything else, so failures during the start-up steps below
                    // that escape every handler are logged too.
                    currentDomain.UnhandledException += new UnhandledExceptionEventHandler(ErrorHandler);
                    Application.SameSiteMode = Microsoft.AspNetCore.Http.SameSiteMode.Unspecified;
                    Application.ApplicationType = ApplicationType.SmartPortal;
                    SmartPortal.App_Code.PortalDefault.Initial(SmartPortal.App_Code.PortalType.ZenmerioNoLock);
                    if (PlatformDefault.CheckLock)
                    {
                        global::SmartLock.SmartLock.Initial();
                    }
                    // If Start returns false, nothing is logged and no mode is chosen, but the
                    // pipeline below is still built.
                    if (Application.Start(User, RunOption, env.ContentRootPath))
                    {
                        if (Application.InitialAppConnection(User, RunOption, Application.ConnectionName, out _))
                        {
                            // The upgrade marker file puts the application in Upgrade mode.
                            if (global::Platform.PlatformFiles.Exists(User, RunOption, "/upgrade/upgrade.json"))
                            {
                                Application.ApplicationMode = ApplicationMode.Upgrade;
                            }
                            if (Application.ReadyQuery(User, RunOption))
                            {
                                // A failed database check overrides Upgrade: with both the marker
                                // and a bad database, the mode ends as Verification.
                                if (global::Platform.CheckDatabase(User, RunOption) == false)
                                {
                                    Application.ApplicationMode = ApplicationMode.Verification;
                                }
                            }
                            switch (Application.ApplicationMode)
                            {
                                // Install and any other unlisted mode fall to the default and get
                                // the normal portal initializer, like Develop and Test.
                                default:
                                case ApplicationMode.Develop:
                                case ApplicationMode.Test:
                                    Application.InitialSoftware = SmartPortal.App_Code.Initial.InitialPortal;
                                    break;
                                case ApplicationMode.Upgrade:
                                case ApplicationMode.Verification:
                                    Application.InitialSoftware = SmartPortal.App_Code.Defaults.Verification.InitialVerification.InitialPortal;
                                    break;
                            }
                            // Each mode's steps come from ApplicationInitial.GetSteps, paired with
                            // its drawing delegate: Install, Upgrade and Verification get their
                            // own page, and every other mode gets DefaultPage.Draw.
                            switch (Application.ApplicationMode)
                            {
                                case ApplicationMode.Install:
                                    Application.Initial(User, RunOption, ApplicationInitial.GetSteps(Application.ApplicationMode), new BaseOnPage(DefaultInstall.Draw));
                                    break;
                                case ApplicationMode.Upgrade:
                                    Application.Initial(User, RunOption, ApplicationInitial.GetSteps(Application.ApplicationMode), new BaseOnPage(DefaultUpgrade.Draw));
                                    break;
                                case ApplicationMode.Verification:
                                    Application.Initial(User, RunOption, ApplicationInitial.GetSteps(Application.ApplicationMode), new BaseOnPage(DefaultVerification.Draw));
                                    break;
                                default:
                                    Application.Initial(User, RunOption, ApplicationInitial.GetSteps(Application.ApplicationMode), new BaseOnPage(DefaultPage.Draw));
                                    break;
                            }
                        }
                        else
                        {
                            // A failed connection is logged with an empty detail, and the mode
                            // selection and Initial are skipped.
                            Application.Savelog(User, RunOption, LogType.Application, ResultType.None, Titles.System, Messages.StartApplicationFailed, "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Application.Savelog(User, RunOption, LogType.Application, ResultType.None, Titles.System, Messages.StartApplicationFailed, ex.Message);
                    throw;
                }
            }
        }
        // Registered first, so it catches exceptions from every later middleware and from the
        // terminal delegate. The middleware clears the response and sets status 500 before this
        // runs.
        app.UseExceptionHandler(cb =>
        {
            cb.Run(async context =>
            {
                // ExceptionHandler
                var feature = context.Features.Get<IExceptionHandlerPathFeature>();
                var exception = feature.Error;
                using (var User = new AdvUser())
                {
                    using (var Page = new AdvPage(context))
                    {
                        using (var RunOption = new RunOption(Page, "Error", ActType.Run))
                        {
                            Application.Savelog(User, RunOption, LogType.System, ResultType.System, Titles.System, Messages.SystemFailed, exception.Message);
                            // Content type is filled in only when nothing has set one, so a
                            // handler's own type is never overwritten.
                            if (context.Response.ContentType == null)
                            {
                                context.Response.ContentType = "text/html; charset=utf-8";
                            }
                            await ResponseWriteAsync(context, Application.Message(Messages.SystemFailed, null));
                        }
                    }
                }
            });
        });
        // Runs for responses with status 400 to 599 and no body yet. The status code is logged,
        // and the generic ResponseError message is written in place of an empty page.
        app.UseStatusCodePages(async context =>
        {
            using (var User = new AdvUser())
            {
                using (var Page = new AdvPage(context.HttpContext))
                {
                    using (var RunOption = new RunOption(Page, "Startup", ActType.Run))
                    {
                        Application.Savelog(User, RunOption, LogType.System, ResultType.System, Titles.System, Messages.ResponseError, context.HttpContext.Response.StatusCode.ToString());
                        if (context.HttpContext.Response.ContentType == null)
                        {
                            context.HttpContext.Response.ContentType = "text/html; charset=utf-8";
                        }
                        await ResponseWriteAsync(context.HttpContext, Application.Message(Messages.ResponseError, null));
                    }
                }
            }

        });

        if (Application.SecurityProtocol == SecurityProtocol.Ssl)
        {
            // HTTPS redirection and HSTS are added only when the application's protocol is Ssl;
            // otherwise plain HTTP is served as is.
            app.UseHttpsRedirection();
            app.UseHsts();
        }
        if (Application.ResponseCaching)
        {
            app.UseResponseCaching();
        }
        // Output caching, and compression when it is enabled, come before the static file
        // handlers, so files they serve are cached and compressed as well.
        app.UseOutputCache();
        if (Application.ResponseCompress)
        {
            app.UseResponseCompression();
        }
        var provider = new FileExtensionContentTypeProvider();
        // Each extension is added only when the default table lacks it, since adding a key that
        // already exists to the mapping dictionary throws.
        if (!provider.Mappings.ContainsKey(".woff"))
        {
            provider.Mappings.Add(".woff", "application/font-Woff");
        }

        if (!provider.Mappings.ContainsKey(".woff2"))
        {
            provider.Mappings.Add(".woff2", "application/font-Woff");
        }
        if (!provider.Mappings.ContainsKey(".ttf"))
        {
            provider.Mappings.Add(".ttf", "application/font-ttf");
        }
        if (!provider.Mappings.ContainsKey(".apk"))
        {
            provider.Mappings.Add(".apk", "application/vnd.android.package-archive");
        }
        // The pages name the browser's files in any letter case (object/Delete.png, Object/delete.png),
        // as a file system that ignores it served them: a path that is not found as written is served
        // under the case that its folders and file have.
        app.Use(async (context, next) =>
        {
            string Request = context.Request.Path.Value;
            // Lookup is skipped for "/", for a missing web root, and for a path that already names
            // a file. A folder is not a file, so a folder path still triggers the search, which
            // then finds nothing.
            if (!string.IsNullOrEmpty(env.WebRootPath) && !string.IsNullOrEmpty(Request) && Request.Length > 1 && !System.IO.File.Exists(System.IO.Path.Combine(env.WebRootPath, Request.TrimStart('/'))))
            {
                // Example: /object/Delete.png with wwwroot/Object/delete.png on disk rewrites the
                // path to /Object/delete.png; when nothing matches, the path is left as requested.
                string Found = FindIgnoringCase(env.WebRootPath, Request.Trim('/').Split('/'), 0);
                if (Found != null)
                    context.Request.Path = "/" + System.IO.Path.GetRelativePath(env.WebRootPath, Found).Replace('\\', '/');
            }
            await next();
        });
        // Files with extensions not in the provider are refused. Every served file gets
        // Cache-Control public with a 30-day max-age, and compression is allowed over HTTPS.
        app.UseStaticFiles(new StaticFileOptions
        {
            ServeUnknownFileTypes = false,
            DefaultContentType = "image/png",
            HttpsCompression = HttpsCompressionMode.Compress,
            OnPrepareResponse = context =>
            {
                var reqHeaders = context.Context.Response.GetTypedHeaders();
                reqHeaders.CacheControl = new CacheControlHeaderValue
                {
                    Public = true,
                    MaxAge = TimeSpan.FromDays(30),
                };
            },
            ContentTypeProvider = provider
        });
        // Uploads are written under the content root's files/ (the program's file root is the
        // content root), and the pages name them at /files/...: they are served from there.
        app.UseStaticFiles(new StaticFileOptions
        {
            FileProvider = new PhysicalFileProvider(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(env.ContentRootPath, "files")).FullName),
            RequestPath = "/files",
            ContentTypeProvider = provider
        });
        app.UseAntiforgery();
        app.UseRequestTimeouts();
        // Session is available to the endpoints and to everything after it. A request matching a
        // controller route ends at UseEndpoints, and all others fall through to the middlewares
        // below.
        app.UseRouting();
        app.UseSession();
        app.UseCookiePolicy();
        app.UseAuthentication();
        app.UseAuthorization();
        app.UseEndpoints(endpoints =>
        {
            endpoints.MapControllers();
        });
        // These three middlewares and the terminal delegate see only requests that no controller
        // or static file answered.
        app.UseCustomHeaders();
        app.UseMiddleware<SmartPortal.App_Code.Controller.NetworkOriginMiddleware>();
        app.UseMiddleware<ImagesMiddleware>();
        app.Run(async context =>
        {
            // Declared outside the try and passed by reference to Request_Initial, so the catch
            // can report the last stage the request reached.
            Status Status = Status.Begin;
            try
            {
                using (var User = new AdvUser())
                {
                    using (var Page = new AdvPage(context))
                    {
                        using (var RunOption = new RunOption(Page, "StartUp", ActType.Run))
                        {
                            using (var Parameters = Application.Request_Initial(User, RunOption, ref Status))
                            {
                                using (var Report = Middleware.Compile(User, RunOption, context, Parameters, Status))
                                {
                                    if (context.Response.ContentType == null)
                                    {
                                        context.Response.ContentType = "text/html; charset=utf-8";
                                    }
                                    if (Report is not null)
                                    {
                                        // The status comes from the report's result when that is
                                        // not Ready, then from the page status when that is not
                                        // None, and otherwise stays at the default 200.
                                        if (Report.ResultType != ResultType.Ready) { context.Response.StatusCode = Code.GetStatusCode(RunOption, Report.ResultType); }
                                        else if (RunOption.Page.PageStatus != ResultType.None) { context.Response.StatusCode = Code.GetStatusCode(RunOption, RunOption.Page.PageStatus); }
                                        // Binary output is written raw. Text is written only when
                                        // non-empty. An empty Ready report gives an empty 200
                                        // body, and an empty report with any other result gives
                                        // the error page.
                                        if (Report.Bytes != null)
                                        {
                                            await context.Response.Body.WriteAsync(Report.Bytes, 0, Convert.ToInt32(Report.Bytes.Length));
                                        }
                                        else
                                        {
                                            if (Report.Length > 0)
                                            {
                                                await ResponseWriteAsync(context, Report.ToString());
                                            }
                                            else if (Report.ResultType is ResultType.Ready)
                                            {
                                                await ResponseWriteAsync(context, string.Empty);
                                            }
                                            else
                                            {
                                                await ResponseWriteAsync(context, UltraPage.ShowError(User, RunOption, Messages.ApplicationError, Status.ToString(), Suggestions.OccurUnKnowned).ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no report at all, the run options are saved as JSON
                                        // in the log, and the client gets the FailedError status
                                        // and the error page.
                                        Application.Savelog(User, RunOption, LogType.System, ResultType.SystemFailed, Titles.System, Messages.StartApplicationFailed, RunOption.SaveToJson(User));
                                        context.Response.StatusCode = (int)ResultType.FailedError;
                                        await ResponseWriteAsync(context, UltraPage.ShowError(User, RunOption, Messages.ApplicationError, Status.ToString(), Suggestions.OccurUnKnowned).ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                if (context.Response.ContentType == null)
                {
                    context.Response.ContentType = "text/html; charset=utf-8";
                }
                // The log entry is the status name followed by the message and, when present, the
                // stack trace, with no separators between them.
                var Buffer = new StringBuilder(Status.ToString());
                Buffer.Append(ex.Message);
                if (ex.StackTrace != null)
                {
                    Buffer.Append(ex.StackTrace);
                }
                Application.ApplicationLog.Append(LogType.System, Application.Title(Titles.System), Buffer.ToString());
                await ResponseWriteAsync(context, Application.Message(Messages.SystemFailed, null));
            }
        });
    }

    #endregion
}
