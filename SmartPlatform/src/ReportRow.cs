using System.IO.Compression;

using System.Data.Common;
using System.Data.Odbc;
using Microsoft.Data.SqlClient;

using System.Drawing.Imaging;
using System.Drawing;


using System.Management;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

using System.Xml.Serialization;
using System.Web;
using TwoFactorAuthNet;

/// <summary>
/// One block of report output. Size is the number of printed rows it stands for and defaults to 1.
/// </summary>
public class ReportRow : Disposable
{
    /// <summary>
    /// Size For Row
    /// </summary>
    public int Size = 1;
    /// <summary>
    /// Get Or Set Row Result
    /// </summary>
    public ActionResult Body = new ActionResult(ResultType.Success);

    /// <summary>
    /// Create New Instance Of ReportRow
    /// </summary>
    /// <param name="Text">Text</param>
    public ReportRow(string Text)
    {
        Body.Append(Text);
    }

    /// <summary>
    /// Create New Instance Of ReportRow
    /// </summary>
    /// <param name="Text">Text</param>
    /// <param name="RowCount">Row Count</param>
    public ReportRow(string Text, int RowCount)
    {
        // Size takes the caller's count as given. A zero or negative count is not checked.
        Size = RowCount;
        Body.Append(Text);
    }

    public override string ToString()
    {
        return Body.ToString();
    }

    /// <summary>
    /// Body is disposed and set to null, so ToString would fail once the row is disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Body != null)
                {
                    Body.Dispose();
                    Body = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
