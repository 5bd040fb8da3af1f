/*
 * Tests the server's raw TCP side over loopback sockets. Send pairs a client with an accepted
 * server socket, lets AdvHttpBase.SendData write into the client end and returns everything the
 * server end receives. The expected text is therefore exactly the headers followed by the body.
 * Two tests feed hand-written GET requests to AdvHttp.HandleClient after switching
 * Application.ApplicationRoot to SmartClient and registering a page that always throws, and they
 * restore the root in finally. A held synchronization context lets one test pause the server's
 * continuations, to check that two interleaved clients each get their own answer.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// AdvHttpBase.SendData (ParameterList AdvHttpBase.cs, used by the TCP server AdvHttp): the header text goes
/// out first, then the page's stream when a content type is set, else the data text; AdvHttp's
/// answer to the act of a failing action.
/// </summary>
[Collection("Portal")]
public class AdvHttpSendDataTests
{
    /// <summary>
    /// Port 0 lets the system pick a free port, which is read back from the listener's endpoint.
    /// </summary>
    private static string Send(AdvPage Page, string Http, string Data)
    {
        var Listener = new TcpListener(IPAddress.Loopback, 0);
        Listener.Start();
        try
        {
            int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
            using var Client = new TcpClient();
            Client.Connect(IPAddress.Loopback, Port);
            using TcpClient Server = Listener.AcceptTcpClient();
            using (var Sender = new AdvHttpBase())
            {
                // ReadToEnd below returns only at end of stream, and Client is disposed only after
                // it, so the connection must already be closed by SendData or by this disposal, or
                // the read would block.
                Sender.SendData(Client, Page, Http, "", Data);
            }
            using var Reader = new StreamReader(Server.GetStream(), Encoding.UTF8);
            return Reader.ReadToEnd();
        }
        finally
        {
            // Stopping the listener does not close the accepted sockets; their using declarations
            // do that.
            Listener.Stop();
        }
    }

    [Fact]
    public void PageStreamIsSentAfterTheHeaders()
    {
        using var Page = new AdvPage(null);
        Page.ContentType = "image/png";
        Page.Stream = new MemoryStream(Encoding.UTF8.GetBytes("BODY-BYTES"));

        // The data text "ignored" must not appear in what is received: once a content type is set,
        // the page's stream is sent in its place.
        string Received = Send(Page, "HTTP/1.1 200 OK\r\n\r\n", "ignored");

        Assert.Equal("HTTP/1.1 200 OK\r\n\r\nBODY-BYTES", Received);
    }

    [Fact]
    public void DataTextIsSentWhenThePageHasNoContentType()
    {
        using var Page = new AdvPage(null);

        string Received = Send(Page, "HTTP/1.1 200 OK\r\n\r\n", "<html></html>");

        Assert.Equal("HTTP/1.1 200 OK\r\n\r\n<html></html>", Received);
    }

    /// <summary>
    /// Has the action signature that Application.Add takes and throws on every call, so the tests
    /// see only the server's error path.
    /// </summary>
    private static ActionResult FailingPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        throw new System.InvalidOperationException("Tom's page failed");
    }

    [Fact]
    public void TheActOfAFailingActionIsNamedAsTextInItsNote()
    {
        // AdvHttp serves the SmartClient root, whose session is the UserKey cookie it sets.
        Application.Add("Http.Failing.Page", "HttpFailingPage", FailingPage, new ActionType[] { ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/httpfailingpage/");
        // The global root is kept so the finally block can restore it for the other tests sharing
        // the collection.
        ApplicationRoot Root = Application.ApplicationRoot;
        Application.ApplicationRoot = ApplicationRoot.SmartClient;
        var Listener = new TcpListener(IPAddress.Loopback, 0);
        Listener.Start();
        try
        {
            using var Client = new TcpClient();
            Client.Connect(IPAddress.Loopback, ((IPEndPoint)Listener.LocalEndpoint).Port);
            using TcpClient Server = Listener.AcceptTcpClient();
            // The act value is the URL-encoded "<b>"; the answer's note must show it HTML-encoded
            // as &lt;b&gt;, and the exception's apostrophe as &#39;.
            Client.GetStream().Write(Encoding.UTF8.GetBytes("GET /?act=/httpfailingpage/%3Cb%3E HTTP/1.1\r\nHost: localhost\r\n\r\n"));
            // The request is written before HandleClient is called, so it is already waiting on
            // the server socket.
            new AdvHttp().HandleClient(Server);
            // With a receive timeout the blocking read fails after 30 s rather than hanging when
            // no answer comes.
            Client.ReceiveTimeout = 30000;
            using var Reader = new StreamReader(Client.GetStream(), Encoding.UTF8);
            Assert.Contains("<!-- Act =/httpfailingpage/&lt;b&gt; Error:Tom&#39;s page failed-->", Reader.ReadToEnd());
        }
        finally
        {
            Listener.Stop();
            Application.ApplicationRoot = Root;
        }
    }

    // Keeps each posted continuation until the test runs it.
    private sealed class HeldContext : System.Threading.SynchronizationContext
    {
        /// <summary>
        /// A BlockingCollection lets the test wait, via TryTake with a timeout, for each
        /// continuation as it is posted.
        /// </summary>
        public readonly System.Collections.Concurrent.BlockingCollection<(System.Threading.SendOrPostCallback Callback, object State)> Posted = new();
        /// <summary>
        /// Nothing runs here; each callback is queued until the test calls it.
        /// </summary>
        public override void Post(System.Threading.SendOrPostCallback Callback, object State) => Posted.Add((Callback, State));
    }

    [Fact]
    public void TwoClientsServedAtOnceEachGetTheAnswerToTheirOwnRequest()
    {
        Application.Add("Http.Buffer.Page", "HttpBufferPage", FailingPage, new ActionType[] { ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/httpbufferpage/");
        ApplicationRoot Root = Application.ApplicationRoot;
        Application.ApplicationRoot = ApplicationRoot.SmartClient;
        System.Threading.SynchronizationContext Previous = System.Threading.SynchronizationContext.Current;
        var Listener = new TcpListener(IPAddress.Loopback, 0);
        Listener.Start();
        try
        {
            int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
            using var ClientA = new TcpClient();
            ClientA.Connect(IPAddress.Loopback, Port);
            using TcpClient ServerA = Listener.AcceptTcpClient();
            using var ClientB = new TcpClient();
            ClientB.Connect(IPAddress.Loopback, Port);
            using TcpClient ServerB = Listener.AcceptTcpClient();
            // One server serves both; the first request is read before the second comes, and each
            // is handled after both have been read.
            var Http = new AdvHttp();
            var Held = new HeldContext();
            // HandleClient is started while Held is current, and the continuations the test waits
            // for below arrive through Held.Post; the previous context is put back right after and
            // again in finally.
            System.Threading.SynchronizationContext.SetSynchronizationContext(Held);
            Http.HandleClient(ServerA);
            Http.HandleClient(ServerB);
            System.Threading.SynchronizationContext.SetSynchronizationContext(Previous);
            ClientA.GetStream().Write(Encoding.UTF8.GetBytes("GET /?act=/httpbufferpage/first HTTP/1.1\r\nHost: localhost\r\n\r\n"));
            // ReadA is what was posted once A's request had been read; it is held, not run, until
            // B's request has also been read.
            Assert.True(Held.Posted.TryTake(out var ReadA, 30000));
            ClientB.GetStream().Write(Encoding.UTF8.GetBytes("GET /?act=/httpbufferpage/other HTTP/1.1\r\nHost: localhost\r\n\r\n"));
            Assert.True(Held.Posted.TryTake(out var ReadB, 30000));
            // Both handlings run only now, after both reads, so an answer carrying the other
            // client's act would show that state was mixed between them.
            ReadA.Callback(ReadA.State);
            ReadB.Callback(ReadB.State);
            ClientA.ReceiveTimeout = 30000;
            ClientB.ReceiveTimeout = 30000;
            using var ReaderA = new StreamReader(ClientA.GetStream(), Encoding.UTF8);
            // The trailing space keeps "first" from matching a longer act.
            Assert.Contains("Act =/httpbufferpage/first ", ReaderA.ReadToEnd());
            using var ReaderB = new StreamReader(ClientB.GetStream(), Encoding.UTF8);
            Assert.Contains("Act =/httpbufferpage/other ", ReaderB.ReadToEnd());
        }
        finally
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(Previous);
            Listener.Stop();
            Application.ApplicationRoot = Root;
        }
    }

    [Fact]
    public void ContentLengthCountsTheBytesOfTheText()
    {
        using (var Sender = new AdvHttpBase())
        {
            // Four Persian letters are eight bytes in UTF-8, the bytes SendData writes.
            Assert.Contains("Content-Length:8", Sender.CreateHttp(null, null, "", "سلام", null));
        }
    }
}
