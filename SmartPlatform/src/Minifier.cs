using NUglify;

/// <summary>
/// Minifies a file's text by its extension (".js", ".css", ".htm"/".html") through NUglify. Any
/// other extension, or text that NUglify reports errors for, is returned unchanged.
/// </summary>
public static class Minifier
{
    public static string minify(string Text, string Extension)
    {
        if (string.IsNullOrEmpty(Text) || string.IsNullOrEmpty(Extension))
        {
            return Text;
        }
        UglifyResult Result;
        switch (Extension.TrimStart('.').ToLowerInvariant())
        {
            case "js":
                Result = Uglify.Js(Text);
                break;
            case "css":
                Result = Uglify.Css(Text);
                break;
            case "htm":
            case "html":
                Result = Uglify.Html(Text);
                break;
            default:
                return Text;
        }
        if (Result.HasErrors || Result.Code == null)
        {
            return Text;
        }
        return Result.Code;
    }
}
