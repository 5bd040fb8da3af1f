/*
 * Prints an image fetched from a URL to a Windows printer as a single page. The constructor
 * registers _Print as the "Print" action. _Print reads the request details and calls Download,
 * which decodes the image into the static BaseImage. It then starts a PrintDocument whose
 * pd_PrintPage handler draws BaseImage into Rec or the page's visible area. BaseImage, Rec and
 * HistoryUrl are static and shared by every call, and HistoryUrl changes only after pd.Print
 * returns.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.CompilerServices;

public class PrintUrl : AdvForm
{
    static string HistoryUrl = "";

    public PrintUrl()
    {
        // Registers the no-parameter "Print" action so that its requests reach _Print.
        Application.Add("Print", "Print", new BaseRun(_Print), new ActionType[] { ActionType.NoParameter }, SecurityType.NoCheckin, ThemesType.NoDefine, "/platform/print/", "");
    }

    static Image BaseImage;
    static Rectangle Rec;
    /// <summary>
    /// Runs for each page during pd.Print, and setting HasMorePages to false makes every job
    /// exactly one page.
    /// </summary>
    private static void pd_PrintPage(object sender, PrintPageEventArgs ev)
    {
        try
        {
            // A zero width or height in Rec, as before any call has supplied both PrintWidth and
            // PrintHeight, stretches the image over the visible clip bounds instead.
            if (Rec.Width != 0 && Rec.Height != 0)
                ev.Graphics.DrawImage(BaseImage, Rec);
            else
                ev.Graphics.DrawImage(BaseImage, ev.Graphics.VisibleClipBounds);
            

            ev.HasMorePages = false;
        }
        catch(Exception ex)
        {
            // The handler has no user or request of its own, so the error is shown under a fresh
            // "Print" run option after the image is written to disk.
            BaseImage.Save(@"c:/print.png");
            using (RunOption RunOption = new RunOption("Print", ActType.NoParameter))
                Application.ShowProlog(null, RunOption, LogType.Error, ResultType.Technical, "Error Print->", "", ex.Message);
        }
    } 

    private void _executable() 
    {

    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so calls run one at a time and cannot
    /// interleave their use of the shared image, rectangle and last URL.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ActionResult _Print(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string Url = "";
        if (BaseDetail["Url"]!=null)
            Url = System.Uri.UnescapeDataString(BaseDetail["Url"].ToString());

        // PrintUrl wins over Url when both are present, and only Url is unescaped.
        if (BaseDetail["PrintUrl"]!=null)
            Url = BaseDetail["PrintUrl"].ToString();

        // Repeating the URL of the last successful print returns message 230 without printing
        // again.
        if (Url == HistoryUrl) return new ActionResult(User.Message((Messages)230), ResultType.Code200);

        string PrintType = "0";
        if (BaseDetail["PrintType"] != null)
            PrintType = BaseDetail["PrintType"].ToString();

        // -1 marks a missing size, and Convert.ToInt32 runs before the try block, so a non-numeric
        // value throws out of _Print. For example, PrintWidth 400 and PrintHeight 600 give Rec
        // (0,0,400,600), while with only one of them Rec keeps its earlier value.
        int Width = -1;
        if (BaseDetail["PrintWidth"] != null)
            Width = Convert.ToInt32(BaseDetail["PrintWidth"].ToString());

        int Height = -1;
        if (BaseDetail["PrintHeight"] != null)
            Height = Convert.ToInt32(BaseDetail["PrintHeight"].ToString());

        if (Width != -1 && Height != -1)
            Rec = new Rectangle(0, 0, Width, Height);

       
        try
        {
            if (Url != "")
            {
                if (Download(User, RunOption, Url))
                {
                    // PrintType "2" replaces BaseImage with the result of ConvertTo1Bpp on a
                    // Bitmap copy, using a canvas of the same size.
                    if (PrintType == "2")
                    {

                        AdvCanvas Canvas = new AdvCanvas(BaseImage.Width, BaseImage.Height, "png", 300, "");
                        BaseImage = Canvas.ConvertTo1Bpp(new System.Drawing.Bitmap(BaseImage));
                    }
                    


                    if (BaseImage == null || BaseImage.Size.Width == 0 || BaseImage.Size.Height == 0)
                        return new ActionResult("Image is Empty", ResultType.Code200);

                    PrintDocument pd = new PrintDocument();
                    pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
                    if (BaseDetail["PrintName"] != null)
                        pd.PrinterSettings.PrinterName = BaseDetail["PrintName"].ToString();
                    pd.Print();
                    HistoryUrl = Url;

                    return new ActionResult("Print Ok", ResultType.Code200);
                }
                // Every outcome, failures included, is returned as Code200, so only the message
                // text tells them apart.
                return new ActionResult("Error Print in Download", ResultType.Code200);
            }
            return new ActionResult("Error Print Can not Find Url Paramter", ResultType.Code200);
            
        }
        catch (Exception Ex)
        {
            Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Technical, "Error Print", "", "Failed in Printing, Reason:" + Ex.Message);
            return new ActionResult("Error Print", ResultType.Code200);
        }
    }


    public static bool Download(AdvUser User, RunOption RunOption, string URL)
    {
        using (System.Net.WebClient client = new System.Net.WebClient())
        {
            try
            {
            // Only the portal's own pages are fetched: the address must lead to the address and
            // port that this request came in on.
            var Connection = RunOption.Page.Context.Connection;
            Uri Target = new Uri(URL);
            if (Target.Port != Connection.LocalPort || !System.Net.Dns.GetHostAddresses(Target.DnsSafeHost).Any(Address => Address.MapToIPv6().Equals(Connection.LocalIpAddress.MapToIPv6())))
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Technical, "Error Print Download:", "Url:" + URL, "Not the portal's address");
                return false;
            }
            System.Net.HttpWebRequest httpRequest = System.Net.WebRequest.Create(URL) as System.Net.HttpWebRequest;

            httpRequest.Timeout = 40000; // or even higher if you need

            httpRequest.Headers.Add("UA-CPU", "x86");
            httpRequest.Headers.Add(System.Net.HttpRequestHeader.AcceptEncoding, "gzip, deflate");
            httpRequest.Accept = "text/html, application/xhtml+xml, */*";


            httpRequest.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; Trident/6.0)";



            // GetResponse throws for 4xx and 5xx statuses and those reach the catch below, so the
            // else branch sees only other non-OK statuses.
            using (System.Net.HttpWebResponse httpResponse =(System.Net.HttpWebResponse) httpRequest.GetResponse())
            {

                if (httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {                    
                    // The stream stays open because GDI+ needs it for the image's whole lifetime.
                    // Position is rewound so that decoding starts at the first byte.
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(httpResponse.GetResponseStream()))
                    {
                        sr.BaseStream.CopyTo(ms);
                    }
                    ms.Position = 0;
                    // Data that is not a readable image throws here, and the catch turns that into
                    // false.
                    BaseImage = Image.FromStream(ms, true, false);
                    Application.Savelog(User, RunOption, LogType.Trace, ResultType.Technical, "Print", "download:" + URL, "");
                    if (BaseImage != null)
                        Application.Savelog(User, RunOption, LogType.Trace, ResultType.Technical, "Print", "Image Size:" + BaseImage.Size.Width.ToString()+"*"+ BaseImage.Size.Height.ToString(), "");

                    return true;
                }
                else
                {
                    Application.Savelog(User, RunOption, LogType.Trace, ResultType.Technical, "Print", "StatusCode:" + httpResponse.StatusCode.ToString() + "URL" + URL, "");
                    return false;
                }

                
            }

            }
            catch(Exception e)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Technical, "Error Print Download:", "Url:" + URL, e.Message);
                return false;
            }
        }
    }
}
