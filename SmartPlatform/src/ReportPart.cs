using System.Web;


using System.Data.Common;
using System.Data.Odbc;
using Microsoft.Data.SqlClient;

using System.Xml.Serialization;

using System.Net.Sockets;


using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;



using System.Management;
using System.IO.Compression;
using TwoFactorAuthNet;

/// <summary>
/// A piece of report output with a count of visible rows. Result stays null until text is first
/// appended.
/// </summary>
public class ReportPart : Disposable
{
    /// <summary>
    /// Get Or Set Row Result
    /// </summary>
    public ActionResult Result
    {
        get; set;
    }

    /// <summary>
    /// Get Or Set Count Of Visible Rows
    /// </summary>
    public int RowCount
    {
        get;
        set;
    }

    public HtmlClass Class
    {
        get;
        set;
    }

    /// <summary>
    /// Create New Instance Of ReportPart
    /// </summary>
    public ReportPart()
    {
    }

    /// <summary>
    /// Create New Instance Of ReportPart
    /// </summary>
    /// <param name="result">Result</param>
    public ReportPart(string result)
    {
        this.Result = new ActionResult(result);
    }

    /// <summary>
    /// Create New Instance Of ReportPart
    /// </summary>
    /// <param name="result">Result</param>
    /// <param name="rowCount">Row Count</param>
    public ReportPart(string result, int rowCount)
    {
        this.Result = new ActionResult(result);
        this.RowCount = rowCount;
    }

    /// <summary>
    /// Check Is Null Or Empty
    /// </summary>
    /// <returns>If Result Is Null Or Empty Return True Else Return False</returns>
    public bool IsNullOrEmpty()
    {
        // Both a null Result and an empty one count as empty.
        return Result == null || Result.IsNullOrEmpty();
    }

    /// <summary>
    /// Append
    /// </summary>
    /// <param name="Text">Text</param>
    public void Append(string Text)
    {
        // Creates Result on the first append. Later appends add to the same ActionResult.
        if (this.Result == null)
        {
            this.Result = new ActionResult(Text);
        }
        else
        {
            this.Result.Append(Text);
        }
    }

    public override string ToString()
    {
        if (Result != null)
        {
            return Result.ToString();
        }
        // A missing Result gives an empty string, never null.
        return string.Empty;
    }
}
