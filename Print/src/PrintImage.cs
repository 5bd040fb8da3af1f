/*
 * Registers a parameterless action at /platform/print/image/ that sends one page to the default
 * printer, drawing a picture read from a fixed disk path.
 */
using System.Drawing;
using System.Drawing.Printing;

public class PrintImage : AdvForm
{
    public PrintImage()
    {
        Application.Add("PrintImage", "PrintImage", new BaseRun(_PrintImage), new ActionType[] { ActionType.NoParameter }, SecurityType.NoCheckin, ThemesType.NoDefine,
            "/platform/print/image/", "");
    }

    public static ActionResult _PrintImage(AdvUser User, RunOption RunOption, DetailList Detail)
    {
        PrintDocument printDocument = new PrintDocument();
        printDocument.PrintPage += new PrintPageEventHandler(PrintPage);
        // Print raises PrintPage, which loads that file and draws it with its top-left corner at
        // (100, 100) in page units.
        printDocument.Print();
        return new ActionResult("error", ResultType.Code200);
    }

    static private void PrintPage(object o, PrintPageEventArgs e)
    {
        Image img = Image.FromFile(@"D:\Foto.jpg");
        System.Drawing.Point loc = new System.Drawing.Point(100, 100);
        e.Graphics.DrawImage(img, loc);
    }


}
