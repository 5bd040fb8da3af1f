/// <summary>
/// Holds one business's tax-system settings: code, server, keys and token, with sandbox mode
/// derived from the server.
/// </summary>
public class BusinessTax
{
    private int BusinessId { get; set; }
    public BusinessTax(int BusinessId)
    {
        this.BusinessId = BusinessId;
    }
    public string BusinessCode = "";
    public string TaxServer = FileName.DefaultSite;
    public bool isSelf = true;
    public bool isSandBox
    {
        // Any address but this exact one counts as sandbox.
        get => TaxServer != "https://tp.tax.gov.ir/req/";
    }
    public string PrivateKey;
    public string serverPublicKey;
    public string encryptionKeyId;
    public string Token;
    public long TokenExpire;
}
