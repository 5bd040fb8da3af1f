/*
 * Describes restrictions for a business, each carrying an IP address and a code, and keeps them in
 * a plain list that can be counted, cleared, filled and enumerated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

public class BusinessRestrict : Disposable
{
    #region Declarations

    [JsonIgnore]
    public int RestrictId { get; set; }
    [JsonIgnore]
    public int BusinessId { get; set; }

    [Equal]
    public string RestrictIPAddress { get; set; }

    [Equal]
    public string RestrictCode { get; set; }

    #endregion
    #region Constructors

    public BusinessRestrict()
    {
        
    }

    /// <summary>
    /// Fills properties from the JSON list through the inherited Load; a null list leaves every
    /// property at its default.
    /// </summary>
    public BusinessRestrict(JsonList Base)
    {
        if (Base != null)
            Load(Base);
    }

    #endregion

}
public class BusinessRestricts
{
    #region Declarations
    public List<BusinessRestrict> Items = new List<BusinessRestrict>();
    #endregion
    #region Constructors
    public BusinessRestricts()
    {

    }

    #endregion

    #region Properties
    public int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;
            else
                return 0;
        }
    }
    #endregion
    #region Methods

    /// <summary>
    /// Builds a restriction with RestrictIPAddress set to v1 and appends it. RestrictCode is left
    /// unset, and an address already in the list is appended again.
    /// </summary>
    internal void Add(string v1, string v2)
    {
        BusinessRestrict restrict = new BusinessRestrict();
        restrict.RestrictIPAddress = v1;
        if (Items != null)
            Items.Add(restrict);
    }

    internal void Clear()
    {
        if (Items != null)
        {
            Items.Clear();
        }
    }

    /// <summary>
    /// Returns an empty enumerator when the public Items field has been set to null, so a foreach
    /// over the collection needs no null check.
    /// </summary>
    public IEnumerator<BusinessRestrict> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        else
            return Enumerable.Empty<BusinessRestrict>().GetEnumerator();
    }

    #endregion
}
