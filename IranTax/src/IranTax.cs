/*
 * Exposes an invoice tax service as a set of platform routes and one text function, and each
 * handler first resolves the current user's business entry through CheckBusiness. The constructor
 * registers the routes. Start renders a form whose buttons post to them, and each handler calls a
 * small async wrapper that builds a TaxCollectorHelper from the business entry and blocks on the
 * task's Result. The BusinessTax entry holds the state shared across calls: the token and expiry
 * written by StartTaxAsync, and the server public key and key id written by InformationTax, which
 * SendTax needs before it enqueues an invoice. Many handlers pass their outcome through
 * ShowResult, which returns it raw for detail requests and wraps it in a small page otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TaxCollector;

public class IranTax : Plugin
{
    /// <summary>
    /// Cache that CheckBusiness consults by the current user's business id. It lives as long as
    /// this plugin instance, so a token or server key written onto an entry carries over to later
    /// requests that get the same entry back.
    /// </summary>
    private BusinessTaxes Businesses = new BusinessTaxes();
    /// <summary>
    /// Root route for the themed Start page. The form on Start's second tab also uses it as its
    /// action, while the other routes below are written out in full.
    /// </summary>
    private string BaseUrl = "/Platform/IranTax/";
    public IranTax(AdvUser User, RunOption RunOption)
    {
        // Exceptions during registration are logged rather than thrown. Routes added before the
        // failing call stay registered, and those after it are not added.
        try
        {
            // Runs before any route is added. ShowResult later looks up error descriptions in
            // TaxError.List.
            TaxError.Initial();

            // Only the root route renders with ThemesType.FileName as a full page. The other
            // routes use ThemesType.Empty because the Start page's buttons load their output into
            // divResult or divCheckResult.
            Application.Add("IranTax", Start, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.FileName, BaseUrl, "");

            Application.Add("StartTax", StartTax, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/Start/", "");

            Application.Add("SendTax", SendTax, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/Send/", "");

            Application.Add("SendsTax", SendsTax, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/Sends/", "");

            Application.Add("InformationTax", Information, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/Info/", "");

            Application.Add("FiscalTax", FiscalTax, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/Fiscal/", "");

            Application.Add("ListTax", ListTax, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/list/", "");

            Application.Add("CodeTax", CodeTax, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/Code/", "");

            Application.Add("CodeTax2", CodeTax2, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/Code2/", "");

            Application.Add("checkTax", CheckTax, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/check/", "");

            Application.Add("checkTax2", CheckTax2, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/check2/", "");

            Application.Add("verifyTax", VerifyTax, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/verify/", "");

            Application.Add("GenerateTax", GenerateTaxId, new ActionType[] { ActionType.Detail }, SecurityType.Service, ThemesType.Empty, "/Platform/IranTax/TaxId/", "");

            // Registers GetTaxId as a text function with a single argument named InvoiceID.
            // GetTaxId reads that argument by position 0, not by name.
            Application.Functions.Add(FunctionSource.Plugin, FunctionType.Text, "GetTaxId", "", GetTaxId, new string[] { "InvoiceID" }, "");
        }
        catch (Exception ex)
        {
            // The serialized RunOption is stored with the exception message, so the log entry
            // keeps the request context of the failed registration.
            Application.Savelog(User, RunOption, LogType.Runtime, ResultType.UnknownError, "IranTax", ex.Message, RunOption.SaveToJson(User));
        }
    }
    /// <summary>
    /// Returns the entry held in Businesses for the current user's business id, or the one produced
    /// by Businesses.Add when none is held yet. The method returns true only when a non-null entry
    /// came back, and every caller stops with an error result on false. Business is assigned on
    /// both branches, as an out parameter requires.
    /// </summary>
    public bool CheckBusiness(AdvUser User, RunOption RunOption, out BusinessTax Business)
    {
        if (Businesses.Contains(User.Business(RunOption).BusinessId))
            Business = Businesses[User.Business(RunOption).BusinessId];
        else
            Business = Businesses.Add(User, RunOption);
        return Business != null;
    }
    /// <summary>
    /// Builds a two-tab page. The first tab shows the business code, tax server and sandbox flag,
    /// with buttons posting to the routes registered in the constructor. The second tab looks up an
    /// economic code through CodeTax2. When no business entry is found, an error page is shown
    /// instead.
    /// </summary>
    public ActionResult Start(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // اعتبار سنجی
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            // Create Form
            using (AdvObjectItem TabList = new AdvObjectItem("TabList", ComponentType.Tab))
            {
                // Every container gets a fresh AdvObjectItems before children are added to it, and
                // the same pattern repeats for each tab, form and button group below.
                TabList.Items = new AdvObjectItems();

                // Create Base Tab
                AdvObjectItem BaseTab = TabList.Items.Add("BaseTab", ComponentType.Page);
                BaseTab.Title = new AdvObjectPart("Base");
                BaseTab.Items = new AdvObjectItems();

                // Create Form
                AdvObjectItem BaseForm = BaseTab.Items.Add("Form", ComponentType.Form);
                BaseForm.Items = new AdvObjectItems();

                AdvObjectItem userName = BaseForm.Items.Add("UserName", ComponentType.TextBox);
                // The username box shows the business code, the same value txHelper passes to
                // TaxCollectorHelper as its first argument.
                userName.Value = new ActionResult(Business.BusinessCode);
                userName.Title = new AdvObjectPart(User.Title(Titles.UserName));

                AdvObjectItem PublicKey = BaseForm.Items.Add("PublicKey", ComponentType.SecurityBox);
                // Both key boxes are filled with ResultType.OK rather than a value read from
                // Business, so no stored key text is placed in the form.
                PublicKey.Value = new ActionResult(ResultType.OK);
                PublicKey.Title = new AdvObjectPart(User.Title(Titles.SecurityNumber));

                AdvObjectItem taxServer = BaseForm.Items.Add("TaxServer", ComponentType.TextBox);
                taxServer.Value = new ActionResult(Business.TaxServer);
                taxServer.Title = new AdvObjectPart(User.Title(Titles.Server));

                AdvObjectItem Checkbox = BaseForm.Items.Add("isSandBox", ComponentType.CheckBox);
                Checkbox.Value = new ActionResult(Business.isSandBox.ToString());
                Checkbox.Title = new AdvObjectPart("isSandBox");

                AdvObjectItem PvKey = BaseForm.Items.Add("PrivateKey", ComponentType.SecurityBox);
                PvKey.Value = new ActionResult(ResultType.OK);
                PvKey.Title = new AdvObjectPart(User.Title(Titles.SecurityNumber));

                // Crate Btutton
                AdvObjectItem ButtonGroup = BaseForm.Items.Add("Buttons", ComponentType.ButtonGroup);
                ButtonGroup.Items = new AdvObjectItems();

                // Create Token
                AdvObjectItem TokenButton = ButtonGroup.Items.Add("StartTax", ComponentType.Button);
                TokenButton.Title = new AdvObjectPart("شروع");
                // Each button submits the form to its route and, through the Ultra attributes,
                // places the response in divResult. The action paths match the ones registered in
                // the constructor.
                TokenButton.Action = new ActionResult("/Platform/IranTax/Start/");
                TokenButton.AddAttribute(ItemAttribute.HtmlType, HtmlButtonType.Submit.ToString());
                TokenButton.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Both.ToString());
                TokenButton.AddAttribute(ItemAttribute.UltraTarget, "divResult");

                AdvObjectItem TokenButtonSend = ButtonGroup.Items.Add("SendTax", ComponentType.Button);
                TokenButtonSend.Title = new AdvObjectPart("ارسال");
                TokenButtonSend.Action = new ActionResult("/Platform/IranTax/Send/");
                TokenButtonSend.AddAttribute(ItemAttribute.HtmlType, HtmlButtonType.Submit.ToString());
                TokenButtonSend.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Both.ToString());
                TokenButtonSend.AddAttribute(ItemAttribute.UltraTarget, "divResult");

                AdvObjectItem TokenButtonSends = ButtonGroup.Items.Add("SendsTax", ComponentType.Button);
                TokenButtonSends.Title = new AdvObjectPart("ارسال گروهی");
                TokenButtonSends.Action = new ActionResult("/Platform/IranTax/Sends/");
                TokenButtonSends.AddAttribute(ItemAttribute.HtmlType, HtmlButtonType.Submit.ToString());
                TokenButtonSends.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Both.ToString());
                TokenButtonSends.AddAttribute(ItemAttribute.UltraTarget, "divResult");

                // Create Information SErver
                AdvObjectItem TokenButtonInformation = ButtonGroup.Items.Add("InformationTax", ComponentType.Button);
                TokenButtonInformation.Title = new AdvObjectPart("اطلاعات سرور");
                TokenButtonInformation.Action = new ActionResult("/Platform/IranTax/Info/");
                TokenButtonInformation.AddAttribute(ItemAttribute.HtmlType, HtmlButtonType.Submit.ToString());
                TokenButtonInformation.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Both.ToString());
                TokenButtonInformation.AddAttribute(ItemAttribute.UltraTarget, "divResult");

                AdvObjectItem TokenButtonFiscal = ButtonGroup.Items.Add("FiscalTax", ComponentType.Button);
                TokenButtonFiscal.Title = new AdvObjectPart("سال مالی");
                TokenButtonFiscal.Action = new ActionResult("/Platform/IranTax/Fiscal/");
                TokenButtonFiscal.AddAttribute(ItemAttribute.HtmlType, HtmlButtonType.Submit.ToString());
                TokenButtonFiscal.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Both.ToString());
                TokenButtonFiscal.AddAttribute(ItemAttribute.UltraTarget, "divResult");

                AdvObjectItem TokenButtonList = ButtonGroup.Items.Add("ListTax", ComponentType.Button);
                TokenButtonList.Title = new AdvObjectPart("لیست صروت حسابها");
                TokenButtonList.Action = new ActionResult("/Platform/IranTax/list/");
                TokenButtonList.AddAttribute(ItemAttribute.HtmlType, HtmlButtonType.Submit.ToString());
                TokenButtonList.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Both.ToString());
                TokenButtonList.AddAttribute(ItemAttribute.UltraTarget, "divResult");

                AdvObjectItem TokenButtonCode = ButtonGroup.Items.Add("CodeTax", ComponentType.Button);
                TokenButtonCode.Title = new AdvObjectPart("کد");
                // This button sends a fixed economicCode query value rather than one typed in the
                // form. CodeTax's lookup order still lets InvoiceTinb or InvoiceBid replace it.
                TokenButtonCode.Action = new ActionResult("/Platform/IranTax/Code/?economicCode=10000000000");
                TokenButtonCode.AddAttribute(ItemAttribute.HtmlType, HtmlButtonType.Submit.ToString());
                TokenButtonCode.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Both.ToString());
                TokenButtonCode.AddAttribute(ItemAttribute.UltraTarget, "divResult");

                AdvObjectItem TokenButtonCheck = ButtonGroup.Items.Add("CheckTax", ComponentType.Button);
                TokenButtonCheck.Title = new AdvObjectPart("چک صورت حساب");
                // Uid is fixed in this URL. CheckTax reads it from BaseDetail and also needs
                // InvoiceId and InvoiceLogId there.
                TokenButtonCheck.Action = new ActionResult("/Platform/IranTax/check/?Uid=2");
                TokenButtonCheck.AddAttribute(ItemAttribute.HtmlType, HtmlButtonType.Submit.ToString());
                TokenButtonCheck.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Both.ToString());
                TokenButtonCheck.AddAttribute(ItemAttribute.UltraTarget, "divResult");

                // END holds the startDate part, set 30 days before now, and Start holds the
                // endDate part, set to now, both formatted yyyyMMdd in the user's calendar type.
                // END must come first when they are joined because it carries the question mark,
                // giving ?startDate=...&endDate=....
                string END = "?startDate=" + AdvDate.ToString(User, RunOption, User.CalendarType(RunOption), DateTime.Now.AddDays(-30), "yyyyMMdd");
                string Start = "&endDate=" + AdvDate.ToString(User, RunOption, User.CalendarType(RunOption), DateTime.Now, "yyyyMMdd");
                AdvObjectItem TokenButtonVerify = ButtonGroup.Items.Add("verifyTax", ComponentType.Button);
                TokenButtonVerify.Title = new AdvObjectPart("اعتبارسنجی");

                TokenButtonVerify.Action = new ActionResult("/Platform/IranTax/verify/" + END + Start);
                TokenButtonVerify.AddAttribute(ItemAttribute.HtmlType, HtmlButtonType.Submit.ToString());
                TokenButtonVerify.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Both.ToString());
                TokenButtonVerify.AddAttribute(ItemAttribute.UltraTarget, "divResult");

                // Empty div that receives the output of every button above through its UltraTarget
                // attribute.
                AdvObjectItem Div = BaseForm.Items.Add("divResult", ComponentType.Div);

                // Create تست کد
                AdvObjectItem TestTab = TabList.Items.Add("Check", ComponentType.Page);
                TestTab.Title = new AdvObjectPart("بررسی کد");
                TestTab.Items = new AdvObjectItems();

                // Test Form
                AdvObjectItem TestForm = TestTab.Items.Add("CheckForm", ComponentType.Form);
                TestForm.Items = new AdvObjectItems();
                // The form's own action is the root route. The Send button carries its own Code2
                // action and targets divCheckResult.
                TestForm.Action = new ActionResult("/Platform/IranTax/");

                AdvObjectItem Title = TestForm.Items.Add("economicCode", ComponentType.TextBox);
                Title.Title = new AdvObjectPart(User.Title(Titles.CodeAceptePublic));
                // CodeTax2 still handles an empty code itself by showing the RecordNotFound
                // message.
                Title.ItemIsRequired = true;

                AdvObjectItem send = TestForm.Items.Add("Send", ComponentType.Button);
                send.Action = new ActionResult("/Platform/IranTax/Code2/");
                send.Title = new AdvObjectPart(User.Title(Titles.SecurityNumber));
                send.AddAttribute(ItemAttribute.HtmlType, HtmlButtonType.Post);
                send.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Both.ToString());
                send.AddAttribute(ItemAttribute.UltraTarget, "divCheckResult");

                AdvObjectItem CheckDivResult = TestForm.Items.Add("divCheckResult", ComponentType.Div);

                // These two settings render the page with its theme, matching the
                // ThemesType.FileName used when the root route was registered.
                RunOption.Page.ShowThemes = true;
                RunOption.ThemesType = ThemesType.FileName;

                // Show Result
                return UltraPage.ShowHtml(User, RunOption, "IranTax", ElementCompiler.Compile(User, RunOption, TabList, RunOption.DrawOption, BaseDetail.GetList()));
            }
        }
        else
            return UltraPage.ShowError(User, RunOption, Messages.InformationNotFoundRetry, User.Message(Messages.InformationNotFoundRetry));
    }
    /// <summary>
    /// Creates a new TaxCollectorHelper on each call from the entry's business code, private key,
    /// isSelf flag, sandbox flag and tax server. Edits to those fields are therefore picked up by
    /// the next request without rebuilding anything.
    /// </summary>
    private TaxCollectorHelper txHelper(BusinessTax Business)
    {
        return new TaxCollectorHelper(
                Business.BusinessCode,
                Business.PrivateKey,
                Business.isSelf,
                Business.isSandBox,
                Business.TaxServer
                );
    }
    /// <summary>
    /// Supplies the token for Send, Fiscal, Check, Check2 and Verify, each of which calls it before
    /// its request. A refresh goes through StartTaxAsync. On failure the caller gets that result's
    /// type and text. On success Business.Token is returned, which holds the new token when
    /// StartTaxAsync's own CheckBusiness call returns this same entry.
    /// </summary>
    public FunctionResult Token(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            // اگر توکن وجود نداشته باشد یا منقضی شده باشد
            if (Business.Token == null || Business.TokenExpire < DateTime.Now.ToFileTime())
            {
                // The test above treats TokenExpire as a Windows file-time value compared with
                // now. The stored expiresIn must be on that scale for a cached token to be reused.
                ActionResult ar = StartTaxAsync(User, RunOption, BaseDetail);
                if (ar.ResultType != ResultType.OK)
                    return new FunctionResult(ar.ResultType, ar.ToString());
                else
                    return new FunctionResult(Business.Token);
            }
            else
                return new FunctionResult(Business.Token);
        }
        else
            return new FunctionResult(ResultType.UnknownError, User.Message(Messages.RetryTransaction));
    }
    /// <summary>
    /// Text-function form of GenerateTaxId. It reads the invoice id from the first argument, loads
    /// that invoice for the current business through Sp_SelectInvoice, and builds the tax id from
    /// the row's InvoiceIndatim date and InvoiceInno number. Empty input returns the literal text
    /// error. No row gives RecordNotFound, an unparsable date or number gives IncorectValue, and no
    /// business entry gives InformationNotFoundRetry.
    /// </summary>
    public FunctionResult GetTaxId(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string InvoiceId = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");

        if (string.IsNullOrEmpty(InvoiceId))
            return new FunctionResult(ResultType.UnknownError, "error");

        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            using (SqlOption sqlOption = new SqlOption(SqlSource.Source))
            using (JsonList InvoiceDetail = new JsonObject())
            {
                // Both procedure parameters are typed as integers, the business id taken from the
                // user and the invoice id from the function argument.
                InvoiceDetail.Add("BusinessId", User.Business(RunOption).BusinessId).FieldType = FieldType.Integer;
                InvoiceDetail.Add("InvoiceId", InvoiceId).FieldType = FieldType.Integer;

                using (AdvData InvoiceTab = User.Program(RunOption).Query(User, RunOption).ExecPro(User, RunOption, sqlOption, "Sp_SelectInvoice", InvoiceDetail))
                {
                    // Only the first row read is used to build the tax id.
                    if (InvoiceTab.Read())
                    {
                        // Creat Invoice
                        TaxCollectorInvoiceModel Invoice = new TaxCollectorInvoiceModel();

                        // Set Header
                        Invoice.header = new TaxCollectorInvoiceHeaderModel();

                        // Generate Tax Id
                        if (DateTime.TryParse(InvoiceTab["InvoiceIndatim"].ToString(), out DateTime indatim) &&
                            long.TryParse(InvoiceTab["InvoiceInno"].ToString(), out long inno))
                            return new FunctionResult(TaxCollectorHelper.GenerateTaxId(Business.BusinessCode, inno, indatim));

                        return new FunctionResult(ResultType.UnknownError, User.Message(Messages.IncorectValue));
                    }
                    return new FunctionResult(ResultType.UnknownError, User.Message(Messages.RecordNotFound));
                }
            }
        }
        return new FunctionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry));
    }
    /// <summary>
    /// Route wrapper that always requests a new token, unlike Token, which reuses an unexpired one,
    /// and shows the outcome through ShowResult.
    /// </summary>
    public ActionResult StartTax(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return ShowResult(User, RunOption, StartTaxAsync(User, RunOption, BaseDetail), BaseDetail);
    }
    /// <summary>
    /// Runs synchronously despite its name, because reading tokenTask.Result waits for GET_TOKEN to
    /// finish. On success the token and expiresIn are stored on the business entry and the token
    /// text is returned. A service failure returns its erorr text, a null response returns
    /// TransactionIsNull, and no business entry returns InformationNotFoundRetry.
    /// </summary>
    public ActionResult StartTaxAsync(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            Task<TaxCollectorGetTokenResponseModel> tokenTask = TOKEN(User, RunOption, Business);

            if (tokenTask != null && tokenTask.Result != null)
            {
                if (tokenTask.Result.success)
                {
                    // These two writes are what Token later reads to decide whether the cached
                    // token can be reused.
                    Business.Token = tokenTask.Result.token;
                    Business.TokenExpire = tokenTask.Result.expiresIn;
                    return new ActionResult(tokenTask.Result.token);
                }
                else
                {
                    return new ActionResult(ResultType.UnknownError, tokenTask.Result.erorr);
                }
            }

            return new ActionResult(ResultType.UnknownError, User.Message(Messages.TransactionIsNull));
        }
        return new ActionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry));
    }
    /// <summary>
    /// Thin async wrapper around GET_TOKEN. An exception it raises is rethrown, wrapped in an
    /// AggregateException, when StartTaxAsync reads Result.
    /// </summary>
    public async Task<TaxCollectorGetTokenResponseModel> TOKEN(AdvUser User, RunOption RunOption, BusinessTax Business)
    {
        return await txHelper(Business).GET_TOKEN(User, RunOption);
    }
    /// <summary>
    /// Route wrapper over InformationTax. SendTax calls InformationTax directly so it can test the
    /// result type before showing anything.
    /// </summary>
    public ActionResult Information(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return ShowResult(User, RunOption, InformationTax(User, RunOption, BaseDetail), BaseDetail);
    }
    /// <summary>
    /// Fetches server information, stores the server public key and its id on the business entry,
    /// and returns serverTime followed directly by the key text. The try block turns any exception,
    /// including one rethrown when Result is read, into an UnknownError result carrying the
    /// exception message.
    /// </summary>
    public ActionResult InformationTax(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            if (CheckBusiness(User, RunOption, out BusinessTax Business))
            {
                Task<TaxCollectorGetServerInformationResponseModel> getServerInformationTask = Information(User, RunOption, Business);

                if (getServerInformationTask != null && getServerInformationTask.Result != null)
                {
                    if (getServerInformationTask.Result.success)
                    {
                        // SendTax calls InformationTax only while serverPublicKey is null. Once
                        // set, these values are reused for later sends from the same entry.
                        Business.serverPublicKey = getServerInformationTask.Result.publicKeys_key;
                        Business.encryptionKeyId = getServerInformationTask.Result.publicKeys_id;
                        return new ActionResult(getServerInformationTask.Result.serverTime + getServerInformationTask.Result.publicKeys_key);
                    }
                    else
                    {
                        return new ActionResult(ResultType.UnknownError, getServerInformationTask.Result.erorr);
                    }
                }

                // Reached when the task or its Result is null.
                return new ActionResult(ResultType.UnknownError, User.Message(Messages.TransactionIsNull));
            }
            return new ActionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry));
        }
        catch (Exception ex)
        {
            return new ActionResult(ResultType.UnknownError, ex.Message);
        }
    }
    /// <summary>
    /// Overload of Information taking a BusinessTax. It is selected by parameter types, so the
    /// route handler and this fetch share a name.
    /// </summary>
    public async Task<TaxCollectorGetServerInformationResponseModel> Information(AdvUser User, RunOption RunOption, BusinessTax Business)
    {
        return await txHelper(Business).GET_SERVER_INFORMATION(User, RunOption);
    }
    /// <summary>
    /// Returns Result unchanged for detail requests. For other act types it builds a text page with
    /// the result type, the result text and a close button. When the text parses as an integer that
    /// is a key in TaxError.List, an extra Describe label shows that entry. For example, a result
    /// with text 42 and a TaxError.List holding key 42 gets that description added.
    /// </summary>
    public ActionResult ShowResult(AdvUser User, RunOption RunOption, ActionResult Result, Parameters BaseDetail)
    {
        if (RunOption.ActType == ActType.Detail)
            return Result;
        else
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.TextPage))
            {
                Page.Items = new AdvObjectItems();

                // Both labels are added with the id Result. The first shows the name of the
                // ResultType and the second the ActionResult itself.
                AdvObjectItem ResultType = Page.Items.Add("Result", ComponentType.Label);
                ResultType.Value = new ActionResult(Result.ResultType.ToString());
                ResultType.Title = new AdvObjectPart(User.Title(Titles.Result));

                AdvObjectItem ResultId = Page.Items.Add("Result", ComponentType.Label);
                ResultId.Value = Result;
                ResultId.Title = new AdvObjectPart(User.Title(Titles.Message));

                // check exist description
                if (int.TryParse(Result.ToString(), out int ErrorId))
                {
                    // Show Description
                    if (TaxError.List.ContainsKey(ErrorId))
                    {
                        AdvObjectItem Describe = Page.Items.Add("Describe", ComponentType.Label);
                        Describe.Value = new ActionResult(TaxError.List[ErrorId]);
                        Describe.Title = new AdvObjectPart(User.Title(Titles.Message));
                    }
                }
                AdvObjectItem Close = Page.Items.Add("close", ComponentType.Button);
                Close.Title = new AdvObjectPart(User.Title(Titles.Close));
                Close.Ultra = new HtmlUltra("click(close(all));");

                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// Sends one invoice. It makes sure the server key is known, then loads and validates the
    /// invoice and records the send through LoadInvoice.Send. It then enqueues the invoice with the
    /// service and stores either the returned reference number through LoadInvoice.Save or the
    /// error through LoadInvoice.Error. Every outcome goes through ShowResult except a missing
    /// InvoiceId, which returns a raw error. SendsTax calls this once per selected invoice.
    /// </summary>
    public ActionResult SendTax(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            // This test runs after CheckBusiness, so a missing business entry yields
            // InformationNotFoundRetry even when InvoiceId is absent.
            if (BaseDetail["InvoiceId"] == null)
                return new ActionResult(ResultType.UnknownError, "error");

            string InvoiceId = BaseDetail["InvoiceId"].ToString();

            // انقضا رمز عمومی سرور
            if (Business.serverPublicKey == null)
            {
                // The key and key id are ENQUEUE arguments in Send, so this lookup has to happen
                // before the invoice is sent. If it fails, the send stops here.
                ActionResult ar = InformationTax(User, RunOption, BaseDetail);
                if (ar.ResultType != ResultType.OK)
                    return ShowResult(User, RunOption, ar, BaseDetail);
            }

            // Load Transection
            TaxCollectorInvoiceModel invoice = LoadInvoice.Load(User, RunOption, Business.BusinessCode, InvoiceId);

            // بارگذاری تراکنش
            if (invoice == null)
                return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.RecordNotFound)), BaseDetail);

            // اعتبارسنجی
            using (ActionMessage ErrMessage = LoadInvoice.Validate(User, RunOption, invoice))
                if (ErrMessage.ResultType != ResultType.OK)
                    return ShowResult(User, RunOption, new ActionResult(ErrMessage.ResultType, ErrMessage.Note.ToString()), BaseDetail);

            // Send Start
            SqlResult AccessTable = LoadInvoice.Send(User, RunOption, InvoiceId, out string Reference);

            // Send Start
            if (AccessTable.ResultType != ResultType.OK)
            {
                // When LoadInvoice.Send does not report OK, nothing goes to the service and the
                // SaveChange message is shown.
                return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.SaveChange)), BaseDetail);
            }
            else
            {
                // Set Record
                long Id = AccessTable.ResultId;

                // ارسال صورت حساب 
                Task<TaxCollectorENQUEUEResponseModel> ENQUEUEprgressTask = Send(User, RunOption, Business, BaseDetail, "INVOICE.V01", Reference, invoice);
                // Reading Result blocks until Send finishes, including any token refresh inside
                // Token. The Reference from LoadInvoice.Send is passed as the packet uid.
                // AccessTable.ResultId is the id handed to Save or Error, which ties the service
                // response back to the record LoadInvoice.Send reported.
                if (ENQUEUEprgressTask != null && ENQUEUEprgressTask.Result != null)
                {
                    if (ENQUEUEprgressTask.Result.success)
                    {
                        // Success is shown only if saving the reference number also succeeds.
                        // Otherwise the save's note is shown, even though the service reported
                        // success.
                        SqlResult sqlResult = LoadInvoice.Save(User, RunOption, Id.ToString(), ENQUEUEprgressTask.Result.referenceNumber);
                        if (sqlResult.ResultType == ResultType.OK)
                            return ShowResult(User, RunOption, new ActionResult(ENQUEUEprgressTask.Result.referenceNumber), BaseDetail);
                        else
                            return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, sqlResult.Note), BaseDetail);
                    }
                    else
                    {
                        // The service error text is recorded against the same id before it is
                        // shown.
                        LoadInvoice.Error(User, RunOption, Id.ToString(), ENQUEUEprgressTask.Result.erorr);
                        return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, ENQUEUEprgressTask.Result.erorr), BaseDetail);
                    }
                }
                return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.TransactionIsNull)), BaseDetail);
            }
        }
        return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry)), BaseDetail);
    }
    /// <summary>
    /// Gets a token through Token, refreshing it if needed, and enqueues the invoice with the
    /// stored server public key and key id. A token failure is returned as a response model with
    /// success false and the token message in erorr, so SendTax handles it through the same branch
    /// as a service rejection.
    /// </summary>
    public async Task<TaxCollectorENQUEUEResponseModel> Send(AdvUser User, RunOption RunOption,
        BusinessTax Business, Parameters BaseDetail, string packetType, string uid, TaxCollectorInvoiceModel invoice)
    {
        FunctionResult BusinessToken = Token(User, RunOption, BaseDetail);
        if (BusinessToken.ResultType == ResultType.OK)
            return await txHelper(Business).ENQUEUE(User, RunOption, BusinessToken.ToString(),
            Business.serverPublicKey, Business.encryptionKeyId, packetType, uid, invoice);
        else
            return new TaxCollectorENQUEUEResponseModel(string.Empty) { erorr = BusinessToken.ToString(), success = false };
    }
    /// <summary>
    /// Sends each invoice that Sp_SelectInvoices returns for InvoiceStatus 0, filtered by business
    /// id only when FileName.SelectBusiness is set. Each row goes through SendTax, and its output
    /// is appended to one ActionResult in row order. With no rows, the OK result is shown with
    /// nothing appended. This method makes no CheckBusiness call; SendTax makes one per invoice.
    /// </summary>
    public ActionResult SendsTax(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // بارگذاری تراکنش ها
        using (SqlOption sqlOption = new SqlOption(SqlSource.Source))
        using (JsonList InvoiceDetail = new JsonObject())
        {
            if (FileName.SelectBusiness)
                InvoiceDetail.Add("BusinessId", User.Business(RunOption).BusinessId).FieldType = FieldType.Integer;

            InvoiceDetail.Add("InvoiceStatus", 0);
            using (AdvData InvoiceTab = User.Program(RunOption).Query(User, RunOption).ExecPro(User, RunOption, sqlOption, "Sp_SelectInvoices", InvoiceDetail))
            {
                ActionResult Result = new ActionResult(ResultType.OK);
                while (InvoiceTab.Read())
                {
                    using (Parameters InvoiceParameters = new Parameters())
                    {
                        InvoiceParameters.Add("InvoiceId", InvoiceTab["InvoiceId"].ToString());
                        // SendTax receives InvoiceParameters as its BaseDetail, so the pages it
                        // builds through ShowResult use this one-entry list rather than the
                        // request's parameters.
                        Result.Append(SendTax(User, RunOption, InvoiceParameters));
                    }
                }
                return ShowResult(User, RunOption, Result, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Fetches fiscal information with a current token and shows economicCode and fiscalStatus
    /// joined by a pipe, as in code|status. A token failure or service failure shows the erorr
    /// text.
    /// </summary>
    public ActionResult FiscalTax(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            Task<TaxCollectorGetFisicalResponseModel> FisicalTask = Fiscal(User, RunOption, Business, BaseDetail);
            if (FisicalTask != null && FisicalTask.Result != null)
            {
                if (FisicalTask.Result.success)
                    return ShowResult(User, RunOption, new ActionResult(FisicalTask.Result.economicCode + "|" + FisicalTask.Result.fiscalStatus), BaseDetail);
                else
                    return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, FisicalTask.Result.erorr), BaseDetail);
            }
            return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.TransactionIsNull)), BaseDetail);
        }
        return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry)), BaseDetail);
    }
    /// <summary>
    /// Same token-then-request pattern as Send. A token failure becomes a failed response model
    /// rather than an exception.
    /// </summary>
    public async Task<TaxCollectorGetFisicalResponseModel> Fiscal(AdvUser User, RunOption RunOption, BusinessTax Business, Parameters BaseDetail)
    {
        FunctionResult BusinessToken = Token(User, RunOption, BaseDetail);
        if (BusinessToken.ResultType == ResultType.OK)
            return await txHelper(Business).GET_FISCAL_INFORMATION(User, RunOption, BusinessToken.ToString());
        else
            return new TaxCollectorGetFisicalResponseModel(string.Empty) { erorr = BusinessToken.ToString(), success = false };
    }
    /// <summary>
    /// Requests GET_SERVICE_STUFF_LIST and adds one itemId and tax line per returned item to an OK
    /// result. A failed response shows its erorr text.
    /// </summary>
    public ActionResult ListTax(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            // Page and size are fixed, so only the first ten entries are requested.
            int page = 1;
            int pageSize = 10;
            Task<TaxCollectorGetServiceStuffListResponseModel> FisicalTask = List(User, RunOption, Business, page, pageSize);
            if (FisicalTask != null && FisicalTask.Result != null)
            {
                if (FisicalTask.Result.success)
                {
                    // List Result
                    ActionResult ar = new ActionResult(ResultType.OK);
                    foreach (ServiceStuffModel item in FisicalTask.Result.result)
                    {
                        ar.Append("itemId:" + item.itemId.ToString() + " Tax:" + item.tax.ToString());
                    }
                    return ShowResult(User, RunOption, ar, BaseDetail);
                }
                else
                    return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, FisicalTask.Result.erorr), BaseDetail);
            }
            return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.TransactionIsNull)), BaseDetail);
        }
        return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry)), BaseDetail);
    }
    /// <summary>
    /// Unlike Send or Fiscal, this call gets no token from Token.
    /// </summary>
    public async Task<TaxCollectorGetServiceStuffListResponseModel> List(AdvUser User, RunOption RunOption, BusinessTax Business, int Page, int Size)
    {
        return await txHelper(Business).GET_SERVICE_STUFF_LIST(User, RunOption, Page, Size);
    }
    /// <summary>
    /// Looks up an economic code and shows its nameTrade. The code comes from three parameters
    /// checked in order, and each non-empty one replaces the previous. InvoiceBid therefore wins
    /// over InvoiceTinb, which wins over economicCode: with economicCode=A and InvoiceBid=B the
    /// lookup uses B. When all three are empty, the RecordNotFound message is shown.
    /// </summary>
    public ActionResult CodeTax(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            string economicCode = "";

            if (!BaseDetail.IsNullOrEmpty("economicCode"))
                economicCode = BaseDetail["economicCode"].ToString();

            if (!BaseDetail.IsNullOrEmpty("InvoiceTinb"))
                economicCode = BaseDetail["InvoiceTinb"].ToString();

            if (!BaseDetail.IsNullOrEmpty("InvoiceBid"))
                economicCode = BaseDetail["InvoiceBid"].ToString();

            if (!string.IsNullOrEmpty(economicCode))
            {
                Task<TaxCollectorGetEconomicCodeInformationResponseModel> CodeTask = Code(User, RunOption, Business, economicCode);
                if (CodeTask != null && CodeTask.Result != null)
                {
                    if (CodeTask.Result.success)
                    {
                        return ShowResult(User, RunOption, new ActionResult(CodeTask.Result.nameTrade), BaseDetail);
                    }
                    else
                        return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, CodeTask.Result.erorr), BaseDetail);
                }
                return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.TransactionIsNull)), BaseDetail);
            }
            return ShowResult(User, RunOption, new ActionResult(User.Message(Messages.RecordNotFound)), BaseDetail);
        }
        return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry)), BaseDetail);
    }
    /// <summary>
    /// Uses the same code lookup and precedence as CodeTax. On success it compiles a page with the
    /// trade name, taxpayer status, taxpayer type, postal code, address and a close button. That
    /// page is compiled directly rather than through ShowResult, so it comes back as a page even
    /// for detail requests. Failures still go through ShowResult.
    /// </summary>
    public ActionResult CodeTax2(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            string economicCode = "";

            if (!BaseDetail.IsNullOrEmpty("economicCode"))
                economicCode = BaseDetail["economicCode"].ToString();

            if (!BaseDetail.IsNullOrEmpty("InvoiceTinb"))
                economicCode = BaseDetail["InvoiceTinb"].ToString();

            if (!BaseDetail.IsNullOrEmpty("InvoiceBid"))
                economicCode = BaseDetail["InvoiceBid"].ToString();

            if (!string.IsNullOrEmpty(economicCode))
            {
                // Check Detail
                Task<TaxCollectorGetEconomicCodeInformationResponseModel> CodeTask = Code(User, RunOption, Business, economicCode);
                if (CodeTask != null && CodeTask.Result != null)
                {
                    if (CodeTask.Result.success)
                    {
                        // Create Tax Code
                        using (AdvObjectItem CodeTax = new AdvObjectItem("Page", ComponentType.TextPage))
                        {
                            CodeTax.Items = new AdvObjectItems();

                            // Trade Name
                            AdvObjectItem ItemTitle = CodeTax.Items.Add("ItemId", ComponentType.Label);
                            ItemTitle.Value = new ActionResult(CodeTask.Result.nameTrade);
                            ItemTitle.Title = new AdvObjectPart("نام");

                            // Taxpayer Status
                            AdvObjectItem taxpayerStatus = CodeTax.Items.Add("taxpayerStatus", ComponentType.Label);
                            taxpayerStatus.Value = new ActionResult(CodeTask.Result.taxpayerStatus);
                            taxpayerStatus.Title = new AdvObjectPart("وضعیت");

                            // Taxpayer Type
                            AdvObjectItem taxpayerType = CodeTax.Items.Add("taxpayerType", ComponentType.Label);
                            taxpayerType.Value = new ActionResult(CodeTask.Result.taxpayerType);
                            taxpayerType.Title = new AdvObjectPart("نوع سازمان");

                            // Postal Code
                            AdvObjectItem postalcodeTaxpayer = CodeTax.Items.Add("postalcodeTaxpayer", ComponentType.Label);
                            postalcodeTaxpayer.Value = new ActionResult(CodeTask.Result.postalcodeTaxpayer);
                            postalcodeTaxpayer.Title = new AdvObjectPart("کد پستی");

                            // Address
                            AdvObjectItem addressTaxpayer = CodeTax.Items.Add("addressTaxpayer", ComponentType.Label);
                            addressTaxpayer.Value = new ActionResult(CodeTask.Result.addressTaxpayer);
                            addressTaxpayer.Title = new AdvObjectPart("آدرس");

                            AdvObjectItem Close = CodeTax.Items.Add("close", ComponentType.Button);
                            Close.Title = new AdvObjectPart(User.Title(Titles.Close));
                            Close.Ultra = new HtmlUltra("click(close(all));");

                            return ElementCompiler.Compile(User, RunOption, CodeTax, RunOption.DrawOption, BaseDetail.GetList());
                        }
                    }
                    else
                        return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, CodeTask.Result.erorr), BaseDetail);
                }
                return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.TransactionIsNull)), BaseDetail);
            }
            return ShowResult(User, RunOption, new ActionResult(User.Message(Messages.RecordNotFound)), BaseDetail);
        }
        return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry)), BaseDetail);
    }
    /// <summary>
    /// Makes the economic code lookup without a token from Token.
    /// </summary>
    public async Task<TaxCollectorGetEconomicCodeInformationResponseModel> Code(AdvUser User, RunOption RunOption, BusinessTax Business, string economicCode)
    {
        return await txHelper(Business).GET_ECONOMIC_CODE_INFORMATION(User, RunOption, economicCode);
    }
    /// <summary>
    /// Inquires by uid. For each result it appends an id line plus Message, Error and Warning lines
    /// to an OK result, and logs the result through LoadInvoice.Message with InvoiceId and
    /// InvoiceLogId from BaseDetail. ToString is called directly on Uid, InvoiceId and
    /// InvoiceLogId, so each must be present. On success the OK result is returned raw; failures go
    /// through ShowResult.
    /// </summary>
    public ActionResult CheckTax(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            // Check pairs the single uid with the business code in a one-element list.
            Task<TaxCollectorINQUIRYResponseModel> CheckTask = Check(User, RunOption, Business, BaseDetail, BaseDetail["Uid"].ToString());
            if (CheckTask != null && CheckTask.Result != null)
            {
                if (CheckTask.Result.success)
                {
                    // Becomes true only when a result's status equals SUCCESS compared without
                    // case, so success and Success also count.
                    Boolean isSuccess = false;
                    ActionResult ar = new ActionResult(ResultType.OK);
                    foreach (TaxCollectorINQUIRYModel Tax in CheckTask.Result.result)
                    {
                        // As in CheckTax2, the log's status follows this result's own status.
                        isSuccess = string.Equals(Tax.status, "SUCCESS", StringComparison.OrdinalIgnoreCase);

                        // Show Message
                        ar.Append("itemId:" + Tax.uid + " referenceNumber:" + Tax.referenceNumber + " fiscalId:" + Tax.fiscalId);

                        // Show Log
                        JsonList Response = new JsonObject();
                        string Message = "";
                        // foreach needs Tax.data, and below it Tax.error and Tax.warning, to be
                        // non-null. Codes and messages are concatenated with no separator, so
                        // items A/first and B/second give A:firstB:second.
                        foreach (TaxCollectorINQUIRYDataModel item in Tax.data)
                        {
                            Message = Message + item.code + ":" + item.msg;
                            // Each entry is appended with an empty name and value, then turned
                            // into an object with Code and Message fields. This builds the JSON
                            // list that LoadInvoice.Message receives.
                            JsonItem Json = Response.Append("", "");
                            Json.Type = DataType.Object;
                            Json.Items = new JsonObject();
                            Json.Items.Add("Code", item.code);
                            Json.Items.Add("Message", item.msg);
                        }
                        ar.Append("Message:" + Message);

                        JsonList Error = new JsonObject();
                        string ErrorMessage = "";
                        foreach (TaxCollectorINQUIRYDataModel item in Tax.error)
                        {
                            ErrorMessage = ErrorMessage + item.code + ":" + item.msg;
                            JsonItem Json = Error.Append("", "");
                            Json.Type = DataType.Object;
                            Json.Items = new JsonObject();
                            Json.Items.Add("Code", item.code);
                            Json.Items.Add("Message", item.msg);
                        }
                        ar.Append("Error:" + ErrorMessage);
                        JsonList Warning = new JsonObject();
                        string WarningMessage = "";
                        foreach (TaxCollectorINQUIRYDataModel item in Tax.warning)
                        {
                            WarningMessage = WarningMessage + item.code + ":" + item.msg;
                            JsonItem Json = Warning.Append("", "");
                            Json.Type = DataType.Object;
                            Json.Items = new JsonObject();
                            Json.Items.Add("Code", item.code);
                            Json.Items.Add("Message", item.msg);
                        }
                        ar.Append("Warning:" + WarningMessage);

                        // One log call per inquiry result, all against the same InvoiceId and
                        // InvoiceLogId from BaseDetail.
                        LoadInvoice.Message(User, RunOption, BaseDetail["InvoiceId"].ToString(), BaseDetail["InvoiceLogId"].ToString(),
                            isSuccess, Response, Error, Warning);

                    }
                    return ar;
                }
                else
                    return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, CheckTask.Result.erorr), BaseDetail);
            }
            return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.TransactionIsNull)), BaseDetail);
        }
        return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry)), BaseDetail);
    }
    /// <summary>
    /// Builds the one-element uid list from Uid and the business code, then inquires with a token
    /// from Token. A token failure returns a failed model carrying the token message.
    /// </summary>
    public async Task<TaxCollectorINQUIRYResponseModel> Check(AdvUser User, RunOption RunOption, BusinessTax Business, Parameters BaseDetail, string Uid)
    {
        List<TaxCollectorUIDModel> uIds = new List<TaxCollectorUIDModel>(1);
        uIds.Add(new TaxCollectorUIDModel(Uid, Business.BusinessCode));
        FunctionResult BusinessToken = Token(User, RunOption, BaseDetail);
        if (BusinessToken.ResultType == ResultType.OK)
            return await txHelper(Business).INQUIRY_BY_UID(User, RunOption, BusinessToken.ToString(), uIds);
        else
            return new TaxCollectorINQUIRYResponseModel(string.Empty) { erorr = BusinessToken.ToString(), success = false };
    }
    /// <summary>
    /// Inquires by InvoiceReference and renders one tab per result showing its uid, reference
    /// number, fiscal id and status, plus grids for its data, error and warning items. Each result
    /// is logged through LoadInvoice.Message. A final Output tab shows the raw response text. On
    /// success the compiled tabs are returned even for detail requests; failures go through
    /// ShowResult. InvoiceReference, InvoiceId and InvoiceLogId must be present in BaseDetail.
    /// </summary>
    public ActionResult CheckTax2(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            Task<TaxCollectorINQUIRYResponseModel> CheckTask = Check2(User, RunOption, Business, BaseDetail, BaseDetail["InvoiceReference"].ToString());
            if (CheckTask != null && CheckTask.Result != null)
            {
                if (CheckTask.Result.success)
                {
                    Boolean isSuccess = false;
                    using (AdvObjectItem Tablist = new AdvObjectItem("Tablist", ComponentType.Tab))
                    {
                        Tablist.Items = new AdvObjectItems();
                        foreach (TaxCollectorINQUIRYModel Tax in CheckTask.Result.result)
                        {
                            isSuccess = string.Equals(Tax.status, "SUCCESS", StringComparison.OrdinalIgnoreCase);

                            // Create Tab
                            AdvObjectItem Items = Tablist.Items.Add("div" + Tax.uid, ComponentType.Page);
                            Items.Items = new AdvObjectItems();
                            Items.Title = new AdvObjectPart(User.Title(Titles.Message));

                            // Add Result
                            AdvObjectItem Page = Items.Items.Add("Page", ComponentType.TextPage);
                            Page.Items = new AdvObjectItems();

                            AdvObjectItem CloseTop = Page.Items.Add("Close", ComponentType.Button);
                            CloseTop.Title = new AdvObjectPart(User.Title(Titles.Close));
                            CloseTop.Ultra = new HtmlUltra("click(close(all));");

                            // Add Item
                            AdvObjectItem itemUid = Page.Items.Add("ItemId", ComponentType.Label);
                            itemUid.Value = new ActionResult(Tax.uid);
                            itemUid.Title = new AdvObjectPart("کد");

                            // Add REf
                            itemUid = Page.Items.Add("referenceNumber", ComponentType.Label);
                            itemUid.Value = new ActionResult(Tax.referenceNumber);
                            itemUid.Title = new AdvObjectPart("کد مرجع");

                            // Add Org
                            itemUid = Page.Items.Add("referenceNumber", ComponentType.Label);
                            itemUid.Value = new ActionResult(Tax.fiscalId);
                            itemUid.Title = new AdvObjectPart("کد سازمان");

                            // Add Status
                            itemUid = Page.Items.Add("status", ComponentType.Label);
                            itemUid.Value = new ActionResult(Tax.status);
                            itemUid.Title = new AdvObjectPart("وضعیت");

                            // Success Response
                            AdvObjectItem Response = Page.Items.Add("Message", ComponentType.Grid);
                            Response.Items = new AdvObjectItems();
                            Response.Title = new AdvObjectPart(User.Title(Titles.Response));

                            // Show Log
                            JsonList Logs = new JsonObject();
                            string Message = "";

                            // Show Log Response
                            if (Tax.data != null && Tax.data.Count > 0)
                            {
                                // The null-and-count test above leaves the grid and log list empty
                                // when the data list is absent or empty. The error and warning
                                // blocks below follow the same rule.
                                foreach (TaxCollectorINQUIRYDataModel item in Tax.data)
                                {
                                    AdvObjectItem TaxMessage = Response.Items.Add(item.code, ComponentType.Label);
                                    TaxMessage.Value = new ActionResult(item.msg);
                                    TaxMessage.Title = new AdvObjectPart(item.code);
                                    // This second assignment replaces the code title, so each data
                                    // label ends up titled with item.status.
                                    TaxMessage.Title = new AdvObjectPart(item.status);

                                    // Messages are joined with a trailing pipe, so first and
                                    // second give first|second|.
                                    Message = Message + item.msg + "|";
                                    JsonItem Json = Logs.Append("", "");
                                    Json.Type = DataType.Object;
                                    Json.Items = new JsonObject();
                                    Json.Items.Add("Code", item.code);
                                    Json.Items.Add("Message", item.msg);
                                    // Data and error log entries carry Status; the warning entries
                                    // below carry only Code and Message.
                                    Json.Items.Add("Status", item.status);
                                }
                            }

                            // Error Response
                            AdvObjectItem Error = Page.Items.Add("Error", ComponentType.Grid);
                            Error.Items = new AdvObjectItems();
                            Error.Title = new AdvObjectPart(User.Title(Titles.Error));

                            // Show Log
                            JsonList Errors = new JsonObject();
                            string ErrorMessage = "";

                            // Show Log Response
                            if (Tax.error != null && Tax.error.Count > 0)
                            {
                                foreach (TaxCollectorINQUIRYDataModel item in Tax.error)
                                {
                                    AdvObjectItem TaxMessage = Error.Items.Add(item.code, ComponentType.Label);
                                    TaxMessage.Value = new ActionResult(item.msg);
                                    TaxMessage.Title = new AdvObjectPart(item.code);

                                    ErrorMessage = ErrorMessage + item.msg + "|";
                                    JsonItem Json = Errors.Append("", "");
                                    Json.Type = DataType.Object;
                                    Json.Items = new JsonObject();
                                    Json.Items.Add("Code", item.code);
                                    Json.Items.Add("Message", item.msg);
                                    Json.Items.Add("Status", item.status);
                                }
                            }

                            // Warning Response
                            AdvObjectItem Warning = Page.Items.Add("Warning", ComponentType.Grid);
                            Warning.Items = new AdvObjectItems();
                            Warning.Title = new AdvObjectPart(User.Title(Titles.Warning));

                            // Show Log
                            JsonList Warnings = new JsonObject();
                            string WarningMessage = "";

                            // Show Log Response
                            if (Tax.warning != null && Tax.warning.Count > 0)
                            {
                                foreach (TaxCollectorINQUIRYDataModel item in Tax.warning)
                                {
                                    AdvObjectItem TaxMessage = Warning.Items.Add(item.code, ComponentType.Label);
                                    TaxMessage.Value = new ActionResult(item.msg);
                                    TaxMessage.Title = new AdvObjectPart(item.code);

                                    WarningMessage = WarningMessage + item.msg + "|";
                                    JsonItem Json = Warnings.Append("", "");
                                    Json.Type = DataType.Object;
                                    Json.Items = new JsonObject();
                                    Json.Items.Add("Code", item.code);
                                    Json.Items.Add("Message", item.msg);
                                }
                            }

                            // Called inside the loop, so each result is logged with its own
                            // isSuccess value and the three log lists built for it.
                            LoadInvoice.Message(User, RunOption, BaseDetail["InvoiceId"].ToString(), BaseDetail["InvoiceLogId"].ToString(),
                                isSuccess, Logs, Errors, Warnings);

                            AdvObjectItem CloseButton = Page.Items.Add("close", ComponentType.Button);
                            CloseButton.Title = new AdvObjectPart(User.Title(Titles.Close));
                            CloseButton.Ultra = new HtmlUltra("click(close(all));");

                        }

                        // Added after the loop, so the raw response tab comes last, after one tab
                        // per result.
                        AdvObjectItem ResponsePage = Tablist.Items.Add("divResponse", ComponentType.Page);
                        ResponsePage.Items = new AdvObjectItems();
                        ResponsePage.Title = new AdvObjectPart(User.Title(Titles.Output));

                        AdvObjectItem ResponseText = ResponsePage.Items.Add("Response", ComponentType.Label);
                        ResponseText.Title = new AdvObjectPart("Response");
                        ResponseText.Value = new ActionResult(CheckTask.Result.Response);

                        AdvObjectItem Close = ResponsePage.Items.Add("close", ComponentType.Button);
                        Close.Title = new AdvObjectPart(User.Title(Titles.Close));
                        Close.Ultra = new HtmlUltra("click(close(all));");

                        return ElementCompiler.Compile(User, RunOption, Tablist, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
                else
                    return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, CheckTask.Result.erorr), BaseDetail);
            }
            return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.TransactionIsNull)), BaseDetail);
        }
        return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry)), BaseDetail);
    }
    /// <summary>
    /// Inquires by a single reference number wrapped in a one-element array, using a token from
    /// Token.
    /// </summary>
    public async Task<TaxCollectorINQUIRYResponseModel> Check2(AdvUser User, RunOption RunOption, BusinessTax Business, Parameters BaseDetail, string ReferenceNumber)
    {
        FunctionResult BusinessToken = Token(User, RunOption, BaseDetail);
        if (BusinessToken.ResultType == ResultType.OK)
            return await txHelper(Business).INQUIRY_BY_REFERENCE_NUMBER(User, RunOption, BusinessToken.ToString(), new string[] { ReferenceNumber });
        else
            return new TaxCollectorINQUIRYResponseModel(string.Empty) { erorr = BusinessToken.ToString(), success = false };
    }
    /// <summary>
    /// Inquires over a date range read from the StartDate and EndDate parameters and returns an OK
    /// result with one uid, reference number and fiscal id line per result. The Start page's verify
    /// button sends startDate and endDate query values covering the last 30 days. On success the
    /// result is returned raw; failures go through ShowResult.
    /// </summary>
    public ActionResult VerifyTax(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            Task<TaxCollectorINQUIRYResponseModel> CheckTask = Verify(User, RunOption, Business, BaseDetail, BaseDetail["StartDate"].ToString(), BaseDetail["EndDate"].ToString());
            if (CheckTask != null && CheckTask.Result != null)
            {
                if (CheckTask.Result.success)
                {
                    ActionResult ar = new ActionResult(ResultType.OK);
                    foreach (TaxCollectorINQUIRYModel Tax in CheckTask.Result.result)
                    {
                        // Show Message
                        ar.Append("itemId:" + Tax.uid + " referenceNumber:" + Tax.referenceNumber + " fiscalId:" + Tax.fiscalId);
                    }
                    return ar;
                }
                else
                    return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, CheckTask.Result.erorr), BaseDetail);
            }
            return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.TransactionIsNull)), BaseDetail);
        }
        return ShowResult(User, RunOption, new ActionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry)), BaseDetail);
    }
    /// <summary>
    /// Passes the two date strings to INQUIRY_BY_TIME_RANGE unchanged, with a token from Token.
    /// </summary>
    public async Task<TaxCollectorINQUIRYResponseModel> Verify(AdvUser User, RunOption RunOption, BusinessTax Business, Parameters BaseDetail,
        string startDate, string endDate)
    {
        FunctionResult BusinessToken = Token(User, RunOption, BaseDetail);
        if (BusinessToken.ResultType == ResultType.OK)
            return await txHelper(Business).INQUIRY_BY_TIME_RANGE(User, RunOption, BusinessToken.ToString(),
                startDate, endDate);
        else
            return new TaxCollectorINQUIRYResponseModel(string.Empty) { erorr = BusinessToken.ToString(), success = false };
    }
    /// <summary>
    /// Builds a tax id from the InvoiceIndatim date and InvoiceInno number in the request, using
    /// the current business's code. A missing value, or one that fails to parse as a DateTime or
    /// long, gives ParameterIsNull. No business entry gives InformationNotFoundRetry. GetTaxId does
    /// the same from a stored invoice row.
    /// </summary>
    public ActionResult GenerateTaxId(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (CheckBusiness(User, RunOption, out BusinessTax Business))
        {
            if (BaseDetail.IsNullOrEmpty("InvoiceIndatim") || BaseDetail.IsNullOrEmpty("InvoiceInno"))
                return new ActionResult(ResultType.UnknownError, User.Message(Messages.ParameterIsNull));

            // Generate Tax Id
            if (DateTime.TryParse(BaseDetail["InvoiceIndatim"].ToString(), out DateTime indatim) &&
                long.TryParse(BaseDetail["InvoiceInno"].ToString(), out long inno))
                return new ActionResult(TaxCollectorHelper.GenerateTaxId(Business.BusinessCode, inno, indatim));

            // Reached when either parse fails; it reuses the missing-parameter message.
            return new ActionResult(ResultType.UnknownError, User.Message(Messages.ParameterIsNull));
        }
        return new ActionResult(ResultType.UnknownError, User.Message(Messages.InformationNotFoundRetry));
    }
}
