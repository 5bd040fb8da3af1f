/*
 * Registers a Zenmerio SMS sender with the application's message providers and carries it out.
 * Constructing the service adds SendSms under the key "Zenmerio". A send normalises the phone
 * number, posts the business code, number and text as JSON to the address from ServiceUrl, and
 * turns the gateway's reply into an ActionResult. getStatus maps numeric gateway status codes to
 * fixed message texts.
 */
using System;

internal class SmsZenmerioService
{
    /// <summary>
    /// Constructor method for SmsZenmerioService Class.
    /// </summary>
    public SmsZenmerioService()
    {
        // The provider list is created on first use, so that the Add below has a collection to add
        // to.
        if (Application.MessageProviders == null)
            Application.MessageProviders = new MessageProviders();

        // Callers select this provider by the key "Zenmerio".
        Application.MessageProviders.Add("Zenmerio", new BaseOnRun(SendSms));
    }

    /// <summary>
    /// Address of the gateway's send method (setting SmsZenmerioUrl), for example
    /// "https://services.izargar.com/Services/sms/send/", read from the database settings first,
    /// then from appSettings.json. When it is missing the web service refuses the empty address
    /// and no request is sent.
    /// </summary>
    public static string ServiceUrl
    {
        get
        {
            if (Application.Settings != null && !Application.Settings.IsNullOrEmpty("SmsZenmerioUrl"))
                return Application.Settings.GetString("SmsZenmerioUrl");
            if (Application.AppSettings != null && !Application.AppSettings.IsNullOrEmpty("SmsZenmerioUrl"))
                return Application.AppSettings.GetString("SmsZenmerioUrl");
            return "";
        }
    }

    /// <summary>
    /// The signature matches the BaseOnRun delegate registered in the constructor. BaseDetail must
    /// carry SmsPhone and SmsText.
    /// </summary>
    public ActionResult SendSms(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        // These reads come before the try, so a failure here reaches the caller rather than being
        // logged.
        string BusinessCode = User.Business(RunOption).BusinessCode;
        string smsPhone = BaseDetail["SmsPhone"].ToString();
        string smsText = BaseDetail["SmsText"].ToString();

        // Numbers shorter than nine characters are refused before any request is made.
        if (smsPhone == "" || smsPhone.Length < 9)
            return new ActionResult(ResultType.Error, "Error");

        // Worked example: "09121234567" loses its leading zero to become "9121234567", and the
        // next step makes it "00989121234567". A number already starting with "0098" is left as it
        // is.
        if (smsPhone.StartsWith("0") && smsPhone.StartsWith("0098") == false)
            smsPhone = smsPhone.Substring(1);

        if (smsPhone.StartsWith("0098") == false)
            smsPhone = ("0098" + smsPhone);

        using (JsonList MyResult = new JsonObject())
        {
            ResultType MyResulttype = new ResultType();

            try
            {
                using (JsonList MyDetail = new JsonObject())
                {
                    MyDetail.Add("BusinessGuid", BusinessCode);
                    MyDetail.Add("SmsPhone", smsPhone);
                    MyDetail.Add("SmsText", smsText);

                    // The gateway takes and answers JSON, so the request goes as a JSON POST to the address
                    // in the setting (see ServiceUrl).
                    WebService ws = new WebService(WebServiceType.JSON, ServiceUrl, "", DetailCompiler.SaveToJson(MyDetail, DataType.Detail, '"'));

                    using (WebServiceResult result = ws.Run(User, RunOption, BaseDetail))
                    {
                        // Success needs both an Ok web call and a parsed body. Anything else falls
                        // to the final branch.
                        if (result.ResultType == ResultType.Ok && result.Result != null)
                        {
                            // The reply is expected to hold a "Result" object whose fields include
                            // SmsResult and, on refusal, Message.
                            JsonItem item = result.Result["Result"];

                            if (item != null && item.Items != null)
                            {
                                // The comparison ignores case, so "OK" and "ok" also count as
                                // success.
                                if (String.Equals(item.Items.Get("SmsResult"), "Ok", StringComparison.OrdinalIgnoreCase))
                                {
                                    MyResulttype = ResultType.Ok;
                                    MyResult.Add("Status", ResultType.Ok.ToString());

                                    // Identifier is added only when the reply carries an
                                    // "identifier" value.
                                    JsonItem identifier = result.Result.Lookup("identifier");

                                    if (identifier != null)
                                        MyResult.Add("Identifier", identifier.ToString());
                                }
                                else
                                {
                                    MyResulttype = ResultType.Error;
                                    MyResult.Add("Status", ResultType.Error.ToString());
                                    // On a refusal, the returned text is the gateway's own Message
                                    // field rather than the Status/Message JSON that the other
                                    // paths produce.
                                    return new ActionResult(ResultType.Error, item.Items.Get("Message"));
                                }
                            }
                            else
                            {
                                // A "Result" value without items is passed back as the message
                                // text. If no such value exists, the message is "UnKnown".
                                MyResulttype = ResultType.Error;
                                MyResult.Add("Status", ResultType.Error.ToString());
                                JsonItem Res = result.Result.Lookup("Result");

                                if (Res != null)
                                    MyResult.Add("Message", Res.ToString());
                                else
                                    MyResult.Add("Message", "UnKnown");
                            }
                        }
                        else
                        {
                            // The web call's own result type is passed through, while Status is
                            // written as Error and the call's Note becomes the message.
                            MyResulttype = result.ResultType;
                            MyResult.Add("Status", ResultType.Error.ToString());
                            MyResult.Add("Message", result.Note.ToString());
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception during the request or the reply handling is logged. It is then
                // returned as an Error result carrying the exception message.
                Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Exception, "SendSms", "ErrorInSend", exp.Message);
                MyResulttype = ResultType.Error;
                MyResult.Add("Status", ResultType.Error.ToString());
                MyResult.Add("Message", exp.Message);
            }

            // The result text is MyResult saved as JSON detail: Status, plus either Identifier or
            // Message.
            return new ActionResult(MyResulttype, DetailCompiler.SaveToJson(MyResult, DataType.Detail, '\"'));
        }
    }

    /// <summary>
    /// Returns a fixed message for gateway status codes 2 to 13. Every other code, including 0 and
    /// 1, gives an empty string.
    /// </summary>
    public string getStatus(int Status)
    {
        switch (Status)
        {
            case 2: return "شماره فرستنده نا معتبر است";
            case 3: return "شماره گیرنده نامعتبر است";
            case 4: return "اعتبار حساب کافی نمی باشد";
            case 5: return "خطا در ارتباط با سرور";
            case 6: return "پیام نامعتبر است";
            case 7: return "متن پیام بیش از حد طولانی است";
            case 8: return "خطا در برقراری ارتباط با سوئیچ مخابرات";
            case 9: return "پیام دریافتی معتبر نمی باشد";
            case 10: return "شناسه پیام نامعتبر است.";
            case 11: return "تعداد پارامترها صحیح نمی باشد.";
            case 12: return "مقدار UDH نامعتبر است.";
            case 13: return "شماره گیرنده امکان دریافت پیامک تبلیغاتی ندارد.";

            default: return "";
        }
    }
}
