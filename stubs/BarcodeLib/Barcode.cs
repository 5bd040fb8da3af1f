// Small working replacement of the Barcode class of BarcodeLib (Brad Barnhill's barcode library, of
// which this plugin ships BarcodeCommon.cs); NuGet serves no BarcodeLib package. Only the members
// BarCodeService calls: TYPE, AlignmentPositions, IncludeLabel, Alignment and Encode. The bar
// patterns come from ZXing.Net (package ZXing.Net) where it writes the symbology, the others from
// the small encoders in Symbologies.cs. Drawing uses System.Drawing, so it runs on Windows only.
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using ZXing;

[assembly: InternalsVisibleTo("SmartPortal.Tests")]

namespace BarcodeLib
{
    public enum TYPE
    {
        UNSPECIFIED, UPCA, UPCE, UPC_SUPPLEMENTAL_2DIGIT, UPC_SUPPLEMENTAL_5DIGIT, EAN13, JAN13, EAN8, ITF14, Codabar, PostNet, BOOKLAND,
        CODE11, CODE39, CODE39Extended, CODE93, LOGMARS, MSI_Mod10, Interleaved2of5, Standard2of5, CODE128, CODE128A, CODE128B, CODE128C,
        TELEPEN, FIM, PHARMACODE
    }

    public enum AlignmentPositions
    {
        CENTER, LEFT, RIGHT
    }

    public class Barcode
    {
        public bool IncludeLabel { get; set; }

        public AlignmentPositions Alignment { get; set; } = AlignmentPositions.CENTER;

        /// <summary>
        /// Draws Data in the symbology Type on a Width x Height image: bars of equal whole-pixel width,
        /// placed by Alignment, with the data written under them when IncludeLabel is set.
        /// </summary>
        public Image Encode(TYPE Type, string Data, Color ForeColor, Color BackColor, int Width, int Height)
        {
            IBarcode Symbology = GetSymbology(Type, Data);
            string Encoded = Symbology.Encoded_Value;

            int BarWidth = Width / Encoded.Length;
            if (BarWidth < 1)
                throw new Exception("Image width " + Width + " is too small for " + Encoded.Length + " bars.");
            int Shift = 0;
            switch (Alignment)
            {
                case AlignmentPositions.CENTER:
                    Shift = (Width - BarWidth * Encoded.Length) / 2;
                    break;
                case AlignmentPositions.RIGHT:
                    Shift = Width - BarWidth * Encoded.Length;
                    break;
            }

            Bitmap Result = new Bitmap(Width, Height);
            using (Graphics Graphic = Graphics.FromImage(Result))
            using (SolidBrush Fore = new SolidBrush(ForeColor))
            {
                Graphic.Clear(BackColor);
                int BarHeight = Height;
                if (IncludeLabel)
                {
                    using (Font LabelFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold))
                    using (StringFormat Center = new StringFormat { Alignment = StringAlignment.Center })
                    {
                        int LabelHeight = (int)Math.Ceiling(Graphic.MeasureString(Symbology.RawData, LabelFont).Height);
                        BarHeight = Math.Max(1, Height - LabelHeight);
                        Graphic.DrawString(Symbology.RawData, LabelFont, Fore, new RectangleF(0, BarHeight, Width, LabelHeight), Center);
                    }
                }
                for (int i = 0; i < Encoded.Length; i++)
                {
                    if (Encoded[i] == '1')
                        Graphic.FillRectangle(Fore, Shift + i * BarWidth, 0, BarWidth, BarHeight);
                }
            }
            return Result;
        }

        /// <summary>
        /// The encoder of a symbology for Data; its Encoded_Value is the row of modules ('1' bar, '0' space).
        /// </summary>
        internal static IBarcode GetSymbology(TYPE Type, string Data)
        {
            if (string.IsNullOrEmpty(Data))
                throw new Exception("No data to encode.");
            switch (Type)
            {
                case TYPE.UPCA:
                    return new ZXingSymbology(Data, BarcodeFormat.UPC_A);
                case TYPE.UPCE:
                    return new ZXingSymbology(Data, BarcodeFormat.UPC_E);
                case TYPE.UPC_SUPPLEMENTAL_2DIGIT:
                case TYPE.UPC_SUPPLEMENTAL_5DIGIT:
                    return new UPCSupplement(Data, Type == TYPE.UPC_SUPPLEMENTAL_2DIGIT ? 2 : 5);
                case TYPE.EAN13:
                    return new ZXingSymbology(Data, BarcodeFormat.EAN_13);
                case TYPE.JAN13:
                    return new ZXingSymbology(Data, BarcodeFormat.EAN_13, null, "49");
                case TYPE.BOOKLAND:
                    return new Bookland(Data);
                case TYPE.EAN8:
                    return new ZXingSymbology(Data, BarcodeFormat.EAN_8);
                case TYPE.ITF14:
                    return new ZXingSymbology(Data.Length == 13 ? Data + CheckDigit(Data) : Data, BarcodeFormat.ITF, null, null, 14);
                case TYPE.Interleaved2of5:
                    return new ZXingSymbology(Data, BarcodeFormat.ITF);
                case TYPE.Codabar:
                    return new ZXingSymbology(Data, BarcodeFormat.CODABAR);
                case TYPE.CODE39:
                case TYPE.CODE39Extended:
                case TYPE.LOGMARS:
                    return new ZXingSymbology(Data, BarcodeFormat.CODE_39);
                case TYPE.CODE93:
                    return new ZXingSymbology(Data, BarcodeFormat.CODE_93);
                case TYPE.MSI_Mod10:
                    return new ZXingSymbology(Data + MSIMod10(Data), BarcodeFormat.MSI);
                case TYPE.CODE128:
                    return new ZXingSymbology(Data, BarcodeFormat.CODE_128);
                case TYPE.CODE128A:
                    return new ZXingSymbology(Data, BarcodeFormat.CODE_128, "A");
                case TYPE.CODE128B:
                    return new ZXingSymbology(Data, BarcodeFormat.CODE_128, "B");
                case TYPE.CODE128C:
                    return new ZXingSymbology(Data, BarcodeFormat.CODE_128, "C");
                case TYPE.Standard2of5:
                    return new Standard2of5(Data);
                case TYPE.CODE11:
                    return new Code11(Data);
                case TYPE.PHARMACODE:
                    return new Pharmacode(Data);
                case TYPE.FIM:
                    return new FIM(Data);
                default:
                    throw new Exception("Encoding type " + Type + " is not supported.");
            }
        }

        /// <summary>
        /// The GS1 check digit (weights 3 and 1 from the right) of a string of digits.
        /// </summary>
        internal static int CheckDigit(string Digits)
        {
            int Sum = 0;
            for (int i = 0; i < Digits.Length; i++)
                Sum += (Digits[Digits.Length - 1 - i] - '0') * (i % 2 == 0 ? 3 : 1);
            return (10 - Sum % 10) % 10;
        }

        /// <summary>
        /// The Mod 10 (Luhn) check digit of MSI.
        /// </summary>
        internal static int MSIMod10(string Digits)
        {
            int Sum = 0;
            for (int i = 0; i < Digits.Length; i++)
            {
                int Digit = Digits[Digits.Length - 1 - i] - '0';
                if (i % 2 == 0)
                {
                    Digit *= 2;
                    if (Digit > 9) Digit -= 9;
                }
                Sum += Digit;
            }
            return (10 - Sum % 10) % 10;
        }
    }
}
