// Stand-in for the program's mail server: an SMTP server on 127.0.0.1 that hands the protocol on to
// the SmtpServer package and writes each message it receives, as it came (.eml), to a folder. It
// delivers nothing further. It offers AUTH PLAIN/LOGIN without TLS and takes any user name and
// password, as the program always sends its AppEmailUserName and AppEmailUserPass.
//
// Start: dotnet run --project stubs/MailServer -- --port 2525 --folder /tmp/mail
// and set the program's mail settings (AppEmailHost 127.0.0.1, AppEmailPort 2525).
using System.Buffers;
using System.Globalization;
using System.Net;
using SmtpServer;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace MailServerStandIn
{
    public sealed class MailServer : IDisposable
    {
        private readonly CancellationTokenSource Stop = new CancellationTokenSource();

        public Task Running { get; private set; }

        public static void Main(string[] Args)
        {
            int Port = 2525;
            string Folder = Path.Combine(Path.GetTempPath(), "mail");
            for (int i = 0; i + 1 < Args.Length; i += 2)
            {
                if (Args[i] == "--port")
                    Port = int.Parse(Args[i + 1], CultureInfo.InvariantCulture);
                else if (Args[i] == "--folder")
                    Folder = Args[i + 1];
            }
            using (MailServer Server = Start(Port, Folder))
            {
                Console.WriteLine("Mail server stand-in on 127.0.0.1:" + Port + " (messages to " + Path.GetFullPath(Folder) + ")");
                Server.Running.Wait();
            }
        }

        /// <summary>
        /// Starts the server on 127.0.0.1:Port; each message received becomes a file in Folder.
        /// </summary>
        public static MailServer Start(int Port, string Folder)
        {
            return new MailServer(Port, Folder);
        }

        private MailServer(int Port, string Folder)
        {
            Directory.CreateDirectory(Folder);
            ISmtpServerOptions Options = new SmtpServerOptionsBuilder()
                .ServerName("127.0.0.1")
                .Endpoint(Endpoint => Endpoint.Endpoint(new IPEndPoint(IPAddress.Loopback, Port)).AllowUnsecureAuthentication(true))
                .Build();
            SmtpServer.ComponentModel.ServiceProvider Services = new SmtpServer.ComponentModel.ServiceProvider();
            Services.Add(new FolderStore(Folder));
            Running = new SmtpServer.SmtpServer(Options, Services).StartAsync(Stop.Token);
        }

        public void Dispose()
        {
            Stop.Cancel();
        }

        private class FolderStore : MessageStore
        {
            private readonly string Folder;

            public FolderStore(string Folder)
            {
                this.Folder = Folder;
            }

            public override async Task<SmtpResponse> SaveAsync(ISessionContext Context, IMessageTransaction Transaction, ReadOnlySequence<byte> Buffer, CancellationToken Token)
            {
                string Name = DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".eml";
                await File.WriteAllBytesAsync(Path.Combine(Folder, Name), Buffer.ToArray(), Token);
                return SmtpResponse.Ok;
            }
        }
    }
}
