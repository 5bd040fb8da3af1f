using System;
using System.Data.Common;
using System.Data.Odbc;
using Microsoft.Data.SqlClient;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO.Compression;
using System.Management;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Web;
using TwoFactorAuthNet;

/// <summary>
/// One printed page: its body rows plus its layout, orientation, scale and colour settings, which
/// start from the report's defaults.
/// </summary>
public class ReportPage : Disposable
{
    /// <summary>
    /// Get Or Set Page Index
    /// </summary>
    public int PageIndex
    {
        get;
        set;
    }

    /// <summary>
    /// Get Or Set Page Row Count
    /// </summary>
    public int RowCount
    {
        get;
        set;
    }

    /// <summary>
    /// Get Or Set Page Layout
    /// </summary>
    public PageLayout PageLayout
    {
        get;
        set;
    }

    /// <summary>
    /// Get Or Set Page Orientation
    /// </summary>
    public PageOrientation PageOrientation
    {
        get;
        set;
    }

    /// <summary>
    /// Get Or Set Page Scale
    /// </summary>
    public float PageScale
    {
        get;
        set;
    }

    /// <summary>
    /// Get Or Set Page Color
    /// </summary>
    public PageColor PageColor
    {
        get;
        set;
    }

    /// <summary>
    /// Get Current Page Header
    /// </summary>
    public ReportRows Header
    {
        get;
        internal set;
    }

    /// <summary>
    /// Get Or Set Current Page Body
    /// </summary>
    public ReportRows Body
    {
        get;
        set;
    } = new ReportRows();

    /// <summary>
    /// Get Current Page Footer
    /// </summary>
    public ReportRows Footer
    {
        get;
        internal set;
    }

    /// <summary>
    /// Get Or Set Current Page Break
    /// </summary>
    public bool PageBreak
    {
        get;
        set;
    }

    /// <summary>
    /// Create New Instance Of Page
    /// </summary>
    /// <param name="Report">Report</param>
    /// <param name="PageIndex">Page Index</param>
    public ReportPage(Report Report, int PageIndex)
    {
        // The incoming index is 0-based and stored 1-based, so page 0 shows as "1" in the footer.
        this.PageIndex = PageIndex + 1;
        this.PageLayout = Report.DefaultLayout;
        this.PageOrientation = Report.DefaultOrientation;
    }

    /// <summary>
    /// Create New Instance Of Page
    /// </summary>
    /// <param name="Report">Report</param>
    /// <param name="PageIndex">Page Index</param>
    /// <param name="Body">Body</param>
    public ReportPage(Report Report, int PageIndex, ReportRows Body)
    {
        this.PageIndex = PageIndex + 1;
        this.PageLayout = Report.DefaultLayout;
        this.PageOrientation = Report.DefaultOrientation;
        this.Append(Body);
    }

    /// <summary>
    /// Counts one for each appended ReportRows block, whatever the number of rows inside it.
    /// </summary>
    internal void Append(ReportRows row)
    {
        Body.Append(row);
        RowCount++;
    }

    /// <summary>
    /// Append Row
    /// </summary>
    /// <param name="row">Row</param>
    /// <returns>Added ReportRow</returns>
    public ReportRow Append(ActionResult row)
    {
        ReportRow Row = new ReportRow(row.ToString());
        Body.Append(Row);
        return Row;
    }

    /// <summary>
    /// A page is empty only when its header, footer and body are all missing or empty. Any header
    /// or footer content makes it non-empty.
    /// </summary>
    public bool IsNullOrEmpty()
    {
        if ((Header == null || Header.IsNullOrEmpty()) && (Footer == null || Footer.IsNullOrEmpty()))
        {
            return Body.IsNullOrEmpty();
        }
        return false;
    }

    /// <summary>
    /// Each part is disposed and set to null, so calling Dispose again does no harm. Body being
    /// null afterwards means the page cannot be used once disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Header != null)
                {
                    Header.Dispose();
                    Header = null;
                }

                if (Body != null)
                {
                    Body.Dispose();
                    Body = null;
                }

                if (Footer != null)
                {
                    Footer.Dispose();
                    Footer = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
