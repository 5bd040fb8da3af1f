/*
 * Reads an invoice, its line items and its payments from the database through stored procedures,
 * maps them into the tax-collector invoice model, and records each submission attempt in an
 * invoice log. Load fills the header field by field and derives the tax id. It writes that id back
 * to the Invoices table when the stored one differs, then calls LoadItems and LoadPayment to fill
 * the body and the payments. Send inserts a log row, and Save, Error and Message update a log row
 * chosen by InvoiceLogId with a success, error or message status. SumItem totals one named amount
 * across a loaded body, and every query adds BusinessId only when FileName.SelectBusiness is set.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Security.Cryptography;
using TaxCollector;

namespace BusinessRoot.taxCollector
{
    /// <summary>
    /// Holds no state: every member is static and opens its own SqlOption, so calls share nothing
    /// except the database rows they read and write.
    /// </summary>
    public class LoadInvoice
    {
        /// <summary>
        /// Returns null when Sp_SelectInvoice yields no row, and reads only the first row
        /// otherwise. Header, body and payments are filled only when InvoiceIndatim parses as a
        /// date and InvoiceInno parses as a long. If either parse fails, the caller gets a model
        /// whose header is freshly constructed but unfilled, and whose body and payments are never
        /// assigned.
        /// </summary>
        public static TaxCollectorInvoiceModel Load(AdvUser User, RunOption RunOption, string UserName, string InvoiceId)
        {
            using (SqlOption sqlOption = new SqlOption(SqlSource.Default))
            {
                using (JsonObject jsonObject = new JsonObject())
                {
                    // BusinessId is sent only in business-scoped mode; InvoiceId is always sent
                    // and typed as a number for the procedure.
                    if (FileName.SelectBusiness)
                        jsonObject.Add("BusinessId", User.Business(RunOption).BusinessId, FieldType.Number);
                    jsonObject.Add("InvoiceId", InvoiceId, FieldType.Number);
                    // The reader stays open for the whole block, so every column read and the
                    // tax-id write-back below run before it is disposed, all on the same
                    // sqlOption.
                    using (AdvData data = User.Program(RunOption).Query(User, RunOption).ExecPro(User, RunOption, sqlOption, FileName.ProgramSchema + "Sp_SelectInvoice", jsonObject))
                    {
                        if (data.Read())
                        {
                            TaxCollectorInvoiceModel taxCollectorInvoice = new TaxCollectorInvoiceModel();
                            taxCollectorInvoice.header = new TaxCollectorInvoiceHeaderModel();

                            DateTime indatim;
                            long inno;
                            // Both parses gate everything after them. A date string that
                            // DateTime.TryParse rejects, or a serial such as "12a", skips the
                            // whole mapping.
                            if (DateTime.TryParse(data["InvoiceIndatim"].ToString(), out indatim))
                                if (long.TryParse(data["InvoiceInno"].ToString(), out inno))
                                {
                                    // A parsed DateTime usually has Unspecified kind, which
                                    // DateTimeOffset treats as local time, so the epoch
                                    // milliseconds depend on the server's zone. For example,
                                    // midnight on a machine at +03:30 yields 3.5 hours (12,600,000
                                    // ms) less than midnight UTC.
                                    taxCollectorInvoice.header.indatim = new DateTimeOffset(indatim).ToUnixTimeMilliseconds();

                                    // The tax id is computed from UserName, the numeric serial and
                                    // the parsed issue date. It is compared below as text against
                                    // the stored column.
                                    var TaxId = TaxCollectorHelper.GenerateTaxId(UserName, inno, indatim);
                                    // The row is updated only when the stored id is empty or
                                    // differs from the computed one, so loading an unchanged
                                    // invoice again issues no write. The update is keyed on
                                    // InvoiceId.
                                    if (data.IsNullOrEmpty("InvoiceTaxId") || data["InvoiceTaxId"].ToString() != TaxId)
                                        using (JsonObject updateObject = new JsonObject())
                                        {
                                            updateObject.Add("InvoiceId", InvoiceId, FieldType.String);
                                            updateObject.Add("InvoiceTaxId", TaxId);

                                            User.Program(RunOption).Query(User, RunOption).ProUpdate(User, RunOption, sqlOption, FileName.ProgramSchema + "Invoices", updateObject, "InvoiceId");
                                        }
                                    // The header always carries the freshly computed id, never the
                                    // stored column value, whether or not the write-back ran.
                                    taxCollectorInvoice.header.taxid = TaxId;
                                    int inty;
                                    // A missing, unparsable, zero or negative type falls back to
                                    // the B1 member of InvoiceType. So "0", "" and "-2" all give
                                    // that default, while "2" is kept.
                                    if (!data.IsNullOrEmpty("InvoiceInty") && int.TryParse(data["InvoiceInty"].ToString(), out inty) && inty > 0)
                                        taxCollectorInvoice.header.inty = inty;
                                    else
                                        taxCollectorInvoice.header.inty = (int)TaxCollectorInvoiceEnumModel.InvoiceType.نوع_فاکتور_اصلی_B1;

                                    // The serial is parsed again here and rendered as lowercase
                                    // hexadecimal, left-padded with zeros to at least 10
                                    // characters. For example, 255 gives "ff" and then
                                    // "00000000ff". PadLeft never truncates, so a value needing
                                    // more than 10 hex digits keeps its full length.
                                    long noBase;
                                    if (long.TryParse(data["InvoiceInno"].ToString(), out noBase))
                                    {
                                        string hexadecimalString = Convert.ToString(noBase, 16);
                                        taxCollectorInvoice.header.inno = hexadecimalString.PadLeft(10, '0');
                                    }
                                    // Optional text columns all follow this pattern: a null or
                                    // empty value becomes null rather than an empty string, and
                                    // any other value is copied as its text.
                                    if (!data.IsNullOrEmpty("InvoiceIrtaxid"))
                                        taxCollectorInvoice.header.irtaxid = data["InvoiceIrtaxid"].ToString();
                                    else
                                        taxCollectorInvoice.header.irtaxid = null;
                                    int inp;
                                    // Zero, negative or unparsable pattern values fall back to the
                                    // InvoicePattern default member, just as the type does above.
                                    if (int.TryParse(data["InvoiceInp"].ToString(), out inp) && inp > 0)
                                        taxCollectorInvoice.header.inp = inp;
                                    else
                                        taxCollectorInvoice.header.inp = (int)TaxCollectorInvoiceEnumModel.InvoicePattern.الگوی_فروش_عادی;
                                    int ins;
                                    // The subject uses the same rule: values of 1 or more are
                                    // kept, and anything else becomes the InvoiceSubject default
                                    // member.
                                    if (int.TryParse(data["InvoiceIns"].ToString(), out ins) && ins > 0)
                                        taxCollectorInvoice.header.ins = ins;
                                    else
                                        taxCollectorInvoice.header.ins = (int)TaxCollectorInvoiceEnumModel.InvoiceSubject.عملیات_ارزش_افزوده_ʹʹ1ʹʹ;
                                    if (!data.IsNullOrEmpty("InvoiceTins"))
                                        taxCollectorInvoice.header.tins = data["InvoiceTins"].ToString();
                                    else
                                        taxCollectorInvoice.header.tins = null;
                                    int tob;
                                    // The buyer type uses the same positive-or-default rule, with
                                    // the BuyerVersion default member.
                                    if (int.TryParse(data["InvoiceTob"].ToString(), out tob) && tob > 0)
                                        taxCollectorInvoice.header.tob = tob;
                                    else
                                        taxCollectorInvoice.header.tob = (int)TaxCollectorInvoiceEnumModel.BuyerVersion.فروشنده;
                                    if (!data.IsNullOrEmpty("InvoiceBid"))
                                        taxCollectorInvoice.header.bid = data["InvoiceBid"].ToString();
                                    else
                                        taxCollectorInvoice.header.bid = null;
                                    if (!data.IsNullOrEmpty("InvoiceTinb"))
                                        taxCollectorInvoice.header.tinb = data["InvoiceTinb"].ToString();
                                    else
                                        taxCollectorInvoice.header.tinb = null;
                                    if (!data.IsNullOrEmpty("InvoiceSbc"))
                                        taxCollectorInvoice.header.sbc = data["InvoiceSbc"].ToString();
                                    else
                                        taxCollectorInvoice.header.sbc = null;
                                    if (!data.IsNullOrEmpty("InvoiceBpc"))
                                        taxCollectorInvoice.header.bpc = data["InvoiceBpc"].ToString();
                                    else
                                        taxCollectorInvoice.header.bpc = null;
                                    if (!data.IsNullOrEmpty("InvoiceBbc"))
                                        taxCollectorInvoice.header.bbc = data["InvoiceBbc"].ToString();
                                    else
                                        taxCollectorInvoice.header.bbc = null;
                                    int ft;
                                    // Unlike the coded fields above, a non-positive or unparsable
                                    // value here leaves the field null instead of choosing a
                                    // default.
                                    if (int.TryParse(data["InvoiceFt"].ToString(), out ft) && ft > 0)
                                        taxCollectorInvoice.header.ft = ft;
                                    else
                                        taxCollectorInvoice.header.ft = null;
                                    if (!data.IsNullOrEmpty("InvoiceBpn"))
                                        taxCollectorInvoice.header.bpn = data["InvoiceBpn"].ToString();
                                    else
                                        taxCollectorInvoice.header.bpn = null;
                                    if (!data.IsNullOrEmpty("InvoiceScln"))
                                        taxCollectorInvoice.header.scln = data["InvoiceScln"].ToString();
                                    else
                                        taxCollectorInvoice.header.scln = null;
                                    if (!data.IsNullOrEmpty("InvoiceScc"))
                                        taxCollectorInvoice.header.scc = data["InvoiceScc"].ToString();
                                    else
                                        taxCollectorInvoice.header.scc = null;
                                    if (!data.IsNullOrEmpty("InvoiceCrn"))
                                        taxCollectorInvoice.header.crn = data["InvoiceCrn"].ToString();
                                    else
                                        taxCollectorInvoice.header.crn = null;
                                    if (!data.IsNullOrEmpty("InvoiceBillid"))
                                        taxCollectorInvoice.header.billid = data["InvoiceBillid"].ToString();
                                    else
                                        taxCollectorInvoice.header.billid = null;
                                    double tprdis;
                                    // The header amounts accept any value that double.TryParse
                                    // takes, including zero and negatives. Text it rejects, such
                                    // as an empty value, becomes null. Parsing uses the current
                                    // culture, so the decimal separator that is accepted depends
                                    // on the thread's culture settings.
                                    if (double.TryParse(data["InvoiceTprdis"].ToString(), out tprdis))
                                        taxCollectorInvoice.header.tprdis = tprdis;
                                    else
                                        taxCollectorInvoice.header.tprdis = null;
                                    double tdis;
                                    if (double.TryParse(data["InvoiceTdis"].ToString(), out tdis))
                                        taxCollectorInvoice.header.tdis = tdis;
                                    else
                                        taxCollectorInvoice.header.tdis = null;
                                    double tadis;
                                    if (double.TryParse(data["InvoiceTadis"].ToString(), out tadis))
                                        taxCollectorInvoice.header.tadis = tadis;
                                    else
                                        taxCollectorInvoice.header.tadis = null;
                                    double tvam;
                                    if (double.TryParse(data["InvoiceTvam"].ToString(), out tvam))
                                        taxCollectorInvoice.header.tvam = tvam;
                                    else
                                        taxCollectorInvoice.header.tvam = null;
                                    double todam;
                                    if (double.TryParse(data["InvoiceTodam"].ToString(), out todam))
                                        taxCollectorInvoice.header.todam = todam;
                                    else
                                        taxCollectorInvoice.header.todam = null;
                                    double tbill;
                                    if (double.TryParse(data["InvoiceTbill"].ToString(), out tbill))
                                        taxCollectorInvoice.header.tbill = tbill;
                                    else
                                        taxCollectorInvoice.header.tbill = null;
                                    double tonw;
                                    if (double.TryParse(data["Invoicetonw"].ToString(), out tonw))
                                        taxCollectorInvoice.header.tonw = tonw;
                                    else
                                        taxCollectorInvoice.header.tonw = null;

                                    int setm;
                                    // The settlement method follows the positive-or-default rule,
                                    // falling back to the CashType default member when the value
                                    // is missing, zero or negative.
                                    if (int.TryParse(data["InvoiceSetm"].ToString(), out setm) && setm > 0)
                                        taxCollectorInvoice.header.setm = setm;
                                    else
                                        taxCollectorInvoice.header.setm = (int)TaxCollectorInvoiceEnumModel.CashType.نقدی;
                                    double cap;
                                    // The remaining header amounts revert to the plain
                                    // parse-or-null rule, keeping zero and negative values as they
                                    // are.
                                    if (double.TryParse(data["InvoiceCap"].ToString(), out cap))
                                        taxCollectorInvoice.header.cap = cap;
                                    else
                                        taxCollectorInvoice.header.cap = null;
                                    double insp;
                                    if (double.TryParse(data["InvoiceInsp"].ToString(), out insp))
                                        taxCollectorInvoice.header.insp = insp;
                                    else
                                        taxCollectorInvoice.header.insp = null;
                                    double tvop;
                                    if (double.TryParse(data["InvoiceTvop"].ToString(), out tvop))
                                        taxCollectorInvoice.header.tvop = tvop;
                                    else
                                        taxCollectorInvoice.header.tvop = null;
                                    double tax17;
                                    if (double.TryParse(data["InvoiceTax17"].ToString(), out tax17))
                                        taxCollectorInvoice.header.tax17 = tax17;
                                    else
                                        taxCollectorInvoice.header.tax17 = null;

                                    // Body and payments come from two further queries, each
                                    // opening its own SqlOption. They run only on the
                                    // successful-parse path, after the header is complete.
                                    taxCollectorInvoice.body = LoadItems(User, RunOption, InvoiceId);
                                    taxCollectorInvoice.payments = LoadPayment(User, RunOption, InvoiceId);
                                }
                            // This is reached with a partially filled model when the date or
                            // serial failed to parse, so callers cannot rely on a non-null result
                            // having a body.
                            return taxCollectorInvoice;
                        }
                        return null;
                    }
                }
            }
        }

       
        /// <summary>
        /// Returns one body model per row of Sp_SelectInvoiceItem, in the order the procedure
        /// yields them. If there are no rows it returns an empty list, never null. It takes the
        /// same BusinessId and InvoiceId parameters as Load.
        /// </summary>
        public static List<TaxCollectorInvoiceBodyModel> LoadItems(AdvUser User, RunOption RunOption, string InvoiceId)
        {
            List<TaxCollectorInvoiceBodyModel> taxCollectorInvoiceBodies = new List<TaxCollectorInvoiceBodyModel>();
            using (SqlOption sqlOption = new SqlOption(SqlSource.Default))
            {
                using (JsonObject jsonObject = new JsonObject())
                {
                    if (FileName.SelectBusiness)
                        jsonObject.Add("BusinessId", User.Business(RunOption).BusinessId, FieldType.Number);
                    jsonObject.Add("InvoiceId", InvoiceId, FieldType.Number);
                    using (AdvData data = User.Program(RunOption).Query(User, RunOption).ExecPro(User, RunOption, sqlOption, FileName.ProgramSchema + "Sp_SelectInvoiceItem", jsonObject))
                    {
                        while (data.Read())
                        {
                            TaxCollectorInvoiceBodyModel taxCollectorInvoiceBody = new TaxCollectorInvoiceBodyModel();
                            // The service id is copied as text with no empty check, so an empty
                            // column stays an empty string instead of becoming null.
                            taxCollectorInvoiceBody.sstid = data["ItemSstid"].ToString();
                            if (!data.IsNullOrEmpty("ItemSstt"))
                                taxCollectorInvoiceBody.sstt = data["ItemSstt"].ToString();
                            else
                                taxCollectorInvoiceBody.sstt = null;
                            double am;
                            // When am fails to parse, the field keeps whatever value the model
                            // gives it on construction rather than being set to null. The nw and
                            // fee fields below behave the same way.
                            if (double.TryParse(data["ItemAm"].ToString(), out am))
                                taxCollectorInvoiceBody.am = am;
                            if (!data.IsNullOrEmpty("ItemMu"))
                                taxCollectorInvoiceBody.mu = data["ItemMu"].ToString();
                            else
                                taxCollectorInvoiceBody.mu = null;
                            double nw;
                            if (!data.IsNullOrEmpty("ItemNw") && double.TryParse(data["ItemNw"].ToString(), out nw))
                                taxCollectorInvoiceBody.nw = nw;
                            double fee;
                            if (!data.IsNullOrEmpty("ItemFee") && double.TryParse(data["ItemFee"].ToString(), out fee))
                                taxCollectorInvoiceBody.fee = fee;
                            if (!data.IsNullOrEmpty("ItemCut"))
                                taxCollectorInvoiceBody.cut = data["ItemCut"].ToString();
                            else
                                taxCollectorInvoiceBody.cut = null;
                            double cfee;
                            // Fee in currency, exchange rate and the two ssrv/sscv values must be
                            // strictly positive. So "0" or "-1" becomes null, while "12.5" is kept
                            // as 12.5.
                            if (!data.IsNullOrEmpty("ItemCfee") && double.TryParse(data["ItemCfee"].ToString(), out cfee) && cfee > 0)
                                taxCollectorInvoiceBody.cfee = cfee;
                            else
                                taxCollectorInvoiceBody.cfee = null;
                            double exr;
                            if (!data.IsNullOrEmpty("ItemExr") && double.TryParse(data["ItemExr"].ToString(), out exr) && exr > 0)
                                taxCollectorInvoiceBody.exr = exr;
                            else
                                taxCollectorInvoiceBody.exr = null;
                            double ssrv;
                            if (!data.IsNullOrEmpty("ItemSsrv") && double.TryParse(data["ItemSsrv"].ToString(), out ssrv) && ssrv > 0)
                                taxCollectorInvoiceBody.ssrv = ssrv;
                            else
                                taxCollectorInvoiceBody.ssrv = null;
                            double sscv;
                            if (!data.IsNullOrEmpty("ItemSscv") && double.TryParse(data["ItemSscv"].ToString(), out sscv) && sscv > 0)
                                taxCollectorInvoiceBody.sscv = sscv;
                            else
                                taxCollectorInvoiceBody.sscv = null;
                            double prdis;
                            // Unlike the four fields above, the pre-discount amount accepts zero
                            // and negatives and becomes null only when empty or unparsable.
                            if (!data.IsNullOrEmpty("ItemPrdis") && double.TryParse(data["ItemPrdis"].ToString(), out prdis))
                                taxCollectorInvoiceBody.prdis = prdis;
                            else
                                taxCollectorInvoiceBody.prdis = null;
                            double dis;
                            // From here on, each amount is kept on any successful parse and set to
                            // null otherwise, with no sign check.
                            if (double.TryParse(data["ItemDis"].ToString(), out dis))
                                taxCollectorInvoiceBody.dis = dis;
                            else
                                taxCollectorInvoiceBody.dis = null;
                            double adis;
                            if (double.TryParse(data["ItemAdis"].ToString(), out adis))
                                taxCollectorInvoiceBody.adis = adis;
                            else
                                taxCollectorInvoiceBody.adis = null;
                            double vra;
                            if (double.TryParse(data["ItemVra"].ToString(), out vra))
                                taxCollectorInvoiceBody.vra = vra;
                            else
                                taxCollectorInvoiceBody.vra = null;
                            double vam;
                            if (double.TryParse(data["ItemVam"].ToString(), out vam))
                                taxCollectorInvoiceBody.vam = vam;
                            else
                                taxCollectorInvoiceBody.vam = null;
                            // The text columns in the item rows use the same empty-to-null rule as
                            // the header strings.
                            if (!data.IsNullOrEmpty("ItemOdt"))
                                taxCollectorInvoiceBody.odt = data["ItemOdt"].ToString();
                            else
                                taxCollectorInvoiceBody.odt = null;
                            double odr;
                            if (double.TryParse(data["ItemOdr"].ToString(), out odr))
                                taxCollectorInvoiceBody.odr = odr;
                            else
                                taxCollectorInvoiceBody.odr = null;
                            double odam;
                            if (double.TryParse(data["ItemOdam"].ToString(), out odam))
                                taxCollectorInvoiceBody.odam = odam;
                            else
                                taxCollectorInvoiceBody.odam = null;
                            if (!data.IsNullOrEmpty("ItemOlt"))
                                taxCollectorInvoiceBody.olt = data["ItemOlt"].ToString();
                            else
                                taxCollectorInvoiceBody.olt = null;
                            double olr;
                            if (double.TryParse(data["ItemOlr"].ToString(), out olr))
                                taxCollectorInvoiceBody.olr = olr;
                            else
                                taxCollectorInvoiceBody.olr = null;
                            double olam;
                            if (double.TryParse(data["ItemOlam"].ToString(), out olam))
                                taxCollectorInvoiceBody.olam = olam;
                            else
                                taxCollectorInvoiceBody.olam = null;
                            double consfee;
                            if (double.TryParse(data["ItemConsfee"].ToString(), out consfee))
                                taxCollectorInvoiceBody.consfee = consfee;
                            else
                                taxCollectorInvoiceBody.consfee = null;
                            double spro;
                            if (double.TryParse(data["ItemSpro"].ToString(), out spro))
                                taxCollectorInvoiceBody.spro = spro;
                            else
                                taxCollectorInvoiceBody.spro = null;
                            double bros;
                            if (double.TryParse(data["ItemBros"].ToString(), out bros))
                                taxCollectorInvoiceBody.bros = bros;
                            else
                                taxCollectorInvoiceBody.bros = null;
                            double tcpbs;
                            if (double.TryParse(data["ItemTcpbs"].ToString(), out tcpbs))
                                taxCollectorInvoiceBody.tcpbs = tcpbs;
                            else
                                taxCollectorInvoiceBody.tcpbs = null;
                            double cop;
                            if (double.TryParse(data["ItemCop"].ToString(), out cop))
                                taxCollectorInvoiceBody.cop = cop;
                            else
                                taxCollectorInvoiceBody.cop = null;
                            double vop;
                            if (double.TryParse(data["ItemVop"].ToString(), out vop))
                                taxCollectorInvoiceBody.vop = vop;
                            else
                                taxCollectorInvoiceBody.vop = null;
                            int bsrn;
                            // The integer parse rejects fractional text, so a column rendered as
                            // "3.0" leaves bsrn null, while "3" gives 3.
                            if (int.TryParse(data["ItemBsrn"].ToString(), out bsrn))
                                taxCollectorInvoiceBody.bsrn = bsrn;
                            else
                                taxCollectorInvoiceBody.bsrn = null;
                            double tsstam;
                            // The total amount is checked for emptiness before parsing, and any
                            // parsed value is kept, including zero.
                            if (!data.IsNullOrEmpty("ItemTsstam") && double.TryParse(data["ItemTsstam"].ToString(), out tsstam))
                                taxCollectorInvoiceBody.tsstam = tsstam;
                            else
                                taxCollectorInvoiceBody.tsstam = null;
                            // Each model is added once its row is fully mapped, so the list order
                            // matches the reader order.
                            taxCollectorInvoiceBodies.Add(taxCollectorInvoiceBody);
                        }
                    }
                }
            }
            return taxCollectorInvoiceBodies;
        }
        /// <summary>
        /// Returns one payment model per row of Sp_SelectInvoicePayment, or an empty list when
        /// there are none. Its query parameters match LoadItems.
        /// </summary>
        public static List<TaxCollectorInvoicePaymentsModel> LoadPayment(AdvUser User, RunOption RunOption, string InvoiceId)
        {
            List<TaxCollectorInvoicePaymentsModel> taxCollectorInvoicePayments = new List<TaxCollectorInvoicePaymentsModel>();
            using (SqlOption sqlOption = new SqlOption(SqlSource.Default))
            {
                using (JsonObject jsonObject = new JsonObject())
                {
                    if (FileName.SelectBusiness)
                        jsonObject.Add("BusinessId", User.Business(RunOption).BusinessId, FieldType.Number);
                    jsonObject.Add("InvoiceId", InvoiceId, FieldType.Number);
                    using (AdvData data = User.Program(RunOption).Query(User, RunOption).ExecPro(User, RunOption, sqlOption, FileName.ProgramSchema + "Sp_SelectInvoicePayment", jsonObject))
                    {
                        while (data.Read())
                        {
                            TaxCollectorInvoicePaymentsModel taxCollectorInvoicePayment = new TaxCollectorInvoicePaymentsModel();
                            // The payment text fields are copied directly with no empty-to-null
                            // conversion, unlike the header and item strings, so an empty column
                            // stays "".
                            taxCollectorInvoicePayment.iinn = data["PaymentIinn"].ToString();
                            taxCollectorInvoicePayment.acn = data["PaymentAcn"].ToString();
                            taxCollectorInvoicePayment.trmn = data["PaymentTrmn"].ToString();
                            long pmt;
                            // When the payment method, payment date or paid value fails to parse,
                            // the field is left at its constructed value instead of being set to
                            // null.
                            if (long.TryParse(data["PaymentPmt"].ToString(), out pmt))
                                taxCollectorInvoicePayment.pmt = pmt;
                            
                            taxCollectorInvoicePayment.trn = data["PaymentTrn"].ToString();
                            taxCollectorInvoicePayment.pcn = data["PaymentPcn"].ToString();
                            taxCollectorInvoicePayment.pid = data["PaymentPid"].ToString();
                            DateTime pdt;
                            if (DateTime.TryParse(data["PaymentPdt"].ToString(), out pdt))
                                taxCollectorInvoicePayment.pdt = new DateTimeOffset(pdt).ToUnixTimeMilliseconds();
                            double pv;
                            if (double.TryParse(data["PaymentPv"].ToString(), out pv))
                                taxCollectorInvoicePayment.pv = pv;
                            taxCollectorInvoicePayments.Add(taxCollectorInvoicePayment);
                        }
                    }
                }
            }
            return taxCollectorInvoicePayments;
        }
        /// <summary>
        /// Inserts a log row for one submission attempt through Sp_InsertInvoiceLog and returns its
        /// SqlResult. The generated code is also returned through the out parameter, so the caller
        /// holds the exact value that was stored.
        /// </summary>
        public static SqlResult Send(AdvUser User, RunOption RunOption, string InvoiceId, out string InvoiceCode)
        {
            using (SqlOption sqlOption = new SqlOption(SqlSource.Default))
            {
                using (JsonObject jsonObject = new JsonObject())
                {
                    // ToFileTime counts 100-nanosecond intervals from the Windows file-time epoch,
                    // so the code is a decimal string of about 18 digits taken from the current
                    // clock. It is assigned first, so the out parameter is set before any later
                    // line can throw.
                    InvoiceCode = DateTime.Now.ToFileTime().ToString();
                    if (FileName.SelectBusiness)
                        jsonObject.Add("BusinessId", User.Business(RunOption).BusinessId, FieldType.Number);
                    jsonObject.Add("InvoiceId", InvoiceId, FieldType.Number);
                    jsonObject.Add("InvoiceCode", InvoiceCode, FieldType.nVarChar);
                    // InvoiceSend is the current time formatted as a Jalali date in the user's
                    // zone. Save, Error and Message refresh it in the same way on each update.
                    jsonObject.Add("InvoiceSend", AdvDate.ToString(User.Zone, CalendarType.Jalali, DateTime.Now));

                    return User.Program(RunOption).Query(User, RunOption).ExecProScaler(User, RunOption, sqlOption, FileName.ProgramSchema + "Sp_InsertInvoiceLog", jsonObject);
                }
            }
        }
        /// <summary>
        /// Sets the log row given by InvoiceLogId to the success status and stores
        /// InvoiceReference, running Sp_UpdateInvoiceLog through RunPro instead of the scalar call
        /// that Send uses.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, string InvoiceLogId, string InvoiceReference)
        {
            using (SqlOption sqlOption = new SqlOption(SqlSource.Default))
            {
                using (JsonObject jsonObject = new JsonObject())
                {
                    jsonObject.Add("InvoiceLogId", InvoiceLogId, FieldType.String);
                    if (FileName.SelectBusiness)
                        jsonObject.Add("BusinessId", User.Business(RunOption).BusinessId, FieldType.Number);
                    jsonObject.Add("InvoiceStatus", (int)TaxCollectorInvoiceEnumModel.InvoicStatus.موفق, FieldType.Number);
                    jsonObject.Add("InvoiceReference", InvoiceReference, FieldType.nVarChar);
                    jsonObject.Add("InvoiceSend", AdvDate.ToString(User.Zone, CalendarType.Jalali, DateTime.Now));
                    
                    return User.Program(RunOption).Query(User, RunOption).RunPro(User, RunOption, sqlOption, FileName.ProgramSchema + "Sp_UpdateInvoiceLog", jsonObject);
                }
            }
        }

        /// <summary>
        /// Sets the log row given by InvoiceLogId to the error status and stores the message text
        /// through the same update procedure as Save.
        /// </summary>
        public static SqlResult Error(AdvUser User, RunOption RunOption, string InvoiceLogId, string Message)
        {
            using (SqlOption sqlOption = new SqlOption(SqlSource.Default))
            {
                using (JsonObject jsonObject = new JsonObject())
                {
                    jsonObject.Add("InvoiceLogId", InvoiceLogId, FieldType.String);
                    if (FileName.SelectBusiness)
                        jsonObject.Add("BusinessId", User.Business(RunOption).BusinessId, FieldType.Number);
                    jsonObject.Add("InvoiceStatus", (int)TaxCollectorInvoiceEnumModel.InvoicStatus.در_حال_خطا, FieldType.Number);
                    jsonObject.Add("InvoiceMessage", Message, FieldType.nVarChar);
                    jsonObject.Add("InvoiceSend", AdvDate.ToString(User.Zone, CalendarType.Jalali, DateTime.Now));

                    return User.Program(RunOption).Query(User, RunOption).RunPro(User, RunOption, sqlOption, FileName.ProgramSchema + "Sp_UpdateInvoiceLog", jsonObject);
                }
            }
        }

        /// <summary>
        /// Stores the message, error and warning lists on the log row as JSON text produced by
        /// DetailCompiler.SaveToJson, and sets a status derived from the token flag and the error
        /// count.
        /// </summary>
        public static SqlResult Message(AdvUser User, RunOption RunOption, string InvoiceId, string InvoiceLogId, bool TokenStatus, JsonList Message, JsonList Error, JsonList Warning)
        {
            using (SqlOption sqlOption = new SqlOption(SqlSource.Default))
            {
                using (JsonObject jsonObject = new JsonObject())
                {
                    jsonObject.Add("InvoiceLogId", InvoiceLogId).FieldType = FieldType.String;
                    if (FileName.SelectBusiness)
                        jsonObject.Add("BusinessId", User.Business(RunOption).BusinessId).FieldType = FieldType.Number;
                    jsonObject.Add("InvoiceMessage", DetailCompiler.SaveToJson(Message, DataType.Text)).FieldType = FieldType.nVarChar;
                    jsonObject.Add("InvoiceError", DetailCompiler.SaveToJson(Error, DataType.Text)).FieldType = FieldType.nVarChar;
                    jsonObject.Add("InvoiceWarning", DetailCompiler.SaveToJson(Warning, DataType.Text)).FieldType = FieldType.nVarChar;
                    // The row gets the successful-message status only when TokenStatus is true and
                    // the Error list is empty. For example, a valid token with one error entry
                    // still records the failed-message status, whatever the Message list holds.
                    if (TokenStatus && Error.Count == 0)
                        jsonObject.Add("InvoiceStatus", (int)TaxCollectorInvoiceEnumModel.InvoicStatus.پیام_موفق).FieldType = FieldType.Number;
                    else
                        jsonObject.Add("InvoiceStatus", (int)TaxCollectorInvoiceEnumModel.InvoicStatus.پیام_ناموفق).FieldType = FieldType.Number;
                    
                    return User.Program(RunOption).Query(User, RunOption).RunPro(User, RunOption, sqlOption, FileName.ProgramSchema + "Sp_UpdateInvoiceLog", jsonObject);
                }
            }
        }

        /// <summary>
        /// Sums one amount field across every item in invoice.body. The invoice must have its body
        /// assigned, for example by LoadItems through Load.
        /// </summary>
        public static double? SumItem(TaxCollectorInvoiceModel invoice, string ItemName)
        {
            // The total starts at zero rather than null, so an empty body, an unknown name or
            // all-null values return 0.
            double? TotalAmount = 0;
            foreach (var item in invoice.body)
            {
                // The name is lowered before matching, so "VAM" and "vam" select the same field. A
                // name matching no case adds nothing for any item.
                switch (ItemName.ToLower())
                {
                    case "prdis":
                        // Null item values are skipped rather than making the sum null. For
                        // example, dis values of 10, null and 5 give 15.
                        if (item.prdis != null)
                            TotalAmount += item.prdis;
                        break;
                    case "dis":
                        if (item.dis != null)
                            TotalAmount += item.dis;
                        break;
                    case "adis":
                        if (item.adis != null)
                            TotalAmount += item.adis;
                        break;
                    case "vam":
                        if (item.vam != null)
                            TotalAmount += item.vam;
                        break;
                    case "odam":
                        if (item.odam != null)
                            TotalAmount += item.odam;
                        break;
                    case "olam":
                        if (item.olam != null)
                            TotalAmount += item.olam;
                        break;
                    case "tsstam":
                        if (item.tsstam != null)
                            TotalAmount += item.tsstam;
                        break;
                }
            }
            return TotalAmount;
        }

        public static ActionMessage Validate(AdvUser user, RunOption runOption, TaxCollectorInvoiceModel invoice)
        {

            return new ActionMessage(ResultType.Success, Messages.اطلاعات_ثبت_شد);
        }
    }
}
