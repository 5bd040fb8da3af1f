/*
 * Keeps URL rewriting rules for a business and finds the rule for a request path. Rules are
 * matched on RewritingUrl without regard to case. The indexer and Remove need an exact URL,
 * StartsWith reports whether any rule is a prefix of a path, and Select walks a path back segment
 * by segment until a rule matches. AddReplace goes through the indexer, so a URL already present
 * only gets its value updated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

public class BusinessRewriting : Disposable
{
    #region Declarations
    [JsonIgnore]
    public int BusinessRewritingId { get; set; }
    [JsonIgnore]
    public int BusinessId { get; set; }

    [Equal]
    public BusinessRewritingType RewritingType { get; set; }
    [Equal]
    public string RewritingName { get; set; }
    [Equal]
    public string RewritingUrl { get; set; }
    [Equal]
    public string RewritingValue { get; set; }
    [Equal]
    public string RewritingCode { get; set; }
    #endregion
    #region Constructors

    public BusinessRewriting(JsonList Base)
    {
        if (Base != null)
            Load(Base);
    }

    #endregion
    #region Overrid Methods
    /// <summary>
    /// Shows the rule by its name, not by its URL.
    /// </summary>
    public override string ToString()
    {
        return RewritingName;
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposed != true)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
public class BusinessRewritings
{
    #region Declarations
    public DisposableList<BusinessRewriting> Items = new DisposableList<BusinessRewriting>();
    #endregion
    #region Constructors
    public BusinessRewritings()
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
    public BusinessRewriting this[string RewritingUrl]
    {
        get
        {

            // Returns the first rule whose URL equals the argument ignoring case; a null or empty
            // argument gives null without searching.
            if (Items != null && !string.IsNullOrEmpty(RewritingUrl))
                return Items.FirstOrDefault(X => X.RewritingUrl.Equals(RewritingUrl, StringComparison.OrdinalIgnoreCase));
            else
                return null;
        }
    }
    #endregion
    #region Methods
    public void Add(BusinessRewriting Base)
    {
        if (Base != null)
            Items.Add(Base);
    }
    public void Clear()
    {
        if (Items != null)
            Items.Clear();
    }
    public bool StartsWith(string Path)
    {
        // True when the path begins with any rule's URL ignoring case; for example, the path
        // /shop/items matches a rule /shop. False for a null or empty path.
        return Items != null && !string.IsNullOrEmpty(Path) && Items.Exists(X => Path.StartsWith(X.RewritingUrl, StringComparison.OrdinalIgnoreCase));
    }
    public BusinessRewriting Select(string Path)
    {
        if (Items != null && !string.IsNullOrEmpty(Path))
        {
            BusinessRewriting Wr = Items.FirstOrDefault(X => Path.Equals(X.RewritingUrl, StringComparison.OrdinalIgnoreCase));
            if (Wr != null)
                return Wr;
            else
            {
                // UriLen ends up at the first slash after scheme and host, or at the first slash
                // of any other path; no prefix at or before that slash is ever tried.
                var UriLen = Path.IndexOf('/');
                if (UriLen >= 0)
                {
                    //Исключаем логин
                    if (Path.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                        UriLen = Path.IndexOf('/', "http://".Length);
                    else if (Path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                        UriLen = Path.IndexOf('/', "https://".Length);

                    if (UriLen >= 0)
                    {
                        if ((Path.LastIndexOf('/') > UriLen))
                        {
                            // Cutting at a trailing slash gives the form without it, while cutting
                            // just after the last slash keeps it, so both forms of each segment
                            // get a lookup.
                            if (Path.EndsWith('/'))
                                return Select(Path.Substring(0, Path.LastIndexOf('/')));
                            else
                                return Select(Path.Substring(0, Path.LastIndexOf('/') + 1));
                        }
                        else
                            return null;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
        }
        else
            return null;

    }
    public IEnumerator<BusinessRewriting> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        else
            return Enumerable.Empty<BusinessRewriting>().GetEnumerator();
    }

    /// <summary>
    /// For a URL already present only RewritingValue is copied over; the existing rule's name, type
    /// and code stay as they were.
    /// </summary>
    public void AddReplace(BusinessRewriting Base)
    {
        BusinessRewriting Rewriting = this[Base.RewritingUrl];
        if (Rewriting != null)
        {
            Rewriting.RewritingValue = Base.RewritingValue;
        }
        else
            Add(Base);
    }

    /// <summary>
    /// Removes only the first rule with that URL, and does nothing when none matches.
    /// </summary>
    public void Remove(string RewritingUrl)
    {
        BusinessRewriting Rewriting = this[RewritingUrl];
        if (Rewriting != null)
        {
            Items.Remove(Rewriting);
        }
    }
    #endregion

}
