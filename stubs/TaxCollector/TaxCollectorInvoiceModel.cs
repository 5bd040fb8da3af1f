// Stand-in for the tax authority's client library (namespace TaxCollector), which no package serves:
// own code written from the IranTax plugin's calls, only the members it uses. It sends real signed
// HTTP requests to the address the IranTaxServer setting names; it is not checked against the real server.
using System.Collections.Generic;

namespace TaxCollector
{
    /// <summary>
    /// One invoice as the tax authority's system takes it: header, items (body) and payments. The
    /// field names are the system's own, so the model serialises to the packet's JSON as it is.
    /// </summary>
    public class TaxCollectorInvoiceModel
    {
        public TaxCollectorInvoiceHeaderModel header { get; set; }
        public List<TaxCollectorInvoiceBodyModel> body { get; set; }
        public List<TaxCollectorInvoicePaymentsModel> payments { get; set; }
    }

    public class TaxCollectorInvoiceHeaderModel
    {
        public string taxid { get; set; }
        public long indatim { get; set; }
        public int inty { get; set; }
        public string inno { get; set; }
        public string irtaxid { get; set; }
        public int inp { get; set; }
        public int ins { get; set; }
        public string tins { get; set; }
        public int tob { get; set; }
        public string bid { get; set; }
        public string tinb { get; set; }
        public string sbc { get; set; }
        public string bpc { get; set; }
        public string bbc { get; set; }
        public int? ft { get; set; }
        public string bpn { get; set; }
        public string scln { get; set; }
        public string scc { get; set; }
        public string crn { get; set; }
        public string billid { get; set; }
        public double? tprdis { get; set; }
        public double? tdis { get; set; }
        public double? tadis { get; set; }
        public double? tvam { get; set; }
        public double? todam { get; set; }
        public double? tbill { get; set; }
        public double? tonw { get; set; }
        public int setm { get; set; }
        public double? cap { get; set; }
        public double? insp { get; set; }
        public double? tvop { get; set; }
        public double? tax17 { get; set; }
    }

    public class TaxCollectorInvoiceBodyModel
    {
        public string sstid { get; set; }
        public string sstt { get; set; }
        public double? am { get; set; }
        public string mu { get; set; }
        public double? nw { get; set; }
        public double? fee { get; set; }
        public double? cfee { get; set; }
        public string cut { get; set; }
        public double? exr { get; set; }
        public double? ssrv { get; set; }
        public double? sscv { get; set; }
        public double? prdis { get; set; }
        public double? dis { get; set; }
        public double? adis { get; set; }
        public double? vra { get; set; }
        public double? vam { get; set; }
        public string odt { get; set; }
        public double? odr { get; set; }
        public double? odam { get; set; }
        public string olt { get; set; }
        public double? olr { get; set; }
        public double? olam { get; set; }
        public double? consfee { get; set; }
        public double? spro { get; set; }
        public double? bros { get; set; }
        public double? tcpbs { get; set; }
        public double? cop { get; set; }
        public double? vop { get; set; }
        public int? bsrn { get; set; }
        public double? tsstam { get; set; }
    }

    public class TaxCollectorInvoicePaymentsModel
    {
        public string iinn { get; set; }
        public string acn { get; set; }
        public string trmn { get; set; }
        public long? pmt { get; set; }
        public string trn { get; set; }
        public string pcn { get; set; }
        public string pid { get; set; }
        public long? pdt { get; set; }
        public double? pv { get; set; }
    }

    /// <summary>
    /// Codes of the tax system's invoice fields, and the status of an invoice log row. An invoice
    /// log row with status 0 is not sent yet.
    /// </summary>
    public class TaxCollectorInvoiceEnumModel
    {
        // inty
        public enum InvoiceType
        {
            نوع_فاکتور_اصلی_B1 = 1
        }
        // inp
        public enum InvoicePattern
        {
            الگوی_فروش_عادی = 1
        }
        // ins
        public enum InvoiceSubject
        {
            عملیات_ارزش_افزوده_ʹʹ1ʹʹ = 1
        }
        // tob
        public enum BuyerVersion
        {
            فروشنده = 1
        }
        // setm
        public enum CashType
        {
            نقدی = 1
        }
        // InvoiceStatus of the invoice log
        public enum InvoicStatus
        {
            موفق = 1,
            در_حال_خطا = 2,
            پیام_موفق = 3,
            پیام_ناموفق = 4
        }
    }
}
