// Stand-in for Microsoft SQL Server (not the real server): the TDS listener on 127.0.0.1. Each
// connection runs in its own task (TdsConnection) against a session of the engine; the TLS
// certificate is a self-signed one made at start.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SqlServerStandIn.Engine;

namespace SqlServerStandIn.Tds;

public sealed class TdsServer : IDisposable
{
    /// <summary>Self-signed RSA certificate, exported and loaded again as PFX so SslStream on Linux has its key.</summary>
    internal static readonly Lazy<X509Certificate2> Certificate = new Lazy<X509Certificate2>(() =>
    {
        using RSA Key = RSA.Create(2048);
        var Request = new CertificateRequest("CN=localhost", Key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        Request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
        using X509Certificate2 Made = Request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
        return X509CertificateLoader.LoadPkcs12(Made.Export(X509ContentType.Pfx), null);
    });

    private readonly IEngine Engine;
    private readonly int RequestedPort;
    private readonly CancellationTokenSource Stopping = new CancellationTokenSource();
    private readonly ConcurrentDictionary<TdsConnection, byte> Connections = new ConcurrentDictionary<TdsConnection, byte>();
    private TcpListener Listener;
    private int LastSpid = 50;

    /// <summary>The port bound by Start (the one asked for, or a free one when 0 was asked).</summary>
    public int Port { get; private set; }

    public TdsServer(IEngine Engine, int Port)
    {
        this.Engine = Engine;
        RequestedPort = Port;
    }

    public void Start()
    {
        Listener = new TcpListener(IPAddress.Loopback, RequestedPort);
        Listener.Start();
        Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
        _ = Task.Run(AcceptAsync);
    }

    private async Task AcceptAsync()
    {
        while (!Stopping.IsCancellationRequested)
        {
            TcpClient Client;
            try
            {
                Client = await Listener.AcceptTcpClientAsync(Stopping.Token);
            }
            catch (Exception)
            {
                break;
            }
            ushort Spid = (ushort)(51 + (Interlocked.Increment(ref LastSpid) - 51) % 32000);
            var Connection = new TdsConnection(Client, Engine, Spid, Stopping.Token);
            Connections[Connection] = 0;
            _ = Task.Run(async () =>
            {
                try
                {
                    await Connection.RunAsync();
                }
                finally
                {
                    Connections.TryRemove(Connection, out _);
                }
            });
        }
    }

    public void Stop()
    {
        if (Stopping.IsCancellationRequested)
        {
            return;
        }
        Stopping.Cancel();
        Listener?.Stop();
        foreach (TdsConnection Connection in Connections.Keys)
        {
            Connection.Close();
        }
    }

    public void Dispose() => Stop();
}
