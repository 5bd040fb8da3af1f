/*
 * Registers two page actions that draw barcodes as images: a linear barcode made with BarcodeLib
 * and a QR code made with QRCoder. Each handler asks Code.GetActionType which mode the request is
 * in. On "help" it builds an input form through ElementCompiler. Otherwise it reads query
 * parameters and encodes the image, then either hands a Bitmap to User.Canvas.PublicImage in
 * canvas mode or writes the encoded bytes with an image/<format> content type through
 * Application.WriteBody. The help form's field names are the same keys the handlers read, so
 * submitting the form feeds the drawing path directly.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;
using static QRCoder.QRCodeGenerator;
using BarcodeLib;

public class BarCodeService
{
    /// <summary>
    /// Route shared by the registration, the action-type lookup and the help form's post target, so
    /// changing it here moves all three together.
    /// </summary>
    string BaseUrl = "/platform/barcode/";
    /// <summary>
    /// Creating an instance is what exposes Barcode at BaseUrl, and the Default action type sends
    /// plain requests to it.
    /// </summary>
    public BarCodeService()
    {
        Application.Add("BarCode", new BaseOnPage(Barcode), new ActionType[] { ActionType.Default }, SecurityType.PageOpen, ActUrl: BaseUrl);
    }

    /// <summary>
    /// Returns an empty-string ActionResult after writing the image, the help page when "d" is
    /// missing, or a user message when encoding fails.
    /// </summary>
    public ActionResult Barcode(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "help":
                return ShowHelp(User, RunOption, BaseDetail);

            default:

                // The data key "d" is the only required input; without it the help form is shown
                // instead of an image.
                if (!BaseDetail.IsNullOrEmpty("d"))
                {
                    string Data = BaseDetail["d"].ToString();
                    // Height defaults to 75 and width to 250 pixels. A non-numeric h or w makes
                    // Convert.ToInt32 throw here, outside the try block below, so that failure is
                    // not logged by its catch.
                    int Height = !BaseDetail.IsNullOrEmpty("h") ? Convert.ToInt32(BaseDetail["h"].ToString()) : 75;
                    int Width = !BaseDetail.IsNullOrEmpty("w") ? Convert.ToInt32(BaseDetail["w"].ToString()) : 250;
                    String ForeColor = BaseDetail["fc"] != null ? BaseDetail["fc"].ToString() : "";
                    String BackColor = BaseDetail["bc"] != null ? BaseDetail["bc"].ToString() : "";
                    // When "il" is absent the label is shown. When it is present, only the text
                    // "true" in any case (e.g. "True ") turns it on, and any other value,
                    // including an empty one, turns it off.
                    Boolean IncludeLabel = BaseDetail["il"] != null ? BaseDetail["il"].ToString().ToLower().Trim() == "true" : true;
                    // Lowercased and trimmed so that the format switch and the content type both
                    // see a value like "png".
                    string ImageFormat = !BaseDetail.IsNullOrEmpty("if") ? BaseDetail["if"].ToString().ToLower().Trim() : "png";
                    // An absent alignment means "c", which is centred.
                    String Alignment = BaseDetail["align"] != null ? BaseDetail["align"].ToString().ToLower().Trim() : "c";
                    
                    // Get Encoding
                    TYPE encode = TYPE.CODE128;
                    // Names are matched exactly after trimming, so case matters and "code 39"
                    // falls to the default. A missing or unknown name leaves CODE128, and the Code
                    // 128 spellings with or without a space map to the same type.
                    if (BaseDetail["t"] != null)
                        switch (BaseDetail["t"].ToString().Trim())
                        {
                            case "UPC-A":
                                encode = TYPE.UPCA;
                                break;
                            case "UPC-E":
                                encode = TYPE.UPCE;
                                break;
                            case "UPC 2 Digit Ext":
                                encode = TYPE.UPC_SUPPLEMENTAL_2DIGIT;
                                break;
                            case "UPC 5 Digit Ext":
                                encode = TYPE.UPC_SUPPLEMENTAL_5DIGIT;
                                break;
                            case "EAN-13":
                                encode = TYPE.EAN13;
                                break;
                            case "JAN-13":
                                encode = TYPE.JAN13;
                                break;
                            case "EAN-8":
                                encode = TYPE.EAN8;
                                break;
                            case "ITF-14":
                                encode = TYPE.ITF14;
                                break;
                            case "Codabar":
                                encode = TYPE.Codabar;
                                break;
                            case "PostNet":
                                encode = TYPE.PostNet;
                                break;
                            case "Bookland-ISBN":
                                encode = TYPE.BOOKLAND;
                                break;
                            case "Code 11":
                                encode = TYPE.CODE11;
                                break;
                            case "Code 39":
                                encode = TYPE.CODE39;
                                break;
                            case "Code 39 Extended":
                                encode = TYPE.CODE39Extended;
                                break;
                            case "Code 93":
                                encode = TYPE.CODE93;
                                break;
                            case "LOGMARS":
                                encode = TYPE.LOGMARS;
                                break;
                            case "MSI":
                                encode = TYPE.MSI_Mod10;
                                break;
                            case "Interleaved 2 of 5":
                                encode = TYPE.Interleaved2of5;
                                break;
                            case "Standard 2 of 5":
                                encode = TYPE.Standard2of5;
                                break;
                            case "Code 128":
                            case "Code128":
                                encode = TYPE.CODE128;
                                break;
                            case "Code128-A":
                            case "Code 128-A":
                                encode = TYPE.CODE128A;
                                break;
                            case "Code128-B":
                            case "Code 128-B":
                                encode = TYPE.CODE128B;
                                break;
                            case "Code128-C":
                            case "Code 128-C":
                                encode = TYPE.CODE128C;
                                break;
                            case "Telepen":
                                encode = TYPE.TELEPEN;
                                break;
                            case "FIM (Facing Identification Mark)":
                                encode = TYPE.FIM;
                                break;
                            case "Pharmacode":
                                encode = TYPE.PHARMACODE;
                                break;
                            default:
                                encode = TYPE.CODE128;
                                break;
                        }


                    // Declared outside the try block so that the finally block can dispose
                    // whatever Encode returned, whichever return runs.
                    Image img = null;

                    try
                    {
                        // Create Barcode
                        BarcodeLib.Barcode b = new BarcodeLib.Barcode();
                        
                        b.IncludeLabel = IncludeLabel;

                        // The value is already lowercased and trimmed; anything other than c, r or
                        // l centres the barcode.
                        switch (Alignment.ToLower().Trim())
                        {
                            case "c":
                                b.Alignment = AlignmentPositions.CENTER;
                                break;
                            case "r":
                                b.Alignment = AlignmentPositions.RIGHT;
                                    break;
                            case "l":
                                b.Alignment = AlignmentPositions.LEFT;
                                break;
                            default:
                                b.Alignment = AlignmentPositions.CENTER;
                                break;
                        }

                        // Only an empty or all-space value is replaced, with black for the fore
                        // colour and white for the back colour. Any other text, whatever its
                        // length, is passed on, and FromHtml receives it behind a "#", so "FF0000"
                        // becomes "#FF0000".
                        if (ForeColor.Trim() == "" && ForeColor.Trim().Length != 6) ForeColor = "000000";
                        if (BackColor.Trim() == "" && BackColor.Trim().Length != 6) BackColor = "FFFFFF";

                        
                        // Data is trimmed before encoding, so surrounding spaces never reach the
                        // symbol. Any exception from Encode lands in the catch below, where it is
                        // logged and answered with a message.
                        img = b.Encode(encode, Data.Trim(), System.Drawing.ColorTranslator.FromHtml("#" + ForeColor), System.Drawing.ColorTranslator.FromHtml("#" + BackColor), Width, Height);

                        if (User.Canvas != null && User.Canvas.CanvasMode) //*** Canvas Mode
                        {
                            // A new Bitmap copy is stored because img itself is disposed in the
                            // finally block as soon as this return runs.
                            User.Canvas.PublicImage = new Bitmap(img);
                            return new ActionResult(string.Empty);
                        }
                        else //*** Non-Canvas Mode
                        {
                            // The image is serialised into memory so that the whole body can be
                            // written in one call. Only gif, jpeg, png, bmp and tiff are saved;
                            // any other "if" value leaves the stream empty, so an empty body goes
                            // out under the content type built from that value.
                            using (MemoryStream ms = new MemoryStream())
                            {

                                // set image format
                                switch (ImageFormat)
                                {
                                    case "gif":
                                        img.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                                        break;
                                    case "jpeg":
                                        img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                        break;
                                    case "png":
                                        img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                                        break;
                                    case "bmp":
                                        img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                                        break;
                                    case "tiff":
                                        img.Save(ms, System.Drawing.Imaging.ImageFormat.Tiff);
                                        break;
                                }

                                // Convert memory Stream into Binary Data
                                RunOption.Page.Context.Response.ContentType = "image/" + ImageFormat;
                                // ToArray copies only the bytes written, not the stream's spare
                                // capacity.
                                Application.WriteBody(User, RunOption, ms.ToArray());

                            }
                            return new ActionResult(string.Empty);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception text is logged under the "Barcode" source, and the caller
                        // gets the message that User.Message returns.
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.Failed, "Barcode", "Can not Build Barcode", ex.Message);
                        return new ActionResult(User.Message(Messages.DatabaseError));
                    }
                    finally
                    {
                        // Runs after either return above and after the catch, so the encoded image
                        // is released on every path; the canvas copy made earlier is unaffected.
                        if (img != null) img.Dispose();
                    }
                }
                else
                    return ShowHelp(User, RunOption, BaseDetail);
        }
    }

    /// <summary>
    /// Builds a form whose field names (d, h, w, fc, bc, il, if, align) are exactly the keys
    /// Barcode reads, and whose action posts back to BaseUrl. Submitting it therefore lands in the
    /// default branch with "d" set.
    /// </summary>
    public ActionResult ShowHelp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem ShowElement = new AdvObjectItem("Page", ComponentType.List))
        {
            ShowElement.Items = new AdvObjectItems();
            AdvObjectItem HelpForm = ShowElement.Items.Add("Form", ComponentType.FormBuilder);
            HelpForm.Items = new AdvObjectItems();
            HelpForm.Action = new ActionResult(BaseUrl);

            AdvObjectItem DataBox = HelpForm.Items.Add("d", ComponentType.TextBox);
            DataBox.Title = new AdvObjectPart("Data");
            DataBox.FieldName = "d";

            AdvObjectItem HeightBox = HelpForm.Items.Add("h", ComponentType.TextBox);
            HeightBox.Title = new AdvObjectPart("Height");
            HeightBox.FieldName = "h";

            AdvObjectItem WidthBox = HelpForm.Items.Add("w", ComponentType.TextBox);
            WidthBox.Title = new AdvObjectPart("Width");
            WidthBox.FieldName = "w";

            AdvObjectItem ForeColorBox = HelpForm.Items.Add("fc", ComponentType.TextBox);
            ForeColorBox.Title = new AdvObjectPart("Forecolor");
            ForeColorBox.FieldName = "fc";

            AdvObjectItem BackColorBox = HelpForm.Items.Add("bc", ComponentType.TextBox);
            BackColorBox.Title = new AdvObjectPart("Backcolor");
            BackColorBox.FieldName = "bc";

            AdvObjectItem IncludeLabelBox = HelpForm.Items.Add("il", ComponentType.CheckBox);
            IncludeLabelBox.Title = new AdvObjectPart("Include Label");
            IncludeLabelBox.FieldName = "il";

            AdvObjectItem ImageFormatList = HelpForm.Items.Add("if", ComponentType.DropDown);
            ImageFormatList.Title = new AdvObjectPart("Image Format");
            ImageFormatList.FieldName = "if";

            AdvObjectItem AlignmentList = HelpForm.Items.Add("align", ComponentType.DropDown);
            AlignmentList.Title = new AdvObjectPart("Alignment");
            AlignmentList.FieldName = "align";

            // The submit button carries "ResultImage" as its FormId attribute, the name of the
            // Picture item added after the form.
            AdvObjectItem AddButton = HelpForm.Items.Add("Draw", ComponentType.Button);
            AddButton.Title = new AdvObjectPart("Draw");
            AddButton.Action = new ActionResult("/");
            AddButton.AddAttribute(ItemAttribute.Type, HtmlButtonType.Submit);
            AddButton.AddAttribute(ItemAttribute.FormId, "ResultImage");


            AdvObjectItem Image = ShowElement.Items.Add("ResultImage", ComponentType.Picture);

            // The element tree is disposed by the using block after compiling, so only the
            // compiled result leaves this method.
            return ElementCompiler.Compile(User, RunOption, ShowElement, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

}

public class BarCodeService2
{
    public BarCodeService2()
    {
        // The route string is repeated in the GetActionType call below and must stay identical to
        // it.
        Application.Add("BarCode2D", new BaseOnPage(BarCode2D), new ActionType[] { ActionType.Help }, SecurityType.PageOpen, ActUrl: "/platform/barcode2d/");
    }

    public ActionResult BarCode2D(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/platform/barcode2d/"))
        {
            case "help":
                return ShowHelp(User, RunOption, BaseDetail);
            default:

                // Error-correction level Q reaches CreateQrCode; the switch below maps each level
                // to itself, so Q is kept.
                ECCLevel Level = QRCodeGenerator.ECCLevel.Q;

                switch (Level)
                {
                    case QRCodeGenerator.ECCLevel.L:
                    default:
                        //*** Generate Smallest Image ***//
                        Level = QRCodeGenerator.ECCLevel.L;
                        break;
                    case QRCodeGenerator.ECCLevel.M:
                        Level = QRCodeGenerator.ECCLevel.M;
                        break;
                    case QRCodeGenerator.ECCLevel.Q:
                        Level = QRCodeGenerator.ECCLevel.Q;
                        break;
                    case QRCodeGenerator.ECCLevel.H:
                        //*** Generate Biggest Image ***//
                        Level = QRCodeGenerator.ECCLevel.H;
                        break;            
                }

          
                // Text is preferred over d. When neither key is present, the fixed string "test"
                // is encoded, so a request without data still yields a QR code.
                string Data = "test";
                
                    if (BaseDetail["Text"] != null)
                        Data = BaseDetail["Text"].ToString();
                    else if (BaseDetail["d"] != null)
                        Data = BaseDetail["d"].ToString();
             
                
                // Pixel is the side length in pixels of each QR module, defaulting to 10, so a
                // 25-module symbol spans 250 pixels of code. A non-numeric value throws, and
                // nothing in this method catches it.
                int Pixel = 10;
                
                    if (BaseDetail["Pixel"] != null)
                        Pixel = Convert.ToInt32(BaseDetail["Pixel"].ToString());

                // Unlike the linear handler, Format is neither lowercased nor trimmed, so "PNG"
                // matches no case below and leaves the stream empty.
                string Format = "png";
                if (BaseDetail["Format"] != null)
                    Format = BaseDetail["Format"].ToString();

                // The generator, the code data and the renderer are each disposed by nested using
                // blocks, in reverse order of creation.
                using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
                {
                    using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(Data.ToString(), Level))
                    {
                        using (QRCode qrCode = new QRCode(qrCodeData))
                        {
                            if (User.Canvas != null && User.Canvas.CanvasMode) //*** Canvas Mode
                            {
                                // Canvas mode receives the Bitmap directly, with black modules on
                                // white, and nothing is written to the response.
                                User.Canvas.PublicImage = qrCode.GetGraphic(Pixel, System.Drawing.Color.Black, System.Drawing.Color.White, null, 32, 6, true);
                            }
                            else //*** Non-Canvas Mode
                            {
                                Bitmap QrImage = qrCode.GetGraphic(Pixel, System.Drawing.Color.Black, System.Drawing.Color.White, null, 32, 6, true);

                                using (MemoryStream ms = new MemoryStream())
                                {
                                    switch (Format)
                                    {
                                        case "gif":
                                            QrImage.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                                            break;
                                        case "jpeg":
                                            QrImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                            break;
                                        case "png":
                                            QrImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                                            break;
                                        case "bmp":
                                            QrImage.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                                            break;
                                        case "tiff":
                                            QrImage.Save(ms, System.Drawing.Imaging.ImageFormat.Tiff);
                                            break;
                                    }


                                    // The content type echoes the requested format verbatim, e.g.
                                    // "image/png".
                                    RunOption.Page.Context.Response.ContentType = "image/" + Format;
                                    Application.WriteBody(User, RunOption, ms.ToArray());
                                }
                            }
                        }
                    }
                }

                // Both branches return a Success result, whereas the linear handler returns an
                // empty-string result.
                return new ActionResult(ResultType.Success);
        }
    }

    /// <summary>
    /// Lays out inputs named Text, Pixel and Format, the keys BarCode2D reads, with Pixel prefilled
    /// as 10 and Format as png to match the handler's defaults.
    /// </summary>
    public ActionResult ShowHelp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem ShowElement = new AdvObjectItem("Page", ComponentType.Action))
        {
            ShowElement.Items = new AdvObjectItems();
            AdvObjectItem HelpForm = ShowElement.Items.Add("Form", ComponentType.FormBuilder);
            HelpForm.Items = new AdvObjectItems();

            AdvObjectItem LevelBox = HelpForm.Items.Add("Level", ComponentType.TextBox);
            LevelBox.Title = new AdvObjectPart("Level");

            AdvObjectItem QrTextBox = HelpForm.Items.Add("Text", ComponentType.TextBox);
            QrTextBox.Title = new AdvObjectPart("Text");

            AdvObjectItem PixelBox = HelpForm.Items.Add("Pixel", ComponentType.TextBox);
            PixelBox.Title = new AdvObjectPart("Pixel");
            PixelBox.Value = new ActionResult("10");

            AdvObjectItem FormatBox = HelpForm.Items.Add("Format", ComponentType.TextBox);
            FormatBox.Title = new AdvObjectPart("Format");
            FormatBox.Value = new ActionResult("png");

            string[] Imgformat = new string[] { "gif", "jpeg", "png", "bmp", "tiff" };

            return ElementCompiler.Compile(User, RunOption, ShowElement, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

}
