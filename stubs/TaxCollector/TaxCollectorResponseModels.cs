// Stand-in for the tax authority's client library (namespace TaxCollector), which no package serves:
// own code written from the IranTax plugin's calls, only the members it uses. It sends real signed
// HTTP requests to the address the IranTaxServer setting names; it is not checked against the real server.
using System.Collections.Generic;

namespace TaxCollector
{
    /// <summary>
    /// What every call of TaxCollectorHelper returns: success, the error (the service's numeric
    /// error code where it gives one, else its message) and the raw response text.
    /// </summary>
    public class TaxCollectorResponseModel
    {
        public TaxCollectorResponseModel(string Response)
        {
            this.Response = Response;
        }
        public bool success { get; set; }
        public string erorr { get; set; }
        public string Response { get; set; }
    }

    public class TaxCollectorGetTokenResponseModel : TaxCollectorResponseModel
    {
        public TaxCollectorGetTokenResponseModel(string Response) : base(Response) { }
        public string token { get; set; }
        /// <summary>
        /// Expiry of the token as a file time (DateTime.ToFileTime), the unit IranTax compares.
        /// </summary>
        public long expiresIn { get; set; }
    }

    public class TaxCollectorGetServerInformationResponseModel : TaxCollectorResponseModel
    {
        public TaxCollectorGetServerInformationResponseModel(string Response) : base(Response) { }
        public string serverTime { get; set; }
        public string publicKeys_key { get; set; }
        public string publicKeys_id { get; set; }
    }

    public class TaxCollectorENQUEUEResponseModel : TaxCollectorResponseModel
    {
        public TaxCollectorENQUEUEResponseModel(string Response) : base(Response) { }
        public string referenceNumber { get; set; }
    }

    public class TaxCollectorGetFisicalResponseModel : TaxCollectorResponseModel
    {
        public TaxCollectorGetFisicalResponseModel(string Response) : base(Response) { }
        public string fiscalStatus { get; set; }
        public string economicCode { get; set; }
    }

    public class TaxCollectorGetEconomicCodeInformationResponseModel : TaxCollectorResponseModel
    {
        public TaxCollectorGetEconomicCodeInformationResponseModel(string Response) : base(Response) { }
        public string nameTrade { get; set; }
        public string taxpayerStatus { get; set; }
        public string taxpayerType { get; set; }
        public string postalcodeTaxpayer { get; set; }
        public string addressTaxpayer { get; set; }
    }

    public class TaxCollectorGetServiceStuffListResponseModel : TaxCollectorResponseModel
    {
        public TaxCollectorGetServiceStuffListResponseModel(string Response) : base(Response) { }
        public List<ServiceStuffModel> result { get; set; } = new List<ServiceStuffModel>();
    }

    public class ServiceStuffModel
    {
        public string itemId { get; set; }
        public double? tax { get; set; }
    }

    public class TaxCollectorINQUIRYResponseModel : TaxCollectorResponseModel
    {
        public TaxCollectorINQUIRYResponseModel(string Response) : base(Response) { }
        public List<TaxCollectorINQUIRYModel> result { get; set; } = new List<TaxCollectorINQUIRYModel>();
    }

    /// <summary>
    /// One inquiry result. The three lists are never null: data holds the result's own values,
    /// error and warning the service's messages.
    /// </summary>
    public class TaxCollectorINQUIRYModel
    {
        public string uid { get; set; }
        public string referenceNumber { get; set; }
        public string fiscalId { get; set; }
        public string status { get; set; }
        public List<TaxCollectorINQUIRYDataModel> data { get; set; } = new List<TaxCollectorINQUIRYDataModel>();
        public List<TaxCollectorINQUIRYDataModel> error { get; set; } = new List<TaxCollectorINQUIRYDataModel>();
        public List<TaxCollectorINQUIRYDataModel> warning { get; set; } = new List<TaxCollectorINQUIRYDataModel>();
    }

    public class TaxCollectorINQUIRYDataModel
    {
        public string code { get; set; }
        public string msg { get; set; }
        public string status { get; set; }
    }

    public class TaxCollectorUIDModel
    {
        public TaxCollectorUIDModel(string Uid, string FiscalId)
        {
            uid = Uid;
            fiscalId = FiscalId;
        }
        public string uid { get; set; }
        public string fiscalId { get; set; }
    }
}
