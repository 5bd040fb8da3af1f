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
                Sender.SendData(Client, Page, Http, "", Data);
            }
            using var Reader = new StreamReader(Server.GetStream(), Encoding.UTF8);
            return Reader.ReadToEnd();
        }
        finally
        {
            Listener.Stop();
        }
    }

    [Fact]
    public void PageStreamIsSentAfterTheHeaders()
    {
        using var Page = new AdvPage(null);
        Page.ContentType = "image/png";
        Page.Stream = new MemoryStream(Encoding.UTF8.GetBytes("BODY-BYTES"));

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

    private static ActionResult FailingPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        throw new System.InvalidOperationException("Tom's page failed");
    }

    [Fact]
    public void TheActOfAFailingActionIsNamedAsTextInItsNote()
    {
        // AdvHttp serves the SmartClient root, whose session is the UserKey cookie it sets.
        Application.Add("Http.Failing.Page", "HttpFailingPage", FailingPage, new ActionType[] { ActionType.Base }, SecurityType.High, ThemesType.NoneThemes, "/httpfailingpage/");
        ApplicationRoot Root = Application.ApplicationRoot;
        Application.ApplicationRoot = ApplicationRoot.SmartClient;
        var Listener = new TcpListener(IPAddress.Loopback, 0);
        Listener.Start();
        try
        {
            using var Client = new TcpClient();
            Client.Connect(IPAddress.Loopback, ((IPEndPoint)Listener.LocalEndpoint).Port);
            using TcpClient Server = Listener.AcceptTcpClient();
            Client.GetStream().Write(Encoding.UTF8.GetBytes("GET /?act=/httpfailingpage/%3Cb%3E HTTP/1.1\r\nHost: localhost\r\n\r\n"));
            new AdvHttp().HandleClient(Server);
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
