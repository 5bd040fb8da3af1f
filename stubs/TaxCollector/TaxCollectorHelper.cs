// Stand-in for the tax authority's client library (namespace TaxCollector), which no package serves:
// own code written from the IranTax plugin's calls, only the members it uses. It sends real signed
// HTTP requests to the address the IranTaxServer setting names; it is not checked against the real server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TaxCollector
{
    /// <summary>
    /// Client of the tax authority's taxpayer system (سامانه مودیان) for one taxpayer. Each call
    /// builds a request packet, signs it with the taxpayer's private key (SHA256 with RSA over the
    /// packet's normalised text and the request headers), posts it to the server address it was
    /// given and reads the reply into a response model. Invoices are signed, then encrypted for the
    /// server's public key. No address is built in: without a server address every call fails
    /// before any request. Failures come back as an unsuccessful model, never as an exception.
    /// </summary>
    public class TaxCollectorHelper
    {
        private static readonly HttpClient Client = new HttpClient();

        public string ClientId { get; private set; }
        public string PrivateKey { get; private set; }
        public bool IsSelf { get; private set; }
        public bool IsSandBox { get; private set; }
        public string Server { get; private set; }

        /// <param name="ClientId">The taxpayer's memory id (شناسه یکتای حافظه).</param>
        /// <param name="Server">Base address of the tax server, e.g. "https://tp.tax.gov.ir/req/".</param>
        public TaxCollectorHelper(string ClientId, string PrivateKey, bool IsSelf, bool IsSandBox, string Server)
        {
            this.ClientId = ClientId;
            this.PrivateKey = PrivateKey;
            this.IsSelf = IsSelf;
            this.IsSandBox = IsSandBox;
            this.Server = Server;
        }

        /// <summary>
        /// Address of the API: the server address, then "api/self-tsp/" for a taxpayer sending its
        /// own invoices or "api/tsp/" for a service provider. Empty without a server address.
        /// </summary>
        public string ApiUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Server))
                    return string.Empty;
                return Server.Trim().TrimEnd('/') + "/api/" + (IsSelf ? "self-tsp/" : "tsp/");
            }
        }

        #region Calls

        public Task<TaxCollectorGetServerInformationResponseModel> GET_SERVER_INFORMATION(AdvUser User, RunOption RunOption)
        {
            return Call(Text => new TaxCollectorGetServerInformationResponseModel(Text), "GET_SERVER_INFORMATION", null, null, (Model, Data) =>
            {
                Model.serverTime = Str(Data?["serverTime"]);
                JToken Key = (Data?["publicKeys"] as JArray)?.FirstOrDefault();
                Model.publicKeys_key = Str(Key?["key"]);
                Model.publicKeys_id = Str(Key?["id"]);
                return !string.IsNullOrEmpty(Model.publicKeys_key);
            });
        }

        public Task<TaxCollectorGetTokenResponseModel> GET_TOKEN(AdvUser User, RunOption RunOption)
        {
            return Call(Text => new TaxCollectorGetTokenResponseModel(Text), "GET_TOKEN", new JObject { ["username"] = ClientId }, null, (Model, Data) =>
            {
                Model.token = Str(Data?["token"]);
                // The server gives the expiry as epoch milliseconds (or, in short form, as seconds
                // from now); the model holds it as a file time.
                long Expires = Long(Data?["expiresIn"]) ?? 0;
                if (Expires > 100000000000L)
                    Model.expiresIn = DateTimeOffset.FromUnixTimeMilliseconds(Expires).UtcDateTime.ToFileTimeUtc();
                else
                    Model.expiresIn = DateTime.UtcNow.AddSeconds(Expires).ToFileTimeUtc();
                return !string.IsNullOrEmpty(Model.token);
            });
        }

        public Task<TaxCollectorGetFisicalResponseModel> GET_FISCAL_INFORMATION(AdvUser User, RunOption RunOption, string Token)
        {
            return Call(Text => new TaxCollectorGetFisicalResponseModel(Text), "GET_FISCAL_INFORMATION", new JValue(ClientId), Token, (Model, Data) =>
            {
                Model.fiscalStatus = Str(Data?["fiscalStatus"]);
                Model.economicCode = Str(Data?["economicCode"]);
                return Data != null;
            });
        }

        public Task<TaxCollectorGetEconomicCodeInformationResponseModel> GET_ECONOMIC_CODE_INFORMATION(AdvUser User, RunOption RunOption, string EconomicCode)
        {
            return Call(Text => new TaxCollectorGetEconomicCodeInformationResponseModel(Text), "GET_ECONOMIC_CODE_INFORMATION", new JObject { ["economicCode"] = EconomicCode }, null, (Model, Data) =>
            {
                Model.nameTrade = Str(Data?["nameTrade"]);
                Model.taxpayerStatus = Str(Data?["taxpayerStatus"]);
                Model.taxpayerType = Str(Data?["taxpayerType"]);
                Model.postalcodeTaxpayer = Str(Data?["postalcodeTaxpayer"]);
                Model.addressTaxpayer = Str(Data?["addressTaxpayer"] ?? Data?["address"]);
                return Data != null;
            });
        }

        public Task<TaxCollectorGetServiceStuffListResponseModel> GET_SERVICE_STUFF_LIST(AdvUser User, RunOption RunOption, int Page, int Size)
        {
            return Call(Text => new TaxCollectorGetServiceStuffListResponseModel(Text), "GET_SERVICE_STUFF_LIST", new JObject { ["page"] = Page, ["size"] = Size }, null, (Model, Data) =>
            {
                foreach (JToken Item in Items(Data))
                    Model.result.Add(new ServiceStuffModel { itemId = Str(Item["itemId"] ?? Item["id"]), tax = Double(Item["tax"] ?? Item["vat"]) });
                return Data != null;
            });
        }

        public Task<TaxCollectorINQUIRYResponseModel> INQUIRY_BY_UID(AdvUser User, RunOption RunOption, string Token, List<TaxCollectorUIDModel> UIds)
        {
            JArray Data = new JArray();
            foreach (TaxCollectorUIDModel UId in UIds)
                Data.Add(new JObject { ["uid"] = UId.uid, ["fiscalId"] = UId.fiscalId });
            return Call(Text => new TaxCollectorINQUIRYResponseModel(Text), "INQUIRY_BY_UID", Data, Token, FillInquiry);
        }

        public Task<TaxCollectorINQUIRYResponseModel> INQUIRY_BY_REFERENCE_NUMBER(AdvUser User, RunOption RunOption, string Token, string[] ReferenceNumbers)
        {
            return Call(Text => new TaxCollectorINQUIRYResponseModel(Text), "INQUIRY_BY_REFERENCE_NUMBER", new JObject { ["referenceNumber"] = new JArray(ReferenceNumbers) }, Token, FillInquiry);
        }

        public Task<TaxCollectorINQUIRYResponseModel> INQUIRY_BY_TIME_RANGE(AdvUser User, RunOption RunOption, string Token, string StartDate, string EndDate)
        {
            return Call(Text => new TaxCollectorINQUIRYResponseModel(Text), "INQUIRY_BY_TIME_RANGE", new JObject { ["startDate"] = StartDate, ["endDate"] = EndDate }, Token, FillInquiry);
        }

        /// <summary>
        /// Sends one invoice to the queue. The reply carries the reference number under which its
        /// result is asked for later; a reply without one is a failure with the service's error code.
        /// </summary>
        public async Task<TaxCollectorENQUEUEResponseModel> ENQUEUE(AdvUser User, RunOption RunOption, string Token, string ServerPublicKey, string EncryptionKeyId,
            string PacketType, string Uid, TaxCollectorInvoiceModel Invoice)
        {
            try
            {
                JArray Packets = new JArray(InvoicePacket(PacketType, Uid, ServerPublicKey, EncryptionKeyId, Invoice));
                Reply Reply = await Post("async/normal-enqueue", new JObject { ["packets"] = Packets }, Packets, Token);
                TaxCollectorENQUEUEResponseModel Model = new TaxCollectorENQUEUEResponseModel(Reply.Text);
                if (Reply.Error != null)
                {
                    Model.erorr = Reply.Error;
                    return Model;
                }
                JToken Item = Items(Reply.Json["result"]).FirstOrDefault();
                Model.referenceNumber = Str(Item?["referenceNumber"]);
                Model.success = !string.IsNullOrEmpty(Model.referenceNumber);
                if (!Model.success)
                    Model.erorr = Str(Item?["errorCode"]) ?? Str(Item?["errorDetail"]) ?? "Empty reply";
                return Model;
            }
            catch (Exception ex)
            {
                return new TaxCollectorENQUEUEResponseModel(string.Empty) { erorr = ex.Message, success = false };
            }
        }

        #endregion

        #region Tax id

        /// <summary>
        /// The invoice's tax id (شماره منحصر به فرد مالیاتی): memory id, the issue day as days since
        /// 1970-01-01 in 5 hex digits, the serial in 10 hex digits, and a Verhoeff check digit over
        /// the same three in decimal (letters of the memory id as their character codes, days in 6
        /// digits, serial in 12), all upper case.
        /// </summary>
        public static string GenerateTaxId(string ClientId, long Serial, DateTime Date)
        {
            int Days = (int)(Date.Date - new DateTime(1970, 1, 1)).TotalDays;
            string TaxId = ClientId + Days.ToString("x").PadLeft(5, '0') + Serial.ToString("x").PadLeft(10, '0');

            StringBuilder Decimal = new StringBuilder();
            foreach (char C in ClientId)
                Decimal.Append(C >= '0' && C <= '9' ? C.ToString() : ((int)C).ToString(CultureInfo.InvariantCulture));
            Decimal.Append(Days.ToString(CultureInfo.InvariantCulture).PadLeft(6, '0'));
            Decimal.Append(Serial.ToString(CultureInfo.InvariantCulture).PadLeft(12, '0'));

            return (TaxId + Verhoeff(Decimal.ToString())).ToUpperInvariant();
        }

        private static readonly int[,] VerhoeffD = {
            {0,1,2,3,4,5,6,7,8,9}, {1,2,3,4,0,6,7,8,9,5}, {2,3,4,0,1,7,8,9,5,6}, {3,4,0,1,2,8,9,5,6,7},
            {4,0,1,2,3,9,5,6,7,8}, {5,9,8,7,6,0,4,3,2,1}, {6,5,9,8,7,1,0,4,3,2}, {7,6,5,9,8,2,1,0,4,3},
            {8,7,6,5,9,3,2,1,0,4}, {9,8,7,6,5,4,3,2,1,0} };
        private static readonly int[,] VerhoeffP = {
            {0,1,2,3,4,5,6,7,8,9}, {1,5,7,6,2,8,3,0,9,4}, {5,8,0,3,7,9,6,1,4,2}, {8,9,1,6,0,4,3,5,2,7},
            {9,4,5,3,1,2,6,8,7,0}, {4,2,8,6,5,7,3,9,0,1}, {2,7,9,3,8,0,6,4,1,5}, {7,0,4,6,9,1,3,2,5,8} };
        private static readonly int[] VerhoeffInv = { 0, 4, 3, 2, 1, 5, 6, 7, 8, 9 };

        /// <summary>
        /// Verhoeff check digit of a string of decimal digits.
        /// </summary>
        public static int Verhoeff(string Number)
        {
            int Check = 0;
            for (int i = 0; i < Number.Length; i++)
            {
                int Digit = Number[Number.Length - 1 - i] - '0';
                Check = VerhoeffD[Check, VerhoeffP[(i + 1) % 8, Digit]];
            }
            return VerhoeffInv[Check];
        }

        #endregion

        #region Packets, signature and encryption

        private class Reply
        {
            public string Text = string.Empty;
            public JObject Json;
            public string Error;
        }

        private async Task<T> Call<T>(Func<string, T> Create, string PacketType, JToken Data, string Token, Func<T, JToken, bool> Fill) where T : TaxCollectorResponseModel
        {
            try
            {
                JObject Packet = NewPacket(PacketType, Data);
                Reply Reply = await Post("sync/" + PacketType, new JObject { ["packet"] = Packet }, Packet, Token);
                T Model = Create(Reply.Text);
                if (Reply.Error != null)
                {
                    Model.erorr = Reply.Error;
                    return Model;
                }
                Model.success = Fill(Model, Reply.Json["result"]?["data"]);
                if (!Model.success)
                    Model.erorr = "Empty reply";
                return Model;
            }
            catch (Exception ex)
            {
                T Model = Create(string.Empty);
                Model.erorr = ex.Message;
                Model.success = false;
                return Model;
            }
        }

        private JObject NewPacket(string PacketType, JToken Data)
        {
            return new JObject
            {
                ["uid"] = Guid.NewGuid().ToString(),
                ["packetType"] = PacketType,
                ["retry"] = false,
                ["data"] = Data ?? JValue.CreateNull(),
                ["encryptionKeyId"] = JValue.CreateNull(),
                ["symmetricKey"] = JValue.CreateNull(),
                ["iv"] = JValue.CreateNull(),
                ["fiscalId"] = ClientId,
                ["dataSignature"] = JValue.CreateNull()
            };
        }

        /// <summary>
        /// Posts Body, with the signature of Signed and the headers added, to the API. An error
        /// reply gives the service's first error code (or its message); a failed HTTP status with
        /// no error in the body gives the status.
        /// </summary>
        private async Task<Reply> Post(string Path, JObject Body, JToken Signed, string Token)
        {
            if (string.IsNullOrEmpty(ApiUrl))
                return new Reply { Error = "The tax server address (setting IranTaxServer) is not set" };

            Dictionary<string, string> Headers = new Dictionary<string, string>
            {
                ["requestTraceId"] = Guid.NewGuid().ToString(),
                ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture)
            };
            if (!string.IsNullOrEmpty(Token))
                Headers["Authorization"] = "Bearer " + Token;
            Body["signature"] = Sign(Normalize(Signed, Headers));

            using (HttpRequestMessage Request = new HttpRequestMessage(HttpMethod.Post, ApiUrl + Path))
            {
                foreach (KeyValuePair<string, string> Header in Headers)
                    Request.Headers.TryAddWithoutValidation(Header.Key, Header.Value);
                Request.Content = new StringContent(Body.ToString(Formatting.None), Encoding.UTF8, "application/json");

                using (HttpResponseMessage Response = await Client.SendAsync(Request))
                {
                    Reply Reply = new Reply { Text = await Response.Content.ReadAsStringAsync() };
                    try
                    {
                        Reply.Json = JObject.Parse(Reply.Text);
                    }
                    catch (JsonException)
                    {
                        Reply.Json = null;
                    }
                    JToken Error = Items(Reply.Json?["errors"]).FirstOrDefault() ?? Reply.Json?["error"];
                    if (Error != null && Error.Type != JTokenType.Null)
                        Reply.Error = Error.Type == JTokenType.Object ? (Str(Error["code"]) ?? Str(Error["message"])) : Str(Error);
                    if (Reply.Error == null && !Response.IsSuccessStatusCode)
                        Reply.Error = (int)Response.StatusCode + " " + Response.ReasonPhrase;
                    if (Reply.Error == null && Reply.Json == null)
                        Reply.Error = "Invalid reply";
                    return Reply;
                }
            }
        }

        /// <summary>
        /// The text that is signed: every value of Data (nested names joined by ".", array items
        /// named E0, E1, ...) and of Headers, ordered by name and joined by "#". A null or empty
        /// value is written "#", and a "#" inside a value is doubled.
        /// </summary>
        public static string Normalize(JToken Data, IDictionary<string, string> Headers)
        {
            SortedDictionary<string, string> Values = new SortedDictionary<string, string>(StringComparer.Ordinal);
            Flatten(Data, string.Empty, Values);
            if (Headers != null)
                foreach (KeyValuePair<string, string> Header in Headers)
                    Values[Header.Key] = Header.Value;
            return string.Join("#", Values.Values.Select(Value => string.IsNullOrEmpty(Value) ? "#" : Value.Replace("#", "##")));
        }

        private static void Flatten(JToken Token, string Name, IDictionary<string, string> Values)
        {
            switch (Token == null ? JTokenType.Null : Token.Type)
            {
                case JTokenType.Object:
                    foreach (JProperty Property in ((JObject)Token).Properties())
                        Flatten(Property.Value, Name.Length == 0 ? Property.Name : Name + "." + Property.Name, Values);
                    break;
                case JTokenType.Array:
                    int Index = 0;
                    foreach (JToken Item in (JArray)Token)
                        Flatten(Item, (Name.Length == 0 ? "" : Name + ".") + "E" + Index++, Values);
                    break;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    if (Name.Length > 0)
                        Values[Name] = null;
                    break;
                case JTokenType.Boolean:
                    Values[Name] = (bool)Token ? "true" : "false";
                    break;
                default:
                    Values[Name] = Convert.ToString(((JValue)Token).Value, CultureInfo.InvariantCulture);
                    break;
            }
        }

        /// <summary>
        /// SHA256 with RSA (PKCS#1 v1.5) signature of Text by the private key, in Base64. The key
        /// may be PEM, or Base64 of PKCS#8 or PKCS#1.
        /// </summary>
        public string Sign(string Text)
        {
            if (string.IsNullOrWhiteSpace(PrivateKey))
                throw new CryptographicException("The taxpayer's private key is not set");
            using (RSA Rsa = RSA.Create())
            {
                if (PrivateKey.Contains("-----BEGIN"))
                    Rsa.ImportFromPem(PrivateKey);
                else
                {
                    byte[] Key = Convert.FromBase64String(PrivateKey.Trim());
                    try
                    {
                        Rsa.ImportPkcs8PrivateKey(Key, out _);
                    }
                    catch (CryptographicException)
                    {
                        Rsa.ImportRSAPrivateKey(Key, out _);
                    }
                }
                return Convert.ToBase64String(Rsa.SignData(Encoding.UTF8.GetBytes(Text), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
        }

        /// <summary>
        /// The packet of one invoice: the invoice is signed (dataSignature), XOR-ed with a fresh
        /// AES-256 key and encrypted with AES-GCM; the key (as hex text) goes encrypted for the
        /// server's public key with RSA-OAEP-SHA256, and the nonce as hex.
        /// </summary>
        private JObject InvoicePacket(string PacketType, string Uid, string ServerPublicKey, string EncryptionKeyId, TaxCollectorInvoiceModel Invoice)
        {
            if (string.IsNullOrWhiteSpace(ServerPublicKey))
                throw new CryptographicException("The server's public key is not known");

            JToken InvoiceJson = JToken.FromObject(Invoice);
            string DataSignature = Sign(Normalize(InvoiceJson, null));

            byte[] Key = RandomNumberGenerator.GetBytes(32);
            byte[] Iv = RandomNumberGenerator.GetBytes(AesGcm.NonceByteSizes.MaxSize);
            byte[] Plain = Encoding.UTF8.GetBytes(InvoiceJson.ToString(Formatting.None));
            for (int i = 0; i < Plain.Length; i++)
                Plain[i] ^= Key[i % Key.Length];
            byte[] Cipher = new byte[Plain.Length];
            byte[] Tag = new byte[16];
            using (AesGcm Aes = new AesGcm(Key, Tag.Length))
                Aes.Encrypt(Iv, Plain, Cipher, Tag);

            string SymmetricKey;
            using (RSA Rsa = RSA.Create())
            {
                if (ServerPublicKey.Contains("-----BEGIN"))
                    Rsa.ImportFromPem(ServerPublicKey);
                else
                    Rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(ServerPublicKey.Trim()), out _);
                SymmetricKey = Convert.ToBase64String(Rsa.Encrypt(Encoding.UTF8.GetBytes(Convert.ToHexString(Key).ToLowerInvariant()), RSAEncryptionPadding.OaepSHA256));
            }

            JObject Packet = NewPacket(PacketType, Convert.ToBase64String(Cipher.Concat(Tag).ToArray()));
            Packet["uid"] = Uid;
            Packet["encryptionKeyId"] = EncryptionKeyId;
            Packet["symmetricKey"] = SymmetricKey;
            Packet["iv"] = Convert.ToHexString(Iv).ToLowerInvariant();
            Packet["dataSignature"] = DataSignature;
            return Packet;
        }

        #endregion

        #region Reading replies

        private static bool FillInquiry(TaxCollectorINQUIRYResponseModel Model, JToken Data)
        {
            foreach (JToken Item in Items(Data))
            {
                TaxCollectorINQUIRYModel Inquiry = new TaxCollectorINQUIRYModel
                {
                    uid = Str(Item["uid"]),
                    referenceNumber = Str(Item["referenceNumber"]),
                    fiscalId = Str(Item["fiscalId"]),
                    status = Str(Item["status"])
                };
                JToken Result = Item["data"];
                if (Result is JObject ResultObject)
                {
                    foreach (JProperty Property in ResultObject.Properties())
                    {
                        if (Property.Name == "error")
                            Inquiry.error.AddRange(Items(Property.Value).Select(Message));
                        else if (Property.Name == "warning")
                            Inquiry.warning.AddRange(Items(Property.Value).Select(Message));
                        else if (Property.Value is JValue)
                            Inquiry.data.Add(new TaxCollectorINQUIRYDataModel { code = Property.Name, msg = Str(Property.Value), status = Inquiry.status });
                    }
                }
                else
                    Inquiry.data.AddRange(Items(Result).Select(Message));
                Model.result.Add(Inquiry);
            }
            return Data != null;
        }

        private static TaxCollectorINQUIRYDataModel Message(JToken Item)
        {
            if (Item is JObject)
                return new TaxCollectorINQUIRYDataModel { code = Str(Item["code"]), msg = Str(Item["message"] ?? Item["msg"]), status = Str(Item["errorType"] ?? Item["status"]) };
            return new TaxCollectorINQUIRYDataModel { code = string.Empty, msg = Str(Item), status = string.Empty };
        }

        /// <summary>
        /// The items of a list reply: the array itself, or the array under "result" of an object.
        /// </summary>
        private static IEnumerable<JToken> Items(JToken Data)
        {
            if (Data is JArray Array)
                return Array;
            if (Data is JObject Object && Object["result"] is JArray Result)
                return Result;
            return Enumerable.Empty<JToken>();
        }

        private static string Str(JToken Token)
        {
            if (Token == null || Token.Type == JTokenType.Null || Token.Type == JTokenType.Undefined)
                return null;
            if (Token is JValue Value)
                return Convert.ToString(Value.Value, CultureInfo.InvariantCulture);
            return Token.ToString(Formatting.None);
        }

        private static long? Long(JToken Token)
        {
            return long.TryParse(Str(Token), NumberStyles.Integer, CultureInfo.InvariantCulture, out long Value) ? Value : null;
        }

        private static double? Double(JToken Token)
        {
            return double.TryParse(Str(Token), NumberStyles.Float, CultureInfo.InvariantCulture, out double Value) ? Value : null;
        }

        #endregion
    }
}
