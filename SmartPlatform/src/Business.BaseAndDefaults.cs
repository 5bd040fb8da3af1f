/*
 * Holds the profile of one business and the per-language defaults. BusinessBase is filled field by
 * field from a DetailList, with the numeric keys parsed, or copied from another BusinessBase. The
 * DetailList route also chooses the connection strings, falling back to the application-wide one.
 * BusinessDefaults maps a language LCID to one BusinessDefault and returns null for a language it
 * does not hold.
 */
using System.Collections.Generic;
using System.Linq;

public class BusinessBase : AdvBase
{
    public int BusinessId { get; set; }
    public int ParentId { get; set; }
    /// <summary>
    /// Get-only, so only the constructors below can set it; it stays 0 when not supplied.
    /// </summary>
    public int LanguageId { get; }

    public bool BusinessCentral { get; set; }

    public string BusinessCode { get; set; }

    public string BusinessName { get; set; }
    public string BusinessTitle { get; set; }
    public string BusinessLogo { get; set; }
    public string BusinessWebsite { get; set; }
    public string BusinessEmail { get; set; }
    public string BusinessTaxId { get; set; }
    public string BusinessTel { get; set; }
    public string BusinessPost { get; set; }
    public string BusinessAddress { get; set; }
    public string BusinessDataBase { get; set; }

    public string BusinessDomain { get; set; }
    public string BusinessDirectory { get; set; }
    public int BusinessOrder { get; set; }
    public string BusinessConnection { get; set; }
    /// <summary>
    /// Starts empty and is overwritten only by the DetailList and copy constructors.
    /// </summary>
    public string ConnectionString { get; set; } = "";

    public string BusinessData { get; set; }
    public string ConnectionData { get; set; } = "";

    public BusinessBase()
    {

    }
    /// <summary>
    /// A null Data leaves every property at its default, including empty connection strings. Keys
    /// that yield null are skipped, and numbers that fail to parse leave the property at 0.
    /// </summary>
    public BusinessBase(DetailList Data)
    {
        if (Data != null)
        {
            if (Data["BusinessId"] != null)
            {
                if (int.TryParse(Data["BusinessId"].ToString(), out int Value)) BusinessId = Value;
            }
            if (Data["LanguageId"] != null)
            {
                if (int.TryParse(Data["LanguageId"].ToString(), out int Value)) LanguageId = Value;
            }
            if (Data["BusinessCentral"] != null)
            {
                BusinessCentral = Code.CheckBoolean(Data["BusinessCentral"].ToString());
            }
            if (Data["BusinessName"] != null)
            {
                BusinessName = Data["BusinessName"].ToString();
            }
            if (Data["BusinessTitle"] != null)
            {
                BusinessTitle = Data["BusinessTitle"].ToString();
            }
            if (Data["BusinessLogo"] != null)
            {
                BusinessLogo = Data["BusinessLogo"].ToString();
            }
            if (Data["BusinessWebsite"] != null)
            {
                BusinessWebsite = Data["BusinessWebsite"].ToString();
            }
            if (Data["BusinessEmail"] != null)
            {
                BusinessEmail = Data["BusinessEmail"].ToString();
            }
            if (Data["BusinessTaxId"] != null)
            {
                BusinessTaxId = Data["BusinessTaxId"].ToString();
            }
            if (Data["BusinessTel"] != null)
            {
                BusinessTel = Data["BusinessTel"].ToString();
            }
            if (Data["BusinessPost"] != null)
            {
                BusinessPost = Data["BusinessPost"].ToString();
            }
            if (Data["BusinessAddress"] != null)
            {
                BusinessAddress = Data["BusinessAddress"].ToString();
            }
            if (Data["BusinessCode"] != null)
            {
                BusinessCode = Data["BusinessCode"].ToString();
            }
            if (Data["BusinessDomain"] != null)
            {
                BusinessDomain = Data["BusinessDomain"].ToString();
            }
            if (Data["BusinessDataBase"] != null)
            {
                BusinessDataBase = Data["BusinessDataBase"].ToString();
            }
            if (Data["BusinessDirectory"] != null)
            {
                BusinessDirectory = Data["BusinessDirectory"].ToString();
            }
            if (Data["BusinessOrder"] != null)
            {
                if (int.TryParse(Data["BusinessOrder"].ToString(), out int Value)) BusinessOrder = Value;
            }
            if (Data["BusinessConnection"] != null)
            {
                BusinessConnection = Data["BusinessConnection"].ToString();
            }
            // The business connection replaces the application connection only when it is
            // non-empty. For example, a BusinessConnection of "" keeps
            // Application.ConnectionString.
            ConnectionString = Application.ConnectionString;
            if (!string.IsNullOrEmpty(BusinessConnection))
            {
                ConnectionString = BusinessConnection;
            }
            if (Data["BusinessData"] != null)
            {
                BusinessData = Data["BusinessData"].ToString();
            }
            // ConnectionData also falls back to Application.ConnectionString, not to
            // BusinessConnection, and is replaced only by a non-empty BusinessData.
            ConnectionData = Application.ConnectionString;
            if (!string.IsNullOrEmpty(BusinessData))
            {
                ConnectionData = BusinessData;
            }
        }
    }
    /// <summary>
    /// Copies the stored connection strings as they are instead of deriving them again. The copy
    /// therefore keeps the source's choice even if Application.ConnectionString has changed since.
    /// </summary>
    public BusinessBase(BusinessBase Base)
    {
        if (Base != null)
        {
            BusinessId = Base.BusinessId;
            LanguageId = Base.LanguageId;
            BusinessCentral = Base.BusinessCentral;
            BusinessName = Base.BusinessName;
            BusinessTitle = Base.BusinessTitle;
            BusinessLogo = Base.BusinessLogo;
            BusinessWebsite = Base.BusinessWebsite;
            BusinessEmail = Base.BusinessEmail;
            BusinessTaxId = Base.BusinessTaxId;
            BusinessTel = Base.BusinessTel;
            BusinessPost = Base.BusinessPost;
            BusinessAddress = Base.BusinessAddress;
            BusinessCode = Base.BusinessCode;
            BusinessDomain = Base.BusinessDomain;
            BusinessDataBase = Base.BusinessDataBase;
            BusinessDirectory = Base.BusinessDirectory;
            BusinessOrder = Base.BusinessOrder;
            BusinessConnection = Base.BusinessConnection;
            ConnectionString = Base.ConnectionString;
            BusinessData = Base.BusinessData;
            ConnectionData = Base.ConnectionData;
        }
    }

    /// <summary>
    /// Returns the name, which is null when it was never supplied.
    /// </summary>
    public override string ToString()
    {
        return BusinessName;
    }
}

public class BusinessDefaults
{
    private Dictionary<int, BusinessDefault> Items = new Dictionary<int, BusinessDefault>();

    public int Count { get { return Items.Count; } }

    /// <summary>
    /// Keys the entry by the language's LCID. Dictionary.Add throws ArgumentException when that
    /// LCID is already present, so each language can be added only once until Clear.
    /// </summary>
    public BusinessDefault Add(Language Language, BusinessDefault Default)
    {
        Items.Add(Language.LCID, Default);
        return Default;
    }
    internal void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// Returns null rather than throwing for a language id with no entry.
    /// </summary>
    public BusinessDefault this[int LanguageId]
    {
        get
        {
            if (Items.ContainsKey(LanguageId))
            {
                return Items[LanguageId];
            }
            return null;
        }
    }

    /// <summary>
    /// Lets foreach walk the defaults through the GetEnumerator pattern, although the class
    /// implements no collection interface.
    /// </summary>
    public IEnumerator<BusinessDefault> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.Values.GetEnumerator();
        }
        return Enumerable.Empty<BusinessDefault>().GetEnumerator();
    }
}
