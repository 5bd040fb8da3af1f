// Stand-in for the SMS gateway that the SmsZenmerio plugin sends to (its SmsZenmerioUrl setting),
// written from the plugin's send request: an HTTP server that takes the JSON POST
// {"BusinessGuid", "SmsPhone", "SmsText"}, writes each message (number, text) to a file in its
// folder and answers as the plugin reads it: {"Result": {"SmsResult": "Ok"}, "identifier": ...}, or
// SmsResult "Error" with a Message. It sends nothing to any phone.
//
// It listens on 127.0.0.2 (a loopback address too): the program's web service call refuses the
// names 127.0.0.1 and localhost, and other addresses of this machine unless a setting (here
// SmsZenmerioUrl) names them (AntiSsrf).
// Start: dotnet run --project stubs/SmsGateway -- --port 5122 --folder /tmp/sms
// and set SmsZenmerioUrl to http://127.0.0.2:5122/Services/sms/send/
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SmsGatewayStandIn
{
    public sealed class SmsGateway : IDisposable
    {
        private readonly HttpListener Listener = new HttpListener();
        private readonly string Folder;

        /// <summary>
        /// The address to put in SmsZenmerioUrl.
        /// </summary>
        public string Address { get; private set; }

        public static void Main(string[] Args)
        {
            int Port = 5122;
            string Host = "127.0.0.2", Folder = Path.Combine(Path.GetTempPath(), "sms");
            for (int i = 0; i + 1 < Args.Length; i += 2)
            {
                if (Args[i] == "--port")
                    Port = int.Parse(Args[i + 1], CultureInfo.InvariantCulture);
                else if (Args[i] == "--host")
                    Host = Args[i + 1];
                else if (Args[i] == "--folder")
                    Folder = Args[i + 1];
            }
            using (SmsGateway Gateway = Start(Host, Port, Folder))
            {
                Console.WriteLine("SMS gateway stand-in on " + Gateway.Address + " (messages to " + Path.GetFullPath(Folder) + ")");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public static SmsGateway Start(string Host, int Port, string Folder)
        {
            return new SmsGateway(Host, Port, Folder);
        }

        private SmsGateway(string Host, int Port, string Folder)
        {
            this.Folder = Folder;
            Directory.CreateDirectory(Folder);
            Address = "http://" + Host + ":" + Port + "/Services/sms/send/";
            Listener.Prefixes.Add("http://" + Host + ":" + Port + "/");
            Listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            Listener.Close();
        }

        private async Task Serve()
        {
            while (Listener.IsListening)
            {
                HttpListenerContext Context;
                try
                {
                    Context = await Listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(Context));
            }
        }

        private void Answer(HttpListenerContext Context)
        {
            JsonObject Result = new JsonObject();
            JsonObject Reply = new JsonObject { ["Result"] = Result };
            try
            {
                JsonNode Request = JsonNode.Parse(new StreamReader(Context.Request.InputStream, Encoding.UTF8).ReadToEnd());
                string Phone = Request?["SmsPhone"]?.ToString() ?? "", Text = Request?["SmsText"]?.ToString() ?? "";
                // An international number: 00, then the country code and the number, 9 to 15 digits.
                if (Context.Request.HttpMethod != "POST" || !Phone.StartsWith("00") || Phone.Length < 11 || Phone.Length > 17 || !Phone.All(char.IsDigit))
                    Refuse(Result, 3, "Invalid receiver number: " + Phone);
                else if (string.IsNullOrWhiteSpace(Text))
                    Refuse(Result, 6, "Empty message");
                else
                {
                    string Identifier = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture) + Random.Shared.Next(1000, 9999);
                    JsonObject Message = new JsonObject
                    {
                        ["identifier"] = Identifier,
                        ["received"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture),
                        ["business"] = Request["BusinessGuid"]?.ToString(),
                        ["phone"] = Phone,
                        ["text"] = Text
                    };
                    File.WriteAllText(Path.Combine(Folder, Identifier + ".json"), Message.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
                    Result["SmsResult"] = "Ok";
                    Reply["identifier"] = Identifier;
                }
            }
            catch (JsonException)
            {
                Refuse(Result, 9, "The request is not JSON");
            }
            byte[] Bytes = Encoding.UTF8.GetBytes(Reply.ToJsonString());
            Context.Response.ContentType = "application/json";
            Context.Response.OutputStream.Write(Bytes, 0, Bytes.Length);
            Context.Response.Close();
        }

        private static void Refuse(JsonObject Result, int Status, string Message)
        {
            Result["SmsResult"] = "Error";
            Result["Status"] = Status;
            Result["Message"] = Message;
        }
    }
}
