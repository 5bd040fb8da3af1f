// Stand-in for the tax authority's taxpayer server (the host that the IranTax plugin names in its
// IranTaxServer setting), written from the requests that stubs/TaxCollector sends: a small HTTP
// server on 127.0.0.1 that answers each call from what it is sent and from what it has kept. It is
// not checked against the real server.
//
// Its folder holds: server.pem (its own RSA key, made on the first start), clients/<memory id>.pem
// (the public key of each known taxpayer client; a request from any other client is refused) and
// invoices/<reference number>.json (each invoice it has taken, with its state).
//
// Start: dotnet run --project stubs/TaxServer -- --port 5121 --folder /tmp/taxserver
// and set IranTaxServer to http://127.0.0.1:5121/req/
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TaxServerStandIn
{
    public sealed class TaxServer : IDisposable
    {
        private readonly HttpListener Listener = new HttpListener();
        private readonly string Folder;
        private readonly RSA Key = RSA.Create(2048);
        private readonly byte[] TokenSecret;
        private readonly object Lock = new object();

        public string Address { get; private set; }

        public static void Main(string[] Args)
        {
            int Port = 5121;
            string Folder = Path.Combine(Path.GetTempPath(), "taxserver");
            for (int i = 0; i + 1 < Args.Length; i += 2)
            {
                if (Args[i] == "--port")
                    Port = int.Parse(Args[i + 1], CultureInfo.InvariantCulture);
                else if (Args[i] == "--folder")
                    Folder = Args[i + 1];
            }
            using (TaxServer Server = Start(Port, Folder))
            {
                Console.WriteLine("Tax server stand-in on " + Server.Address + "req/ (folder " + Path.GetFullPath(Folder) + ")");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Starts the server on 127.0.0.1:Port with its state in Folder; IranTaxServer is then
        /// Address + "req/" (any base path works: the calls are told apart by their last parts).
        /// </summary>
        public static TaxServer Start(int Port, string Folder)
        {
            return new TaxServer(Port, Folder);
        }

        private TaxServer(int Port, string Folder)
        {
            this.Folder = Folder;
            Directory.CreateDirectory(Path.Combine(Folder, "clients"));
            Directory.CreateDirectory(Path.Combine(Folder, "invoices"));
            string KeyFile = Path.Combine(Folder, "server.pem");
            if (File.Exists(KeyFile))
                Key.ImportFromPem(File.ReadAllText(KeyFile));
            else
                File.WriteAllText(KeyFile, Key.ExportPkcs8PrivateKeyPem());
            TokenSecret = SHA256.HashData(Key.ExportPkcs8PrivateKey());

            Address = "http://127.0.0.1:" + Port + "/";
            Listener.Prefixes.Add(Address);
            Listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            Listener.Close();
            Key.Dispose();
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

        private class Refusal : Exception
        {
            public readonly int Status;
            public Refusal(int Status, string Code) : base(Code) { this.Status = Status; }
        }

        private void Answer(HttpListenerContext Context)
        {
            int Status = 200;
            JObject Reply;
            try
            {
                string Text = new StreamReader(Context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JObject Body = Parse(Text) as JObject ?? throw new Refusal(400, "INVALID_JSON");
                string Path = Context.Request.Url.AbsolutePath.TrimEnd('/');
                if (Path.EndsWith("/async/normal-enqueue", StringComparison.OrdinalIgnoreCase))
                    Reply = new JObject { ["result"] = Enqueue(Context.Request, Body) };
                else if (Path.Contains("/sync/"))
                    Reply = new JObject { ["result"] = new JObject { ["data"] = Sync(Context.Request, Path.Substring(Path.LastIndexOf('/') + 1), Body) } };
                else
                    throw new Refusal(404, "UNKNOWN_CALL");
            }
            catch (Refusal Ex)
            {
                Status = Ex.Status;
                Reply = new JObject { ["errors"] = new JArray(new JObject { ["code"] = Ex.Message, ["message"] = Ex.Message }) };
            }
            catch (Exception Ex)
            {
                Status = 500;
                Reply = new JObject { ["errors"] = new JArray(new JObject { ["code"] = "SERVER_ERROR", ["message"] = Ex.Message }) };
            }
            byte[] Bytes = Encoding.UTF8.GetBytes(Reply.ToString(Formatting.None));
            Context.Response.StatusCode = Status;
            Context.Response.ContentType = "application/json";
            Context.Response.OutputStream.Write(Bytes, 0, Bytes.Length);
            Context.Response.Close();
        }

        #region Calls

        private JToken Sync(HttpListenerRequest Request, string PacketType, JObject Body)
        {
            JObject Packet = Body["packet"] as JObject ?? throw new Refusal(400, "NO_PACKET");
            JToken Data = Packet["data"];
            string FiscalId = Str(Packet["fiscalId"]);
            switch (PacketType.ToUpperInvariant())
            {
                case "GET_SERVER_INFORMATION":
                    return new JObject
                    {
                        ["serverTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                        ["publicKeys"] = new JArray(new JObject { ["key"] = Convert.ToBase64String(Key.ExportSubjectPublicKeyInfo()), ["id"] = KeyId(), ["algorithm"] = "RSA" })
                    };
                case "GET_TOKEN":
                    {
                        string ClientId = Str(Data?["username"]);
                        Verify(Request, ClientId, Packet, Body, false);
                        long Expires = DateTimeOffset.UtcNow.AddHours(6).ToUnixTimeMilliseconds();
                        return new JObject { ["token"] = ClientId + "." + Expires + "." + Mac(ClientId + "." + Expires), ["expiresIn"] = Expires };
                    }
                case "GET_FISCAL_INFORMATION":
                    {
                        string ClientId = Verify(Request, FiscalId, Packet, Body, true);
                        JObject Last = Invoices().Where(I => Str(I["fiscalId"]) == ClientId).OrderBy(I => (long)I["received"]).LastOrDefault();
                        return new JObject { ["fiscalStatus"] = "ACTIVE", ["economicCode"] = Str(Last?["invoice"]?["header"]?["tins"]) ?? "" };
                    }
                case "GET_ECONOMIC_CODE_INFORMATION":
                    {
                        Verify(Request, FiscalId, Packet, Body, false);
                        string Code = Str(Data?["economicCode"]);
                        // The taxpayers it knows are the sellers and buyers of the invoices it has kept.
                        foreach (JObject Kept in Invoices().OrderByDescending(I => (long)I["received"]))
                        {
                            JToken Header = Kept["invoice"]?["header"];
                            if (Str(Header?["tins"]) == Code)
                                return new JObject { ["nameTrade"] = Str(Kept["fiscalId"]), ["taxpayerStatus"] = "ACTIVE", ["taxpayerType"] = "SELLER", ["postalcodeTaxpayer"] = "", ["addressTaxpayer"] = "" };
                            if (Str(Header?["tinb"]) == Code || Str(Header?["bid"]) == Code)
                                return new JObject { ["nameTrade"] = Str(Header["bpn"]) ?? "", ["taxpayerStatus"] = "ACTIVE", ["taxpayerType"] = "BUYER", ["postalcodeTaxpayer"] = Str(Header["bpc"]) ?? "", ["addressTaxpayer"] = "" };
                        }
                        throw new Refusal(404, "ECONOMIC_CODE_NOT_FOUND");
                    }
                case "GET_SERVICE_STUFF_LIST":
                    {
                        Verify(Request, FiscalId, Packet, Body, false);
                        int Page = Math.Max(1, (int?)Data?["page"] ?? 1), Size = Math.Max(1, (int?)Data?["size"] ?? 10);
                        // The goods and services it knows are those of the invoices it has kept, with their VAT rate.
                        var Items = Invoices().SelectMany(I => (I["invoice"]?["body"] as JArray ?? new JArray()).Cast<JToken>())
                            .Where(B => Str(B["sstid"]) != null).GroupBy(B => Str(B["sstid"])).OrderBy(G => G.Key, StringComparer.Ordinal)
                            .Select(G => new JObject { ["itemId"] = G.Key, ["tax"] = G.Last()["vra"] });
                        return new JObject { ["result"] = new JArray(Items.Skip((Page - 1) * Size).Take(Size)) };
                    }
                case "INQUIRY_BY_UID":
                    {
                        string ClientId = Verify(Request, FiscalId, Packet, Body, true);
                        var Asked = (Data as JArray ?? new JArray()).Select(U => Str(U["uid"])).ToHashSet();
                        return Inquiry(Invoices().Where(I => Str(I["fiscalId"]) == ClientId && Asked.Contains(Str(I["uid"]))));
                    }
                case "INQUIRY_BY_REFERENCE_NUMBER":
                    {
                        string ClientId = Verify(Request, FiscalId, Packet, Body, true);
                        var Asked = (Data?["referenceNumber"] as JArray ?? new JArray()).Select(Str).ToHashSet();
                        return Inquiry(Invoices().Where(I => Str(I["fiscalId"]) == ClientId && Asked.Contains(Str(I["referenceNumber"]))));
                    }
                case "INQUIRY_BY_TIME_RANGE":
                    {
                        string ClientId = Verify(Request, FiscalId, Packet, Body, true);
                        long From = Day(Str(Data?["startDate"])), To = Day(Str(Data?["endDate"])) + 86400000L;
                        return Inquiry(Invoices().Where(I => Str(I["fiscalId"]) == ClientId && (long)I["received"] >= From && (long)I["received"] < To));
                    }
                default:
                    throw new Refusal(404, "UNKNOWN_PACKET_TYPE");
            }
        }

        /// <summary>
        /// Takes the invoice packets: each is decrypted with the server's key, its data signature is
        /// checked with the client's key, and it is kept under a new reference number with the state
        /// that its check gives.
        /// </summary>
        private JToken Enqueue(HttpListenerRequest Request, JObject Body)
        {
            JArray Packets = Body["packets"] as JArray ?? throw new Refusal(400, "NO_PACKETS");
            string ClientId = Verify(Request, null, Packets, Body, true);
            JArray Result = new JArray();
            foreach (JObject Packet in Packets.OfType<JObject>())
            {
                if (Str(Packet["fiscalId"]) != ClientId)
                    throw new Refusal(403, "FISCAL_ID_NOT_OF_TOKEN");
                if (Str(Packet["encryptionKeyId"]) != KeyId())
                    throw new Refusal(400, "UNKNOWN_ENCRYPTION_KEY");
                JToken Invoice = Decrypt(Packet);
                if (!VerifyText(ClientId, Normalize(Invoice, null), Str(Packet["dataSignature"])))
                    throw new Refusal(400, "INVALID_DATA_SIGNATURE");

                List<JObject> Errors = Check(ClientId, Invoice);
                string Reference = Guid.NewGuid().ToString();
                JObject Kept = new JObject
                {
                    ["referenceNumber"] = Reference,
                    ["uid"] = Str(Packet["uid"]),
                    ["fiscalId"] = ClientId,
                    ["received"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    ["status"] = Errors.Count == 0 ? "SUCCESS" : "FAILED",
                    ["errors"] = new JArray(Errors),
                    ["invoice"] = Invoice
                };
                lock (Lock)
                    File.WriteAllText(Path.Combine(Folder, "invoices", Reference + ".json"), Kept.ToString());
                Result.Add(new JObject { ["uid"] = Kept["uid"], ["referenceNumber"] = Reference, ["errorCode"] = null, ["errorDetail"] = null });
            }
            return new JObject { ["result"] = Result };
        }

        private static JToken Inquiry(IEnumerable<JObject> Kept)
        {
            return new JArray(Kept.OrderBy(I => (long)I["received"]).Select(I => new JObject
            {
                ["uid"] = I["uid"],
                ["referenceNumber"] = I["referenceNumber"],
                ["fiscalId"] = I["fiscalId"],
                ["status"] = I["status"],
                ["data"] = new JObject
                {
                    ["taxid"] = I["invoice"]?["header"]?["taxid"],
                    ["error"] = I["errors"],
                    ["warning"] = new JArray()
                }
            }));
        }

        /// <summary>
        /// The invoice's own rules: a tax id of this client with its check digit, the header's
        /// required fields, at least one item, and the header's totals equal to the sums of its items.
        /// </summary>
        private static List<JObject> Check(string ClientId, JToken Invoice)
        {
            List<JObject> Errors = new List<JObject>();
            void Error(string Code, string Message) => Errors.Add(new JObject { ["code"] = Code, ["message"] = Message, ["errorType"] = "ERROR" });

            JToken Header = Invoice["header"];
            JArray Body = Invoice["body"] as JArray;
            string TaxId = Str(Header?["taxid"]) ?? "";
            if (!TaxIdValid(ClientId, TaxId))
                Error("TAXID", "The tax id " + TaxId + " is not a valid tax id of " + ClientId);
            foreach (string Field in new[] { "indatim", "inty", "inno", "inp", "ins", "tins" })
                if (string.IsNullOrEmpty(Str(Header?[Field])))
                    Error(Field.ToUpperInvariant(), "The header field " + Field + " is empty");
            if (Body == null || Body.Count == 0)
                Error("BODY", "The invoice has no item");
            else
                foreach (var Sum in new[] { ("tprdis", "prdis"), ("tdis", "dis"), ("tadis", "adis"), ("tvam", "vam"), ("tbill", "tsstam") })
                {
                    double Items = Body.Sum(B => (double?)B[Sum.Item2] ?? 0), Total = (double?)Header?[Sum.Item1] ?? 0;
                    if (Math.Abs(Items - Total) > 0.5)
                        Error(Sum.Item1.ToUpperInvariant(), "The header field " + Sum.Item1 + " (" + Total.ToString(CultureInfo.InvariantCulture)
                            + ") is not the sum of the items' " + Sum.Item2 + " (" + Items.ToString(CultureInfo.InvariantCulture) + ")");
                }
            return Errors;
        }

        /// <summary>
        /// A tax id is the memory id, the day in 5 hex digits, the serial in 10 hex digits and a
        /// Verhoeff check digit over the same three in decimal (letters as their character codes,
        /// the day in 6 digits, the serial in 12).
        /// </summary>
        public static bool TaxIdValid(string ClientId, string TaxId)
        {
            if (string.IsNullOrEmpty(ClientId) || TaxId.Length != ClientId.Length + 16 || !TaxId.StartsWith(ClientId.ToUpperInvariant(), StringComparison.Ordinal))
                return false;
            if (!long.TryParse(TaxId.Substring(ClientId.Length, 5), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long Days)
                || !long.TryParse(TaxId.Substring(ClientId.Length + 5, 10), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long Serial))
                return false;
            StringBuilder Decimal = new StringBuilder();
            foreach (char C in ClientId)
                Decimal.Append(C >= '0' && C <= '9' ? C.ToString() : ((int)C).ToString(CultureInfo.InvariantCulture));
            Decimal.Append(Days.ToString(CultureInfo.InvariantCulture).PadLeft(6, '0'));
            Decimal.Append(Serial.ToString(CultureInfo.InvariantCulture).PadLeft(12, '0'));
            string Number = Decimal.ToString();
            int Check = 0;
            for (int i = 0; i < Number.Length; i++)
                Check = VerhoeffD[Check, VerhoeffP[(i + 1) % 8, Number[Number.Length - 1 - i] - '0']];
            return TaxId[TaxId.Length - 1] - '0' == VerhoeffInv[Check];
        }

        private static readonly int[,] VerhoeffD = {
            {0,1,2,3,4,5,6,7,8,9}, {1,2,3,4,0,6,7,8,9,5}, {2,3,4,0,1,7,8,9,5,6}, {3,4,0,1,2,8,9,5,6,7},
            {4,0,1,2,3,9,5,6,7,8}, {5,9,8,7,6,0,4,3,2,1}, {6,5,9,8,7,1,0,4,3,2}, {7,6,5,9,8,2,1,0,4,3},
            {8,7,6,5,9,3,2,1,0,4}, {9,8,7,6,5,4,3,2,1,0} };
        private static readonly int[,] VerhoeffP = {
            {0,1,2,3,4,5,6,7,8,9}, {1,5,7,6,2,8,3,0,9,4}, {5,8,0,3,7,9,6,1,4,2}, {8,9,1,6,0,4,3,5,2,7},
            {9,4,5,3,1,2,6,8,7,0}, {4,2,8,6,5,7,3,9,0,1}, {2,7,9,3,8,0,6,4,1,5}, {7,0,4,6,9,1,3,2,5,8} };
        private static readonly int[] VerhoeffInv = { 0, 4, 3, 2, 1, 5, 6, 7, 8, 9 };

        #endregion

        #region Clients, tokens and signatures

        /// <summary>
        /// Checks the request's signature with the key of its client, and gives that client. With
        /// NeedToken the client is the one its bearer token was given to; else it is ClientId, which
        /// must be a known client.
        /// </summary>
        private string Verify(HttpListenerRequest Request, string ClientId, JToken Signed, JObject Body, bool NeedToken)
        {
            Dictionary<string, string> Headers = new Dictionary<string, string>
            {
                ["requestTraceId"] = Request.Headers["requestTraceId"],
                ["timestamp"] = Request.Headers["timestamp"]
            };
            string Authorization = Request.Headers["Authorization"];
            if (!string.IsNullOrEmpty(Authorization))
                Headers["Authorization"] = Authorization;
            if (NeedToken)
            {
                string[] Token = (Authorization ?? "").Replace("Bearer ", "").Split('.');
                if (Token.Length != 3 || Mac(Token[0] + "." + Token[1]) != Token[2])
                    throw new Refusal(401, "INVALID_TOKEN");
                if (long.Parse(Token[1], CultureInfo.InvariantCulture) < DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
                    throw new Refusal(401, "TOKEN_EXPIRED");
                ClientId = Token[0];
            }
            if (!VerifyText(ClientId, Normalize(Signed, Headers), Str(Body["signature"])))
                throw new Refusal(401, "INVALID_SIGNATURE");
            return ClientId;
        }

        private bool VerifyText(string ClientId, string Text, string Signature)
        {
            string KeyFile = Path.Combine(Folder, "clients", (ClientId ?? "") + ".pem");
            if (string.IsNullOrEmpty(ClientId) || ClientId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(KeyFile))
                throw new Refusal(403, "UNKNOWN_CLIENT");
            using (RSA Client = RSA.Create())
            {
                Client.ImportFromPem(File.ReadAllText(KeyFile));
                try
                {
                    return Client.VerifyData(Encoding.UTF8.GetBytes(Text), Convert.FromBase64String(Signature ?? ""), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                }
                catch (FormatException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The signed text, as the client makes it: every value (nested names joined by ".", array
        /// items named E0, E1, ...) and the headers, ordered by name and joined by "#"; an empty
        /// value is "#" and a "#" in a value is doubled.
        /// </summary>
        private static string Normalize(JToken Data, IDictionary<string, string> Headers)
        {
            SortedDictionary<string, string> Values = new SortedDictionary<string, string>(StringComparer.Ordinal);
            Flatten(Data, "", Values);
            if (Headers != null)
                foreach (KeyValuePair<string, string> Header in Headers)
                    Values[Header.Key] = Header.Value;
            return string.Join("#", Values.Values.Select(Value => string.IsNullOrEmpty(Value) ? "#" : Value.Replace("#", "##")));
        }

        private static void Flatten(JToken Token, string Name, IDictionary<string, string> Values)
        {
            if (Token is JObject Object)
                foreach (JProperty Property in Object.Properties())
                    Flatten(Property.Value, Name.Length == 0 ? Property.Name : Name + "." + Property.Name, Values);
            else if (Token is JArray Array)
                for (int i = 0; i < Array.Count; i++)
                    Flatten(Array[i], (Name.Length == 0 ? "" : Name + ".") + "E" + i, Values);
            else if (Token == null || Token.Type == JTokenType.Null || Token.Type == JTokenType.Undefined)
            {
                if (Name.Length > 0)
                    Values[Name] = null;
            }
            else if (Token.Type == JTokenType.Boolean)
                Values[Name] = (bool)Token ? "true" : "false";
            else
                Values[Name] = Convert.ToString(((JValue)Token).Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The packet's invoice: the AES key (its hex text under RSA-OAEP-SHA256 for the server's
        /// key), then AES-GCM over the data (cipher then 16-byte tag), then XOR with the key.
        /// </summary>
        private JToken Decrypt(JObject Packet)
        {
            try
            {
                byte[] Aes = Convert.FromHexString(Encoding.UTF8.GetString(Key.Decrypt(Convert.FromBase64String(Str(Packet["symmetricKey"])), RSAEncryptionPadding.OaepSHA256)));
                byte[] Data = Convert.FromBase64String(Str(Packet["data"]));
                byte[] Plain = new byte[Data.Length - 16];
                using (AesGcm Gcm = new AesGcm(Aes, 16))
                    Gcm.Decrypt(Convert.FromHexString(Str(Packet["iv"])), Data.AsSpan(0, Plain.Length), Data.AsSpan(Plain.Length), Plain);
                for (int i = 0; i < Plain.Length; i++)
                    Plain[i] ^= Aes[i % Aes.Length];
                return Parse(Encoding.UTF8.GetString(Plain));
            }
            catch (Exception Ex) when (Ex is CryptographicException || Ex is FormatException || Ex is ArgumentException || Ex is JsonException)
            {
                throw new Refusal(400, "DECRYPTION_FAILED");
            }
        }

        private string KeyId()
        {
            return Convert.ToHexString(SHA256.HashData(Key.ExportSubjectPublicKeyInfo()), 0, 8).ToLowerInvariant();
        }

        private string Mac(string Text)
        {
            return Convert.ToHexString(HMACSHA256.HashData(TokenSecret, Encoding.UTF8.GetBytes(Text))).ToLowerInvariant();
        }

        #endregion

        private IEnumerable<JObject> Invoices()
        {
            lock (Lock)
                return Directory.GetFiles(Path.Combine(Folder, "invoices"), "*.json").Select(F => (JObject)Parse(File.ReadAllText(F))).ToList();
        }

        /// <summary>
        /// A date of the inquiry as yyyymmdd, Gregorian or (a year before 1700) Persian, as the
        /// day's start in epoch milliseconds (UTC).
        /// </summary>
        private static long Day(string Text)
        {
            string Digits = new string((Text ?? "").Where(char.IsDigit).ToArray());
            if (Digits.Length != 8)
                throw new Refusal(400, "INVALID_DATE");
            int Year = int.Parse(Digits.Substring(0, 4)), Month = int.Parse(Digits.Substring(4, 2)), Date = int.Parse(Digits.Substring(6, 2));
            try
            {
                DateTime Value = Year < 1700 ? new PersianCalendar().ToDateTime(Year, Month, Date, 0, 0, 0, 0) : new DateTime(Year, Month, Date);
                return new DateTimeOffset(Value, TimeSpan.Zero).ToUnixTimeMilliseconds();
            }
            catch (ArgumentOutOfRangeException)
            {
                throw new Refusal(400, "INVALID_DATE");
            }
        }

        private static JToken Parse(string Text)
        {
            using (JsonTextReader Reader = new JsonTextReader(new StringReader(Text)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(Reader);
        }

        private static string Str(JToken Token)
        {
            if (Token == null || Token.Type == JTokenType.Null || Token.Type == JTokenType.Undefined)
                return null;
            return Token is JValue Value ? Convert.ToString(Value.Value, CultureInfo.InvariantCulture) : Token.ToString(Formatting.None);
        }
    }
}
