// Microsoft Library
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

// Smart Library
using SmartPlatform;
using System;

namespace SmartPortal
{
  /// <summary>
  /// A hosted service whose start and stop only write to the console. Its working part is the
  /// restart hook it installs.
  /// </summary>
  public class HostedService : IHostedService, IDisposable
  {
    private readonly ILogger<HostedService> _logger;
    private readonly IHostApplicationLifetime _hostApplicationLifetime;

    public HostedService(ILogger<HostedService> logger, IHostApplicationLifetime hostApplicationLifetime)
    {
      _logger = logger;
      _hostApplicationLifetime = hostApplicationLifetime;
      // Registering the hook in the constructor makes restart available once the host has built
      // this service. Before that, DefaultVerification.Restart reports NotDefined.
      Application.OnRestart = RestartApplication;
    }

    public ActionResult RestartApplication(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      // The redirect page to "/" is built before shutdown is requested, so the caller still gets a
      // response to return.
      ActionResult return_value = UltraPage.ShowRedirect(User, RunOption, Titles.LogOut, Messages.RedirectToAfter3Seconds, "/", BaseDetail);

      // StopApplication asks the host to shut down gracefully. Whether the process starts again
      // depends on whatever hosts it.
      if (_hostApplicationLifetime != null)
        _hostApplicationLifetime.StopApplication();

      return return_value;
    }

    /// <summary>
    /// Start and stop only log a line and finish at once, without using the cancellation token.
    /// </summary>
    public Task StartAsync(CancellationToken cancellationToken)
    {
      Console.WriteLine("Application OnStarted - worker");
      return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
      Console.WriteLine("Application OnStopped - worker");
      return Task.CompletedTask;
    }

    public void Dispose() { }
  }
}
