using System;

/// <summary>
/// The names and settings the IranTax plugin reads: the tax authority's server address, the schema
/// prefixes put before its stored procedures, the Sp_SelectBusiness columns that hold the
/// taxpayer's memory id and private key, and whether the procedures are filtered by business.
/// Each value is read from the database settings first, then from appSettings.json.
/// </summary>
public static class FileName
{
    /// <summary>
    /// Base address of the tax authority's server (setting IranTaxServer), for example
    /// "https://tp.tax.gov.ir/req/". Empty when the setting is missing, so no request is sent.
    /// </summary>
    public static string DefaultSite
    {
        get { return Get("IranTaxServer", ""); }
    }
    /// <summary>
    /// True when the invoice and business procedures receive the current BusinessId (setting
    /// IranTaxSelectBusiness).
    /// </summary>
    public static bool SelectBusiness
    {
        get
        {
            string Value = Get("IranTaxSelectBusiness", "").Trim();
            return string.Equals(Value, "true", StringComparison.OrdinalIgnoreCase) || Value == "1";
        }
    }
    /// <summary>
    /// Prefix of the platform procedure Sp_SelectBusiness (setting IranTaxDefaultSchema), e.g. "dbo.".
    /// </summary>
    public static string DefaultSchema
    {
        get { return Get("IranTaxDefaultSchema", ""); }
    }
    /// <summary>
    /// Prefix of the program's invoice procedures and tables (setting IranTaxProgramSchema).
    /// </summary>
    public static string ProgramSchema
    {
        get { return Get("IranTaxProgramSchema", ""); }
    }
    /// <summary>
    /// Column of Sp_SelectBusiness holding the taxpayer's memory id (setting IranTaxCodeColumn).
    /// </summary>
    public static string DefaultCode
    {
        get { return Get("IranTaxCodeColumn", "BusinessTaxCode"); }
    }
    /// <summary>
    /// Column of Sp_SelectBusiness holding the taxpayer's private key (setting IranTaxKeyColumn).
    /// </summary>
    public static string DefaultKey
    {
        get { return Get("IranTaxKeyColumn", "BusinessTaxKey"); }
    }
    private static string Get(string SettingName, string DefaultValue)
    {
        if (Application.Settings != null && !Application.Settings.IsNullOrEmpty(SettingName))
            return Application.Settings.GetString(SettingName);
        if (Application.AppSettings != null && !Application.AppSettings.IsNullOrEmpty(SettingName))
            return Application.AppSettings.GetString(SettingName);
        return DefaultValue;
    }
}
