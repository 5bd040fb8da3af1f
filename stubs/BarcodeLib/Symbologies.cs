// Part of the small working replacement of BarcodeLib (see Barcode.cs): one encoder per symbology,
// each on BarcodeCommon as in BarcodeLib. Encoded_Value is the row of modules, '1' a bar and '0' a
// space; wide elements of Code 11 and Standard 2 of 5 are three modules.
using System;
using System.Collections.Generic;
using System.Text;
using ZXing;

namespace BarcodeLib
{
    internal interface IBarcode
    {
        string Encoded_Value { get; }
        string RawData { get; }
    }

    /// <summary>
    /// A symbology that ZXing.Net writes; Prefix and Length are the data rules of JAN-13 and ITF-14.
    /// </summary>
    internal class ZXingSymbology : BarcodeCommon, IBarcode
    {
        public string Encoded_Value { get; private set; }

        public ZXingSymbology(string Data, BarcodeFormat Format, string CodeSet = null, string Prefix = null, int Length = 0)
        {
            Raw_Data = Data;
            if (Prefix != null && !Data.StartsWith(Prefix))
                Error("Data must start with " + Prefix + ".");
            if (Length > 0 && Data.Length != Length)
                Error("Data length must be " + Length + ".");
            Dictionary<EncodeHintType, object> Hints = new Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, 0 } };
            if (CodeSet != null)
                Hints[EncodeHintType.FORCE_CODE_SET] = CodeSet;
            try
            {
                ZXing.Common.BitMatrix Matrix = new MultiFormatWriter().encode(Data, Format, 0, 1, Hints);
                StringBuilder Result = new StringBuilder(Matrix.Width);
                for (int x = 0; x < Matrix.Width; x++)
                    Result.Append(Matrix[x, 0] ? '1' : '0');
                Encoded_Value = Result.ToString();
            }
            catch (ArgumentException ex)
            {
                Error(ex.Message);
            }
        }
    }

    /// <summary>
    /// Bookland: the ISBN (9 or 10 digits, dashes allowed) as EAN-13 with the prefix 978.
    /// </summary>
    internal class Bookland : BarcodeCommon, IBarcode
    {
        public string Encoded_Value { get; private set; }

        public Bookland(string Data)
        {
            Raw_Data = Data;
            string Isbn = Data.Replace("-", "");
            if ((Isbn.Length != 9 && Isbn.Length != 10) || !CheckNumericOnly(Isbn.Substring(0, 9)))
                Error("ISBN must be 9 or 10 digits.");
            Encoded_Value = new ZXingSymbology("978" + Isbn.Substring(0, 9), BarcodeFormat.EAN_13).Encoded_Value;
        }
    }

    /// <summary>
    /// The 2 or 5 digit add-on of UPC/EAN: start 1011, digits in L or G code by the parity pattern,
    /// 01 between digits.
    /// </summary>
    internal class UPCSupplement : BarcodeCommon, IBarcode
    {
        private static readonly string[] LCodes = { "0001101", "0011001", "0010011", "0111101", "0100011", "0110001", "0101111", "0111011", "0110111", "0001011" };
        private static readonly string[] GCodes = { "0100111", "0110011", "0011011", "0100001", "0011101", "0111001", "0000101", "0010001", "0001001", "0010111" };
        private static readonly string[] Parity2 = { "LL", "LG", "GL", "GG" };
        private static readonly string[] Parity5 = { "GGLLL", "GLGLL", "GLLGL", "GLLLG", "LGGLL", "LLGGL", "LLLGG", "LGLGL", "LGLLG", "LLGLG" };

        public string Encoded_Value { get; private set; }

        public UPCSupplement(string Data, int Digits)
        {
            Raw_Data = Data;
            if (Data.Length != Digits || !CheckNumericOnly(Data) || Data.IndexOfAny(new[] { '-', '+' }) >= 0)
                Error("Data must be " + Digits + " digits.");
            string Parity;
            if (Digits == 2)
            {
                Parity = Parity2[int.Parse(Data) % 4];
            }
            else
            {
                int Sum = 0;
                for (int i = 0; i < Data.Length; i++)
                    Sum += (Data[i] - '0') * (i % 2 == 0 ? 3 : 9);
                Parity = Parity5[Sum % 10];
            }
            StringBuilder Result = new StringBuilder("1011");
            for (int i = 0; i < Data.Length; i++)
            {
                if (i > 0) Result.Append("01");
                Result.Append(Parity[i] == 'L' ? LCodes[Data[i] - '0'] : GCodes[Data[i] - '0']);
            }
            Encoded_Value = Result.ToString();
        }
    }

    /// <summary>
    /// Standard (industrial) 2 of 5: five bars a digit, two of them wide, narrow spaces; start bars
    /// wide wide narrow, stop bars wide narrow wide.
    /// </summary>
    internal class Standard2of5 : BarcodeCommon, IBarcode
    {
        private static readonly string[] Patterns = { "NNWWN", "WNNNW", "NWNNW", "WWNNN", "NNWNW", "WNWNN", "NWWNN", "NNNWW", "WNNWN", "NWNWN" };

        public string Encoded_Value { get; private set; }

        public Standard2of5(string Data)
        {
            Raw_Data = Data;
            if (!CheckNumericOnly(Data) || Data.IndexOfAny(new[] { '-', '+' }) >= 0)
                Error("Standard 2 of 5 encodes digits only.");
            StringBuilder Bars = new StringBuilder("WWN");
            foreach (char Digit in Data)
                Bars.Append(Patterns[Digit - '0']);
            Bars.Append("WNW");
            StringBuilder Result = new StringBuilder();
            foreach (char Bar in Bars.ToString())
                Result.Append(Bar == 'W' ? "1110" : "10");
            Encoded_Value = Result.ToString();
        }
    }

    /// <summary>
    /// Code 11: digits and '-', each five elements (bar space bar space bar) and a narrow space,
    /// between start/stop characters, with check character C and, from ten characters on, K.
    /// </summary>
    internal class Code11 : BarcodeCommon, IBarcode
    {
        private const string Characters = "0123456789-";
        private static readonly string[] Patterns = { "NNNNW", "WNNNW", "NWNNW", "WWNNN", "NNWNW", "WNWNN", "NWWNN", "NNNWW", "WNNWN", "WNNNN", "NNWNN" };
        private const string StartStop = "NNWWN";

        public string Encoded_Value { get; private set; }

        public Code11(string Data)
        {
            Raw_Data = Data;
            foreach (char Item in Data)
                if (Characters.IndexOf(Item) < 0)
                    Error("Code 11 encodes digits and '-' only.");
            string Full = Data + Check(Data, 10);
            if (Data.Length >= 10)
                Full += Check(Full, 9);
            StringBuilder Result = new StringBuilder();
            Append(Result, StartStop);
            foreach (char Item in Full)
                Append(Result, Patterns[Characters.IndexOf(Item)]);
            Append(Result, StartStop);
            Encoded_Value = Result.ToString(0, Result.Length - 1);
        }

        private static char Check(string Data, int MaxWeight)
        {
            int Sum = 0;
            for (int i = 0; i < Data.Length; i++)
                Sum += Characters.IndexOf(Data[Data.Length - 1 - i]) * (i % MaxWeight + 1);
            return Characters[Sum % 11];
        }

        private static void Append(StringBuilder Result, string Pattern)
        {
            for (int i = 0; i < Pattern.Length; i++)
                Result.Append(i % 2 == 0 ? '1' : '0', Pattern[i] == 'W' ? 3 : 1);
            Result.Append('0');
        }
    }

    /// <summary>
    /// Pharmacode (one track): a number from 3 to 131070 as narrow and wide bars, two-module spaces.
    /// </summary>
    internal class Pharmacode : BarcodeCommon, IBarcode
    {
        public string Encoded_Value { get; private set; }

        public Pharmacode(string Data)
        {
            Raw_Data = Data;
            int Number;
            if (!int.TryParse(Data, out Number) || Number < 3 || Number > 131070)
                Error("Pharmacode encodes a number from 3 to 131070.");
            List<string> Bars = new List<string>();
            while (Number > 0)
            {
                if (Number % 2 == 0)
                {
                    Bars.Insert(0, "111");
                    Number = (Number - 2) / 2;
                }
                else
                {
                    Bars.Insert(0, "1");
                    Number = (Number - 1) / 2;
                }
            }
            Encoded_Value = string.Join("00", Bars);
        }
    }

    /// <summary>
    /// Facing Identification Mark of US mail: A, B, C or D.
    /// </summary>
    internal class FIM : BarcodeCommon, IBarcode
    {
        public string Encoded_Value { get; private set; }

        public FIM(string Data)
        {
            Raw_Data = Data;
            switch (Data.Trim().ToUpper())
            {
                case "A": Encoded_Value = "110010011"; break;
                case "B": Encoded_Value = "101101101"; break;
                case "C": Encoded_Value = "110101011"; break;
                case "D": Encoded_Value = "111010111"; break;
                default: Error("FIM is A, B, C or D."); break;
            }
        }
    }
}
