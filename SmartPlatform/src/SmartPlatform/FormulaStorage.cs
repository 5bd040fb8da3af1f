/*
 * Formats a byte count for display as the DigitalStorage formula. Run accepts only the "auto"
 * formula. auto parses the number with the user's number format and, while it exceeds 1024,
 * divides by 1024 and steps the unit from Byte through KB, MB and GB to TB.
 */
using System;
using System.Text.Json;
using System.Net.Mail;
using System.Net.Sockets;
using System.Management;
using System.IO.Compression;
using System.Web;
using System.CodeDom.Compiler;

namespace SmartPlatform
{
    internal static class FormulaStorage
    {


        public static FunctionResult Run(AdvUser User, RunOption RunOption, string Formula, string Number, JsonList BaseDetail)
        {
            if (Formula == "auto")
                return auto(User, RunOption, Formula, Number, BaseDetail);

            return new FunctionResult("Not Found Formula");
        }


        public static FunctionResult auto(AdvUser User, RunOption RunOption, string Formula, string Number, JsonList BaseDetail)
        {
            FormulaStorageType Storage = FormulaStorageType.Byte;

            decimal value;
            if (AdvNumber.TryParse(User.NumberFormat(RunOption), Number, out value))
            {
                // Limits are strict, so exactly 1024 stays "1024 Byte". Values up to 1024 keep
                // their original text, and text that does not parse is returned unchanged with no
                // unit.
                if (value > 1024)
                {
                    Storage = FormulaStorageType.KB;
                    value = value / 1024;

                    if (value > 1024)
                    {
                        Storage = FormulaStorageType.MB;
                        value = value / 1024;

                        if (value > 1024)
                        {
                            Storage = FormulaStorageType.GB;
                            value = value / 1024;

                            if (value > 1024)
                            {
                                Storage = FormulaStorageType.TB;
                                value = value / 1024;
                            }
                        }
                    }
                    // Math.Round on a decimal rounds halves to even, so 2560 becomes 2.5 KB and is
                    // rounded to 2 before formatting.
                    return new FunctionResult(System.Math.Round(value).ToString(User.NumberFormat(RunOption).Format) + " " + Storage.ToString());
                }
                else
                {
                    return new FunctionResult(Number + " " + Storage.ToString());
                }
            }
            
            return new FunctionResult(Number);
        }
    }
}
