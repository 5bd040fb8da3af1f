using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using Microsoft.Data.SqlClient;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Web;
using TwoFactorAuthNet;

/// <summary>
/// An ordered list of pages. It owns them and disposes all of them when it is disposed.
/// </summary>
public class ReportPages : Disposable
{
    /// <summary>
    /// Get Last Page In Collection
    /// </summary>
    public ReportPage Page
    {
        get
        {
            if (Items != null && Items.Count > 0)
            {
                // The last page is the one currently being filled. This returns null when there
                // are no pages.
                return this[Items.Count - 1];
            }
            return null;
        }
    }

    /// <summary>
    /// Get Header Of Pages
    /// </summary>
    public ActionResult Header
    {
        get;
        internal set;
    }

    /// <summary>
    /// Get Footer Of Pages
    /// </summary>
    public ActionResult Footer
    {
        get;
        internal set;
    }

    private DisposableList<ReportPage> Items = new DisposableList<ReportPage>();

    /// <summary>
    /// Create New Instance Of ReportPages
    /// </summary>
    public ReportPages()
    {

    }

    /// <summary>
    /// Create New Instance Of ReportPages
    /// </summary>
    /// <param name="Report">Report</param>
    /// <param name="result">Result</param>
    public ReportPages(Report Report, ActionResult result)
    {
        // Count is 0 here, so the first page gets index 1.
        ReportPage Page = new ReportPage(Report, Count);
        Page.Append(result);
        this.Items.Add(Page);
    }

    /// <summary>
    /// Get Pages Count
    /// </summary>
    public int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            return 0;
        }
    }

    /// <summary>
    /// Get Page By Index
    /// </summary>
    /// <param name="Index">Index</param>
    /// <returns>ReportPage</returns>
    public ReportPage this[int Index]
    {
        get
        {
            return this.Items[Index];
        }
    }

    /// <summary>
    /// Add ReportPage
    /// </summary>
    /// <param name="reportPage">ReportPage</param>
    public ReportPage Append(ReportPage reportPage)
    {
        this.Items.Add(reportPage);
        return reportPage;
    }

    /// <summary>
    /// Add ReportPages
    /// </summary>
    /// <param name="reportPages">ReportPages</param>
    public void Append(ReportPages reportPages)
    {
        // The pages are shared, not copied, so both collections would dispose the same pages. Page
        // indexes are not renumbered.
        foreach (ReportPage Page in reportPages)
        {
            this.Items.Add(Page);
        }
    }

    /// <summary>
    /// Get Enumerator
    /// </summary>
    /// <returns>IEnumerator</returns>
    public IEnumerator<ReportPage> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<ReportPage>().GetEnumerator();
    }

    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
