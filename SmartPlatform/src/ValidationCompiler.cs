/*
 * Static checks for field values: length limits, phone and mobile numbers, numbers, http or https
 * URLs, e-mail addresses, dates and times, and whether an image, audio, video or file reference
 * points at something usable. The media checks accept data: URIs outright and resolve other
 * addresses through Application. They accept absolute web addresses and otherwise require a
 * matching extension type and an existing file. The e-mail check converts the domain to ASCII
 * through a Regex callback that reports failure in a per-thread flag.
 */
using System;
using System.Globalization;
using System.Net.Security;
using System.Net.Sockets;
using System.Text.RegularExpressions;

public static class ValidationCompiler
{
    /// <summary>
    /// An optional plus sign with two digits, then exactly ten digits. For example, +121234567890
    /// and 0123456789 match, but a nine-digit number does not.
    /// </summary>
    public const string motif = "^([+]\\d{2})?\\d{10}$";
    /// <summary>
    /// ThreadStatic gives each thread its own copy of the flag that DomainMapper sets and
    /// IsValidEmail reads, so concurrent e-mail checks on different threads do not share it.
    /// </summary>
    [ThreadStatic]
    static bool invalid;

    static string DomainMapper(Match match)
    {
        // IdnMapping class with default property values.
        IdnMapping idn = new IdnMapping();

        // Group 1 is the @ and group 2 the domain. The domain is converted to its ASCII form, so a
        // Unicode domain becomes its xn-- form, and a domain that cannot be converted sets the
        // flag instead of throwing.
        string domainName = match.Groups[2].Value;
        try
        {
            domainName = idn.GetAscii(domainName);
        }
        catch (ArgumentException)
        {
            invalid = true;
        }
        return match.Groups[1].Value + domainName;
    }

    /// <summary>
    /// A limit of zero is ignored. The minimum is checked first, so a value that breaks both limits
    /// reports MinLength.
    /// </summary>
    public static Boolean IsValidItem(AdvUser User, ObjectItem Item, String Value, out String Message)
    {
        if (Item.ItemMinLength != 0 && Value.Length < Item.ItemMinLength)
        {
            Message = "MinLength";
            return false;
        }
        else if (Item.ItemMaxLength != 0 && Value.Length > Item.ItemMaxLength)
        {
            Message = "MaxLength";
            return false;
        }
        Message = "";
        return true;
    }

    /// <summary>
    /// A phone number must be at least eight characters, match motif and also parse as a number in
    /// the user's number format. Null or empty input is invalid.
    /// </summary>
    public static Boolean IsValidPhone(AdvUser User, RunOption RunOption, String phone)
    {
        if (!String.IsNullOrEmpty(phone))
        {
            if (phone.Length < 8)
            {
                return false;
            }

            if (!Regex.IsMatch(phone, motif))
            {
                return false;
            }

            return AdvNumber.TryParse(User.NumberFormat(RunOption), phone, out float _);
        }
        return false;
    }

    /// <summary>
    /// Unlike IsValidPhone, matching motif is enough on its own here. Text that does not match
    /// still passes if it parses as a number in the user's format, so 12345678 passes when that
    /// format accepts it.
    /// </summary>
    public static Boolean IsValidMobile(AdvUser User, RunOption RunOption, String phone)
    {
        if (!String.IsNullOrEmpty(phone))
        {
            if (phone.Length < 8)
            {
                return false;
            }

            if (Regex.IsMatch(phone, motif))
            {
                return true;
            }

            return AdvNumber.TryParse(User.NumberFormat(RunOption), phone, out float _);

        }
        return false;
    }

    public static Boolean IsValidNumber(AdvUser User, RunOption RunOption, String Number)
    {
        return AdvNumber.TryParse(User.NumberFormat(RunOption), Number, out float _);
    }

    /// <summary>
    /// Only absolute http and https URLs pass; relative paths and other schemes such as ftp fail.
    /// </summary>
    public static Boolean IsValidUrl(String UrL)
    {
        return Uri.TryCreate(UrL, UriKind.Absolute, out Uri result) && (result.Scheme == Uri.UriSchemeHttp || result.Scheme == Uri.UriSchemeHttps);
    }

    public static Boolean IsValidEmail(String strIn)
    {
        // The flag is reset first because it lives per thread and would otherwise keep its value
        // from an earlier call.
        invalid = false;

        if (String.IsNullOrEmpty(strIn))
            return false;

        // Use IdnMapping class to convert Unicode domain names.
        try
        {
            // Everything after the first @ becomes the domain passed to DomainMapper.
            strIn = Regex.Replace(strIn, @"(@)(.+)$", DomainMapper, RegexOptions.None);
        }
        catch (Exception)
        {
            return false;
        }

        if (invalid)
            return false;

        // Return true if strIn is in valid e-mail format.
        try
        {
            // The local part is either quoted, or starts and ends with a letter or digit with no
            // two dots in a row. The domain is either a bracketed dotted-number address, or
            // dot-separated labels ending in a top-level label of 2 to 17 letters or digits.
            // Letter case is ignored.
            return Regex.IsMatch(strIn,
                @"^(?(\"")(\""[^\""]+?\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$",
                RegexOptions.IgnoreCase);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Accepts data: URIs without inspection, and any address that resolves to an absolute http or
    /// https URL or starts with the default image root. Any other address must contain a dot, have
    /// an image extension, not be one of the two no-image placeholders, and exist as a file.
    /// </summary>
    public static Boolean IsValidImage(AdvUser User, RunOption RunOption, String ImageUrl)
    {
        if (String.IsNullOrWhiteSpace(ImageUrl))
        {
            return false;
        }

        if (ImageUrl.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (ImageUrl.Contains('.'))
        {
            ImageUrl = Application.CheckImageUrl(User, RunOption, ImageUrl, "", "");

            if (ImageUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || ImageUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            String RootUrl = User.GetUrl(RunOption, Application.DefaultImageUrl);

            if (ImageUrl.StartsWith(RootUrl, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            ExtensionItem Extension = Extensions.GetByFile(ImageUrl);

            if (Extension != null)
            {
                if (Extension.ExtensionType == ExtensionType.Image)
                {
                    if (String.Equals(ImageUrl, Application.NoImageAddress, StringComparison.OrdinalIgnoreCase) || String.Equals(ImageUrl, "/themes/base/images/nopicture.png", StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }

                    return Application.Files.Exists(User, RunOption, ImageUrl);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Follows the same steps as IsValidImage but requires an audio extension, and has no
    /// default-root or placeholder checks. IsValidVideo below does the same for video.
    /// </summary>
    public static Boolean IsValidAudio(AdvUser User, RunOption RunOption, String ImageUrl)
    {
        if (String.IsNullOrWhiteSpace(ImageUrl))
        {
            return false;
        }

        if (ImageUrl.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (ImageUrl.Contains('.'))
        {
            ImageUrl = Application.CheckImageUrl(User, RunOption, ImageUrl, "", "");

            if (ImageUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || ImageUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            ExtensionItem Extension = Extensions.GetByFile(ImageUrl);

            if (Extension != null)
            {
                return (Extension.ExtensionType == ExtensionType.Audio) && Application.Files.Exists(User, RunOption, ImageUrl);
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    public static Boolean IsValidVideo(AdvUser User, RunOption RunOption, String ImageUrl)
    {
        if (String.IsNullOrWhiteSpace(ImageUrl))
        {
            return false;
        }

        if (ImageUrl.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (ImageUrl.Contains('.'))
        {
            ImageUrl = Application.CheckImageUrl(User, RunOption, ImageUrl, "", "");

            if (ImageUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || ImageUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            ExtensionItem Extension = Extensions.GetByFile(ImageUrl);

            if (Extension != null)
            {
                return (Extension.ExtensionType == ExtensionType.Video) && Application.Files.Exists(User, RunOption, ImageUrl);
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Unlike the media checks, there is no dot requirement and no extension check. data: and
    /// absolute web addresses pass, and anything else must exist as a file once CheckFileUrl has
    /// resolved it.
    /// </summary>
    public static Boolean IsValidFile(AdvUser User, RunOption RunOption, String FileUrL)
    {
        if (FileUrL.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (FileUrL.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || FileUrL.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }
        else
        {
            return Application.Files.Exists(User, RunOption, Application.CheckFileUrl(User, RunOption, FileUrL));
        }
    }

    /// <summary>
    /// Parses with DateTime.TryParse under the current culture and rejects any year up to 1900, so
    /// 1900-05-01 fails and 1901-01-01 passes.
    /// </summary>
    public static Boolean IsValidDate(AdvUser User, String Date)
    {
        if (DateTime.TryParse(Date, out DateTime Value))
        {
            if (Value.Year > 1900 && Value > DateTime.MinValue)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Any text DateTime.TryParse accepts passes, full dates included, not only times of day.
    /// </summary>
    public static Boolean IsValidTime(AdvUser User, String Time)
    {
        return DateTime.TryParse(Time, out _);
    }
}
