/*
 * Maps file extensions to the handlers that the media admin pages and file requests use, and
 * implements those handlers. Initial registers each group of extensions with six handlers in a
 * fixed order: a view page, an edit page, a property table, a request parser, a thumbnail builder
 * and an upload validator. The page builders follow one path. They take FileName from the request,
 * confine it with GetFileName, build an AdvObjectItem tree, compile it with ElementCompiler, and
 * wrap it with UltraPage.ShowPage under a toolbar from GetEditMenu. Editable types run in two
 * rounds keyed on Confirm: the first renders a form that posts Confirm back, and the second saves
 * the posted content.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Http;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.IdentityModel.Tokens;
using TwoFactorAuthNet;
using System.Web;

static class ManageExtension
{
    /// <summary>
    /// Each row joins its extensions with '|' and passes handlers in the same order: view page,
    /// edit page, properties, request parser, thumbnail, upload validator. These calls are the only
    /// place this class populates Extensions. Only the first image row uses ValidateImage; every
    /// other row goes through ValidateFile, which accepts any bytes.
    /// </summary>
    public static void Initial()
    {
        // Images
        Extensions.Add(".jpg|.jpeg|.png|.bmp|.jpe|.jif|.jfif|.jfi|.ico", ExtensionType.Image, ShowImageFile, EditImageFile, PropertyImageFile, ParserImage, ThumbnailImage, ValidateImage);
        // These image formats share the image viewers, property reader and thumbnails but not the
        // signature check, so their uploads are not byte-inspected.
        Extensions.Add(".gif|.apng|.avif", ExtensionType.Image, ShowImageFile, EditImageFile, PropertyImageFile, ParserImage, ThumbnailImage, ValidateFile);
        Extensions.Add(".webp|.avif", ExtensionType.Image, ShowImageFile, EditImageFile, PropertyImageFile, ParserImage, ThumbnailImage, ValidateFile);
        // SVG opens in the code editor of ShowHtmlFile for both viewing and editing, and its
        // thumbnail is the file itself.
        Extensions.Add(".svg", ExtensionType.Image, ShowHtmlFile, ShowHtmlFile, PropertyFile, ParserImage, ThumbnailSvg, ValidateFile);

        // Documents
        Extensions.Add(".css|.js|.less", ExtensionType.Document, ShowHtmlFile, ShowHtmlFile, PropertyFile, ParserStyle, ThumbnailStyle, ValidateFile);
        Extensions.Add(".scss|.cass|", ExtensionType.Document, ShowHtmlFile, ShowHtmlFile, PropertyFile, ParserStyle, ThumbnailStyle, ValidateFile);
        Extensions.Add(".htm|.html|.xml", ExtensionType.Document, ShowHtmlFile, ShowHtmlFile, PropertyFile, ParserHtml, ThumbnailHtml, ValidateFile);
        // Plain text files use the text area of ShowTextFile, but their parser is ParserHtml, so
        // requests for them count as HTML requests.
        Extensions.Add(".ini|.txt", ExtensionType.Document, ShowTextFile, ShowTextFile, PropertyFile, ParserHtml, ThumbnailDocument, ValidateFile);
        // Word files, like the archives below other than .zip, are only offered for download;
        // their edit handler is ShowUnknown.
        Extensions.Add(".doc|.docx", ExtensionType.Document, ShowDownload, ShowUnknown, PropertyFile, ParserHtml, ThumbnailDocument, ValidateFile);

        // Compress Files
        Extensions.Add(".zip", ExtensionType.Other, ShowZipFile, ShowZipFile, PropertyFile, ParserCompress, ThumbnailZip, ValidateFile);
        Extensions.Add(".rar|.7z|.tar|.gzip", ExtensionType.Other, ShowDownload, ShowUnknown, PropertyFile, ParserCompress, ThumbnailZip, ValidateFile);
        Extensions.Add(".apk", ExtensionType.Other, ShowDownload, ShowUnknown, PropertyFile, ParserCompress, ThumbnailZip, ValidateFile);
        // SQL scripts get the SQL editor for both view and edit, and count as HTML requests
        // through ParserHtml.
        Extensions.Add(".sql", ExtensionType.Document, ShowSqlFile, ShowSqlFile, PropertyFile, ParserHtml, ThumbnailSql, ValidateFile);

        // Audio      
        Extensions.Add(".mp3|.mav|.3pg", ExtensionType.Audio, ShowMusic, ShowMusic, PropertyFile, ParserMusic, ThumbnailAudio, ValidateFile);

        // Video      
        Extensions.Add(".avi|.flv|.mp4|.webm|.mov|.mpeg|.wma|.mkv", ExtensionType.Video, ShowVideo, ShowVideo, PropertyFile, ParserVideo, ThumbnailVideo, ValidateFile);

        // Data File
        Extensions.Add(".csv|.rss", ExtensionType.Data, ShowCsvFile, ShowCsvFile, PropertyFile, ParserDocument, ThumbnailCsv, ValidateFile);
        // .config files share the spreadsheet viewer and the document request counter.
        Extensions.Add(".xls|.xlsx|.config", ExtensionType.Data, ShowExcelFile, ShowExcelFile, PropertyFile, ParserDocument, ThumbnailXlsx, ValidateFile);
        // JSON is shown through the CSV grid but parsed by ParserJson, which can route a path to a
        // registered action before looking for the file.
        Extensions.Add(".json", ExtensionType.Data, ShowCsvFile, ShowCsvFile, PropertyFile, ParserJson, ThumbnailJson, ValidateFile);

        // Fonts
        Extensions.Add(".woff|.woff2|.ttf", ExtensionType.Font, ShowFontFile, ShowFontFile, PropertyFile, ParserFont, ThumbnailFont, ValidateFile);

        // Web Pages
        Extensions.Add(".php|.asp|.jap|.aspx", ExtensionType.WebPage, ShowPageFile, ShowPageFile, PropertyFile, ParserPage, ThumbnailWeb, ValidateFile);

    }

    /// <summary>
    /// Builds the toolbar that every viewer starts from: Back to the folder listing, an information
    /// dialog and a direct download. Callers append their own buttons afterwards, so these three
    /// always come first.
    /// </summary>
    private static AdvObjectItems GetEditMenu(AdvUser User,RunOption RunOption,string FileAddress)
    {
        AdvObjectItems BaseItems = new AdvObjectItems();
        AdvObjectItem Items;

        Items = BaseItems.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
        // Back returns to the media listing of the file's folder, as worked out by GetAddress.
        Items.Action = User.CreateUrl(RunOption, "/admin/media/?Directory=" + GetAddress(User, FileAddress));
        Items.Title = new() { Value = User.Title(Titles.Back) };
        Items.Image = User.CreateIcon(RunOption, "/object/back.png");

        Items = BaseItems.Add("info", ComponentType.Button, HtmlButtonType.Ultra);
        // Info opens the information page for the same FileName as a dialog; 0.8 and 0.7 are its
        // width and height attribute values.
        Items.Action = User.CreateUrl(RunOption, "/admin/media/info/?FileName=" + FileAddress);
        Items.Title = new() { Value = User.Title(Titles.Information) };
        Items.Image = new("Info.png");
        Items.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        Items.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
        Items.AddAttribute(ItemAttribute.Ultra_Height, 0.7);


        Items = BaseItems.Add("download", ComponentType.Button, HtmlButtonType.Ultra);
        // The download action is the file path itself rather than a CreateUrl route, and carries
        // both the Download attribute and the Download ultra type.
        Items.Action = new(FileAddress);
        Items.Title = new() { Value = User.Title(Titles.Download) };
        Items.Image = new("download.png");
        Items.AddAttribute(ItemAttribute.Download, "true");
        Items.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Download);
        return BaseItems;
    }
    /// <summary>
    /// Confines a requested path to the user's directory or the themes folder. It returns false and
    /// clears FileName when it cannot. Detail is not read. MapAddress comes back as the lowercased
    /// user directory or as DefaultThemesUrl. Every caller reports ErrorFindFileName, or a matching
    /// notice, on false.
    /// </summary>
    private static bool GetFileName(AdvUser User, RunOption RunOption, JsonList Detail, out string MapAddress, ref string FileName)
    {
        MapAddress = User.Directory(RunOption).ToLower();
        // Any segment exactly equal to '..' rejects the path before the prefix test, so
        // 'dir/../other' cannot step out of an allowed prefix. Both '/' and '\' count as
        // separators.
        if (FileName.Split('/', '\\').Contains(".."))
        {
            FileName = "";
            return false;
        }
        // Theme files are accepted even though they lie outside the user directory: the prefix to
        // match switches to DefaultThemesUrl, which is not lowercased.
        if ((FileName.StartsWith(Application.DefaultThemesUrl)))
        {
            MapAddress = Application.DefaultThemesUrl;
        }
        // The prefix test is case-sensitive against the lowercased directory. With directory
        // '/files/u1/', the path '/files/u1/a.png' passes but '/Files/u1/a.png' is rejected and
        // comes back empty.
        if (FileName.StartsWith(MapAddress))
        {
            FileName = MapAddress + FileName.Substring(MapAddress.Length);
            return true;
        }
        else
        {
            FileName = "";
            return false;
        }
    }
    /// <summary>
    /// Works out the media folder to return to from a file path. It takes the text up to and
    /// including the last '/' and keeps it only when it starts with the files, themes or secure
    /// root. Example: '&lt;files&gt;/docs/a.txt' gives '&lt;files&gt;/docs/'. A name with no '/',
    /// or one under any other root, falls back to DefaultFilesUrl.
    /// </summary>
    private static ActionResult GetAddress(AdvUser User, string FileName)
    {
        if (FileName.Contains("/"))
        {
            var BaseDirectory = FileName.Substring(0, FileName.LastIndexOf('/') + 1);
            if (BaseDirectory.StartsWith("/wwwroot" + Application.DefaultThemesUrl))
            {
                // A theme folder lists its files under wwwroot (Platform.OnValidateDirectory): Back shows the theme folder.
                BaseDirectory = BaseDirectory.Substring("/wwwroot".Length);
            }
            // The roots are tried in the order files, themes, secure, and the first prefix that
            // matches decides the result.
            if (BaseDirectory.StartsWith(Application.DefaultFilesUrl))
            {
                return new(Application.DefaultFilesUrl + BaseDirectory.Substring(Application.DefaultFilesUrl.Length));
            }
            else if (BaseDirectory.StartsWith(Application.DefaultThemesUrl))
            {
                return new(Application.DefaultThemesUrl + BaseDirectory.Substring(Application.DefaultThemesUrl.Length));
            }
            else if (BaseDirectory.StartsWith(Application.DefaultSecureUrl))
            {
                return new(Application.DefaultSecureUrl + BaseDirectory.Substring(Application.DefaultSecureUrl.Length));
            }
        }
        return new(Application.DefaultFilesUrl);
    }
    /// <summary>
    /// Read-only image view: a canvas holding the picture, the standard toolbar, and an Edit button
    /// linking to the media edit route for the same file.
    /// </summary>
    private static ActionResult ShowImageFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string FileName = BaseDetail["FileName"].ToString();
        if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
        }
        using AdvObjectItem Object = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
        AdvObjectItem Items;
        Object.Items = new();
        // The picture sits inside a 'Canvas' division rather than directly on the page; Items is
        // reassigned as the tree is walked down.
        Items = Object.Items.Add("Canvas", ComponentType.Division);
        Items.Items = new AdvObjectItems();
        Items = Items.Items.Add("Image", ComponentType.Picture, HtmlPictureType.Image);
        Items.Image = new(FileName);

        using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
        Links.Items = GetEditMenu(User, RunOption, FileName);

        // Edit is appended after GetEditMenu's buttons, so it comes last, and SetAccess ties it to
        // the CanEdit role.
        Items = Links.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
        Items.Action = User.CreateUrl(RunOption, "/admin/media/Edit/?FileName=" + FileName);
        Items.Title = new() { Value = User.Title(Titles.Edit) };
        Items.Image = new("Edit.png");
        Items.SetAccess(User, RunOption, AccessRole.CanEdit);
        return UltraPage.ShowPage(User, RunOption, "/admin/media/", User.Title(Titles.Show), ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, null, BaseDetail.GetList()), "", "", "", Links, BaseDetail);

    }
    /// <summary>
    /// Works in two rounds keyed on Confirm. Without Confirm, it shows the image with the standard
    /// toolbar. With Confirm, it treats the whole request body as a base64-encoded image and writes
    /// it over the file at the mapped path.
    /// </summary>
    private static ActionResult EditImageFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        string FileName = BaseDetail["FileName"].ToString();

        if (GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
        {
            if (BaseDetail["Confirm"] is null)
            {
                using AdvObjectItem Object = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
                Object.Items = new();
                var Items = Object.Items.Add("Canvas", ComponentType.Division);
                Items.Items = new AdvObjectItems();
                Items = Items.Items.Add("Image", ComponentType.Picture, HtmlPictureType.Image);
                Items.Image = new(FileName);
                using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
                Links.Items = GetEditMenu(User, RunOption, FileName);
                return UltraPage.ShowPage(User, RunOption, "/admin/media/", User.Title(Titles.Edit) + " " + FileName, ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, null, BaseDetail.GetList()), "", "", "", Links, BaseDetail);
            }
            else
            {
                try
                {
                    // Themes are switched off for this response before the body is read, so both
                    // the success and the error replies of this round go out with ShowThemes off.
                    RunOption.Page.ShowThemes = false;
                    Stream httpStream = RunOption.Page.Context.Request.Body;
                    using StreamReader BodyReader = new(httpStream, Encoding.Default);
                    // The body is read synchronously to its end. An empty or non-base64 body makes
                    // Convert.FromBase64String throw, which lands in the catch below before
                    // anything is written.
                    string Content = BodyReader.ReadToEndAsync().GetAwaiter().GetResult();
                    using MemoryStream memoryStream = new(Convert.FromBase64String(Content));
                    using Image image = Image.FromStream(memoryStream);
                    // Image.FromStream has already thrown on bytes that are not a readable image,
                    // so only decoded pictures reach this save to the Files.MapPath location of
                    // the checked name.
                    image.Save(User.Program(RunOption).Files.MapPath(User, FileName));
                    return new(User.Message(Messages.SuccessSave));

                }
                catch (Exception e)
                {
                    // Any failure, from reading the body to saving, comes back as an error whose
                    // text is 'Error' followed directly by the exception message, with no
                    // separator.
                    return new(ResultType.Error, "Error" + e.Message);
                }
            }
        }
        else
            return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
    }
    /// <summary>
    /// Makes one Name/Title/Value row for the property tables. Title is Name looked up through
    /// User.Language, so every property name here doubles as a language key.
    /// </summary>
    private static AdvDataRow Property(AdvUser User, string Name, object Value)
    {
        AdvDataRow DataRow = new();
        DataRow.Add("Name", Name);
        DataRow.Add("Title", User.Language.GetString(Name));
        DataRow.Add("Value", Value);
        return DataRow;

    }
    /// <summary>
    /// Builds the shared file property table from FileInfo. A rejected path sets SqlResult to
    /// ErrorFindFileName with -1. Any exception is logged and puts the exception text in SqlResult.
    /// Rows added before the failure stay in the table.
    /// </summary>
    private static AdvData PropertyFile(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        AdvData BaseData = new();
        try
        {
            string FileName = BaseDetail["FileName"].ToString();

            if (!GetFileName(User, RunOption, BaseDetail, out var MapAddress, ref FileName))
            {
                BaseData.SqlResult = new(ResultType.Error, -1, User.Message(Messages.ErrorFindFileName));
            }
            else
            {

                // FileInfo accepts a path whose file is missing, but reading Length then throws. A
                // vanished file therefore ends in the catch after its first rows are added, with
                // Exists shown as false.
                FileInfo Info = new(User.Program(RunOption).Files.MapPath(User, FileName));
                AdvDataRow DataRow = new();

                BaseData.Table.Add(Property(User, "Name", Info.Name));
                BaseData.Table.Add(Property(User, "Directory", Info.Directory));
                BaseData.Table.Add(Property(User, "Exists", Info.Exists));
                BaseData.Table.Add(Property(User, "Extension", Info.Extension));
                BaseData.Table.Add(Property(User, "IsReadOnly", Info.IsReadOnly));
                BaseData.Table.Add(Property(User, "LastAccessTime", Info.LastAccessTime));
                BaseData.Table.Add(Property(User, "LastWriteTime", Info.LastWriteTime));
                BaseData.Table.Add(Property(User, "Length", Info.Length));
                // A file's access rules are read on Windows only (off Windows GetAccessControl throws).
                AuthorizationRuleCollection AccessRules = System.OperatingSystem.IsWindows() ? Info.GetAccessControl().GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier)) : null;
                // Access rules are null off Windows, and then no write rows are added. Explicit
                // and inherited rules are both read, so several rules can match and each adds its
                // own row.
                if (AccessRules != null)
                {
                    foreach (FileSystemAccessRule rule in AccessRules)
                    {

                        // A rule counts only when every bit of the 278 mask is set in its rights;
                        // a rule holding just some of those bits adds nothing. Allow rules add
                        // writeAllow and Deny rules add writeDeny, both with the text of true.
                        if ((Convert.ToInt32(rule.FileSystemRights) & 278) == 278)
                        {
                            if (rule.AccessControlType == AccessControlType.Allow)
                            {
                                BaseData.Table.Add(Property(User, "writeAllow", true.ToString()));
                            }
                            else if (rule.AccessControlType == AccessControlType.Deny)
                            {
                                BaseData.Table.Add(Property(User, "writeDeny", true.ToString()));
                            }

                        }

                    }
                }
                // Success is set only after every row has been added, so a Success result means
                // the table is complete.
                BaseData.SqlResult.ResultType = ResultType.Success;

            }

        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Ignore, Titles.FileSystem, Messages.ErrorConvertData, e.Message);
            BaseData.SqlResult = new(ResultType.Error, -1, e.Message);
        }
        return BaseData;
    }
    /// <summary>
    /// Extends PropertyFile with picture size, resolution and readable metadata. Unlike
    /// PropertyFile, it returns null rather than an error table when FileName is missing or
    /// rejected, so callers must handle null. PropertyFile then checks the same path a second time.
    /// </summary>
    private static AdvData PropertyImageFile(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        if (BaseDetail.IsNullOrEmpty("FileName"))
        {
            return null;
        }
        string FileName = BaseDetail["FileName"].ToString();
        if (!GetFileName(User, RunOption, BaseDetail, out var MapAddress, ref FileName))
        {
            return null;
        }
        // The file rows come first. If PropertyFile failed, its error result is still returned,
        // with any image rows added after.
        AdvData BaseData = PropertyFile(User, RunOption, BaseDetail);
        try
        {
            using Image image = Image.FromFile(User.Program(RunOption).Files.MapPath(User, FileName));
            // Size reads width*height, for example '800*600'. Resolution puts the vertical value
            // before the horizontal one.
            BaseData.Table.Add(Property(User, "Size", image.Width.ToString() + "*" + image.Height.ToString()));
            BaseData.Table.Add(Property(User, "Resolution", image.VerticalResolution.ToString() + "*" + image.HorizontalResolution.ToString()));
            string PropertyName = "";
            string PropertyValue = "";
            ImagPeroperty _property = new ImagPeroperty();
            // Each metadata item is named through ImagPeroperty. Items without a name or with Type
            // 1 are skipped, and values that come back empty add no row.
            foreach (PropertyItem item in image.PropertyItems)
            {
                PropertyName = _property.ReadPropertNameAsString(item);

                if (!string.IsNullOrEmpty(PropertyName) && item.Type != 1)
                {
                    PropertyValue = _property.ReadPropertValueAsString(item);
                    if (string.Equals(PropertyName, "gpslatitude", StringComparison.OrdinalIgnoreCase) || string.Equals(PropertyName, "gpslongitude", StringComparison.OrdinalIgnoreCase))
                    {
                        // A GPS coordinate is expected as six comma-separated numbers: numerator
                        // and denominator for degrees, minutes and seconds. Example:
                        // '40,1,26,1,4632,100' gives 40 + 26/60 + 46.32/3600, about 40.4462. Any
                        // other number of parts leaves the raw text as the value.
                        string[] parts = PropertyValue.Split(',');
                        if (parts.Length == 6)
                        {
                            float Divisor = 1;
                            // When a numerator fails to parse, its out value is 0. When only the
                            // denominator fails, the numerator is kept undivided, because the
                            // division runs only when both parse.
                            if (float.TryParse(parts[0], out float Degrees) && float.TryParse(parts[1], out Divisor))
                            {
                                Degrees = Degrees / Divisor;
                            }

                            if (float.TryParse(parts[2], out float Minutes) && float.TryParse(parts[3], out Divisor))
                            {
                                Minutes = Minutes / Divisor;
                            }

                            if (float.TryParse(parts[4], out float Seconds) && float.TryParse(parts[5], out Divisor))
                            {
                                Seconds = Seconds / Divisor;
                            }
                            // The sum is computed in float and widened to double only for the
                            // round-trip 'R' format, using the user's number format.
                            PropertyValue = ((double)(Degrees + (Minutes / 60) + (Seconds / 3600))).ToString("R", User.NumberFormat(RunOption).Format);
                        }

                    }
                    else if (string.Equals(PropertyName, "datetime", StringComparison.OrdinalIgnoreCase))
                    {
                        // For datetime values, only the date part before the first space has its
                        // ':' separators turned into '/'. So 'YYYY:MM:DD hh:mm:ss' becomes
                        // 'YYYY/MM/DD hh:mm:ss'. A value with no space is left as it is.
                        if (PropertyValue.Contains(' '))
                            PropertyValue = PropertyValue[..PropertyValue.IndexOf(' ')].Replace(":", "/") + PropertyValue[PropertyValue.IndexOf(' ')..];

                    }
                    if (!string.IsNullOrEmpty(PropertyValue))
                        BaseData.Table.Add(Property(User, PropertyName, PropertyValue));
                }
            }
        }
        catch (Exception ex)
        {
            // Failures while opening or reading the picture keep the rows gathered so far; the
            // exception text is added as a Message row.
            BaseData.Table.Add(Property(User, "Message", ex.Message));
        }

        return BaseData;
    }
    /// <summary>
    /// Handles a request for an image path. A path that IsBaseImage does not recognise is first
    /// looked up in the action table of the user's program, or of Code.UserProgram when the user
    /// has no program. A match runs that action through Page_load and counts as a special image
    /// request. Any other request counts as an image request and is answered from the file system.
    /// </summary>
    private static ActionResult ParserImage(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string Path, JsonList BaseDetail)
    {
        if (!Application.IsBaseImage(User, RunOption, Path))
        {
            Int32 UserProgram = Code.UserProgram;
            if (User.Program(RunOption) is not null)
                UserProgram = User.Program(RunOption).ProgramId;
            // CheckUrl returns null when no action claims the path, and the request then falls
            // through to the file checks below.
            ActionItem Act = Application.Actions.CheckUrl(UserProgram, Path);
            if (Act is not null)
            {
                if (User.Business(RunOption) is not null)
                    User.Business(RunOption).RequestCount.SpecialImageRequest++;
                return Application.Page_load(User, RunOption, Act, Path, Act.ActAction, new(BaseDetail));
            }
        }
        if (User.Business(RunOption) is not null)
            User.Business(RunOption).RequestCount.ImageRequest++;
        // Without a file system, the answer is 404 and nothing is rewritten.
        if (BaseSystem is null)
        {
            return new(ResultType.Error404);
        }
        else if (BaseSystem.Exists(User, RunOption, Path))
        {
            // An existing image returns Ignore, where the other parsers return Success or null.
            return new(ResultType.Ignore);
        }
        else
        {
            // A missing image is rewritten to the shared NoImageAddress and answered 404. When the
            // missing path is NoImageAddress itself, no rewrite happens, so a missing placeholder
            // ends in an error instead of being pointed at itself again.
            if (!string.Equals(Path, Application.NoImageAddress, StringComparison.OrdinalIgnoreCase))
            {
                Application.RewriteContext(User, RunOption, RunOption.Page.Context, Application.NoImageAddress);
                return new(ResultType.Error404);
            }
            else
                return new(ResultType.Error, User.Message(Messages.ErrorFindFile));
        }

    }
    /// <summary>
    /// Returns the path of a 128 by 128 thumbnail kept in a '__thumb' folder beside the image. The
    /// thumbnail is created on first request, or again when Renew is present. An icon is its own
    /// thumbnail. If the source cannot be read or scaled, the result is NoImageAddress. Any other
    /// failure is logged and yields the generic none icon.
    /// </summary>
    private static ActionResult ThumbnailImage(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        // A path without '.' leaves Extension empty and goes through thumbnail generation.
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        if (Extension == ".ico")
            return new(Path);
        // Renew is on whenever the parameter is present, whatever its value.
        bool Renew = BaseDetail["Renew"] is not null;
        try
        {
            string BasePath = Path;
            if (BasePath.Contains('/'))
                BasePath = BasePath[..BasePath.LastIndexOf('/')];

            // Example: '/media/a/b.png' has BasePath '/media/a'. The replace gives
            // '/media/a/__thumb//b.png', and collapsing '//' gives '/media/a/__thumb/b.png'.
            var thumbPath = Path.Replace(BasePath, BasePath + "/__thumb/").Replace("//", "/");
            // The single '|' evaluates both sides, so Files.Exists runs even when Renew is already
            // set.
            if (!User.Program(RunOption).Files.Exists(User, RunOption, thumbPath) | Renew)
            {
                // The '__thumb' folder is created on demand the first time any image in that
                // folder needs a thumbnail.
                if (!User.Program(RunOption).Files.DirectoryExists(User, RunOption, BasePath + "/__thumb"))
                    User.Program(RunOption).Files.CreateDirectory(User, RunOption, BasePath + "/__thumb");
                try
                {
                    // On renew, the old thumbnail is deleted before the new one is written, so a
                    // failed regeneration leaves no thumbnail and the answer is NoImageAddress.
                    if (Renew && User.Program(RunOption).Files.Exists(User, RunOption, thumbPath))
                        User.Program(RunOption).Files.Delete(User, RunOption, thumbPath);
                    using Image image = AdvImage.OpenFile(User, RunOption, User.Program(RunOption).Files, Path);
                    if (image is not null)
                    {
                        // The scaled image is saved straight to thumbPath; a false result from
                        // SaveFile switches the answer to NoImageAddress rather than returning a
                        // path that may not exist.
                        if (!AdvImage.SaveFile(User, RunOption, AdvImage.ScaleImage(image, 128, 128), thumbPath))
                            thumbPath = Application.NoImageAddress;
                    }
                    else
                        thumbPath = Application.NoImageAddress;
                    // A full garbage collection is forced after every attempted generation,
                    // whether or not the image loaded.
                    GC.Collect();
                }
                catch (Exception)
                {
                    thumbPath = Application.NoImageAddress;
                }
            }
            // The answer is a path string wrapped in an ActionResult, either the existing
            // thumbnail, the new one, or the placeholder.
            return new(thumbPath);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Software, ResultType.Ignore, Titles.Thumbnail, Messages.ErrorInProcess, ex.Message);
            return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
        }
    }
    /// <summary>
    /// An SVG is used as its own thumbnail, with no scaling and no existence check.
    /// </summary>
    private static ActionResult ThumbnailSvg(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        return new(Path);
    }
    /// <summary>
    /// Checks an upload's leading bytes against the signature for its extension. On a match it
    /// returns Success with the ImageFormat name as detail. An unlisted extension, a mismatch, or
    /// an array shorter than the signature returns Error with empty detail. Take on a short array
    /// yields fewer bytes, so SequenceEqual fails instead of throwing.
    /// </summary>
    private static ActionMessage ValidateImage(AdvUser User, RunOption RunOption, string Path, byte[] bytes)
    {
        byte[] Bmp = Encoding.ASCII.GetBytes("BM"); // BMP
        byte[] Gif = Encoding.ASCII.GetBytes("GIF"); // GIF
        byte[] PNG = new byte[] { 137, 80, 78, 71 }; // PNG
        byte[] TiffL = new byte[] { 73, 73, 42 }; // TIFF little endian
        byte[] TiffB = new byte[] { 77, 77, 42 }; // TIFF big endian
        byte[] Jpeg = new byte[] { 255, 216, 255, 224 }; // jpeg
        byte[] Jpeg2 = new byte[] { 255, 216, 255, 225 }; // jpeg canon
        byte[] WebP = Encoding.ASCII.GetBytes("RIFF");
        byte[] Ico = new byte[] { 0, 0, 1, 0 }; // ICO
        // The extension alone decides which signature is tried, so a PNG renamed to .jpg is
        // rejected.
        switch (Code.GetExtension(Path))
        {
            case ".bmp":
                if ((Bmp.SequenceEqual(bytes.Take(Bmp.Length))))
                    return new(ResultType.Success, Messages.Succussed, ImageFormat.Bmp.ToString());
                break;
            case ".gif":
                if ((Gif.SequenceEqual(bytes.Take(Gif.Length))))
                    return new(ResultType.Success, Messages.Succussed, ImageFormat.Gif.ToString());
                break;
            case ".png":
                if ((PNG.SequenceEqual(bytes.Take(PNG.Length))))
                    return new(ResultType.Success, Messages.Succussed, ImageFormat.Png.ToString());
                break;
            case ".tiff":
                if ((TiffL.SequenceEqual(bytes.Take(TiffL.Length))))
                    return new(ResultType.Success, Messages.Succussed, ImageFormat.Tiff.ToString());
                else if ((TiffB.SequenceEqual(bytes.Take(TiffB.Length))))
                    return new(ResultType.Success, Messages.Succussed, ImageFormat.Tiff.ToString());
                break;
            case ".jpg":
            case ".jpeg":
            case ".jpe":
            case ".jif":
            case ".jfif":
            case ".jfi":
                // Two JPEG header forms are accepted; they differ only in the fourth byte.
                if ((Jpeg.SequenceEqual(bytes.Take(Jpeg.Length))))
                    return new(ResultType.Success, Messages.Succussed, ImageFormat.Jpeg.ToString());
                else if ((Jpeg2.SequenceEqual(bytes.Take(Jpeg2.Length))))
                    return new(ResultType.Success, Messages.Succussed, ImageFormat.Jpeg.ToString());
                break;
            case ".ico":
                if ((Ico.SequenceEqual(bytes.Take(Ico.Length))))
                    return new(ResultType.Success, Messages.Succussed, ImageFormat.Icon.ToString());
                break;
            // .webp checks only the four ASCII bytes 'RIFF' at the start, so any file beginning
            // with them passes.
            case ".webp":
                if ((WebP.SequenceEqual(bytes.Take(WebP.Length))))
                    return new(ResultType.Success, Messages.Succussed, ImageFormat.Webp.ToString());
                break;
        }
        // Both an unlisted extension and a failed match reach this line.
        return new(ResultType.Error, Messages.Error, "");

    }
    /// <summary>
    /// Accepts every upload without looking at Path or bytes.
    /// </summary>
    private static ActionMessage ValidateFile(AdvUser User, RunOption RunOption, string Path, byte[] bytes)
    {
        return new(ResultType.Success, Messages.Success);
    }
    /// <summary>
    /// Code editor for markup, styles, scripts and SVG, in two rounds keyed on Confirm. The first
    /// round loads the file into an Editor inside a form that posts to '/admin/media/open/'. The
    /// second round, with Confirm set, can write a minified copy, saves a history entry, and then
    /// overwrites the file with the posted Html.
    /// </summary>
    private static ActionResult ShowHtmlFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        FileSystem BaseSystem = User.Program(RunOption).Files;
        // Confirm is the switch between the rounds. Its presence, with any value, selects the save
        // branch.
        if (BaseDetail["Confirm"] is null)
        {
            string FileName = BaseDetail["FileName"].ToString();

            if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
            {
                return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
            }
            using AdvObjectItem Object = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
            Object.Items = new();
            Object.Class.Append("sp-h-12");
            var Items = Object.Items.Add("Form", ComponentType.Form, HtmlFormType.NoContainer);
            Items.Items = new();
            Items.Action = User.CreateUrl(RunOption, "/admin/media/open/");
            Items.Class.Append("sp-f-flat");
            Items.AddAttribute(ItemAttribute.Ultra_Submit, "/");
            Items.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");
            Items.AddAttribute(ItemAttribute.AutoTabIndex, true);
            Items.AddAttribute(ItemAttribute.ClassContainer, "sp-h-12");
            // The hidden FileName and Confirm=true are what send the posted form into the save
            // branch of this method.
            var FileNameItem = Items.Items.Add("FileName", ComponentType.Hidden);
            FileNameItem.Value = new(FileName);
            var ConfirmItem = Items.Items.Add("Confirm", ComponentType.Hidden);
            ConfirmItem.Value = new(true.ToString());

            // TopFrame sits on the page outside the form and carries a read-only label and Submit
            // button. The FixFrame inside the form repeats the label, a hidden FileName and a Save
            // button. Both buttons target divSaveMessage.
            var FixFrame = Object.Items.Add("TopFrame", ComponentType.Frame, HtmlFrameType.NoContainer);
            FixFrame.Items = new();
            var FileLabel = FixFrame.Items.Add("FileLabel", ComponentType.Label);
            FileLabel.Value = new(FileName);
            FileLabel.Title = new() { Value = User.Title(Titles.FileName) };
            FileLabel.AddAttribute(ItemAttribute.ColCount, 6);
            FileLabel.ItemIsCompiled = false;
            var SaveButton = FixFrame.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
            SaveButton.Title = new() { Value = User.Title(Titles.Submit) };
            SaveButton.Action = new("/");
            SaveButton.Class.Append(PlatformClass.sp_btn);
            SaveButton.Class.Append("sp-btn-save");
            SaveButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            SaveButton.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");
            SaveButton.AddAttribute(ItemAttribute.ColCount, 6);

            var ShortFrame = Items.Items.Add("FixFrame", ComponentType.Frame, HtmlFrameType.NoContainer);
            ShortFrame.Items = new();
            ShortFrame.Class.Append("sp-f-fixed");


            var FileNameShot = ShortFrame.Items.Add("FileName", ComponentType.Hidden);
            FileNameShot.Value = new(FileName);
            var FileLabelShort = ShortFrame.Items.Add("FileLabel", ComponentType.Label);
            FileLabelShort.Value = new(FileName);
            FileLabelShort.Title = new() { Value = User.Title(Titles.FileName) };
            FileLabelShort.AddAttribute(ItemAttribute.ColCount, 12);
            FileLabelShort.ItemIsCompiled = false;
            var SaveButtonShot = ShortFrame.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            SaveButtonShot.Title = new() { Value = User.Title(Titles.Save) };
            SaveButtonShot.Action = new("/");
            SaveButtonShot.Class.Append(PlatformClass.sp_btn);
            SaveButtonShot.Class.Append("sp-btn-save");
            SaveButtonShot.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            SaveButtonShot.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");
            SaveButtonShot.AddAttribute(ItemAttribute.ColCount, 12);
            // The file is opened with ActionCache.None. The result is owned here and is disposed
            // in the finally below, after ShowPage has built the response.
            var Result = BaseSystem.OpenFile(User, RunOption, FileName, ActionCache.None, out var Message);
            try
            {

                // The [Page_content] and [Page_Title] tokens are passed through Replace into
                // [%...%] forms before compiling, and the compiled output through the reverse
                // Replace after. These two steps must be changed together.
                if (Result.Contains("[Page_content]"))
                {
                    Result.Replace("[Page_content]", "[%Page_content%]");
                }
                if (Result.Contains("[Page_Title]"))
                {
                    Result.Replace("[Page_Title]", "[%Page_Title%]");
                }
                // The editor sits in its own 'Html' division inside the form, and the editor item
                // is also named 'Html'; that name is the key read back as BaseDetail["Html"] when
                // saving.
                var Frame = Items.Items.Add("Html", ComponentType.Division, HtmlDivisionType.NoContainer);
                Frame.Items = new();
                var HtmlControlItem = Frame.Items.Add("Html", ComponentType.Editor);


                // This is System.IO.Path, and the switch is case-sensitive. So '.CSS', and every
                // other extension including .less, .scss, .xml and .svg, gets the Html editor
                // mode.
                string Xtn = Path.GetExtension(FileName).Trim();
                switch (Xtn)
                {
                    case ".css":
                        HtmlControlItem.AddAttribute(ItemAttribute.Type, HtmlEditorType.css);
                        break;
                    case ".sql":
                        HtmlControlItem.AddAttribute(ItemAttribute.Type, HtmlEditorType.sql);
                        break;
                    case ".js":
                        HtmlControlItem.AddAttribute(ItemAttribute.Type, HtmlEditorType.js);
                        break;
                    default:
                        HtmlControlItem.AddAttribute(ItemAttribute.Type, HtmlEditorType.Html);
                        break;
                }
                HtmlControlItem.Class.Append("sp-html");
                HtmlControlItem.Title = new() { Value = User.Title(Titles.Text) };
                HtmlControlItem.Value = Result;
                HtmlControlItem.ItemIsCompiled = false;
                // divSaveMessage is the reply target named by the form and both buttons, and it
                // lives inside the form.
                Items.Items.Add("divSaveMessage", ComponentType.Division, HtmlDivisionType.NoContainer);


                var BaseResult = ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, null, BaseDetail.GetList());
                if (BaseResult.Contains("[%Page_content%]"))
                {
                    BaseResult.Replace("[%Page_content%]", "[Page_content]");
                }
                if (BaseResult.Contains("[%Page_Title%]"))
                {
                    BaseResult.Replace("[%Page_Title%]", "[Page_Title]");
                }
                using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
                Links.Items = GetEditMenu(User, RunOption, FileName);
                var Title = User.Title(Titles.Show) + " " + FileName;
                // ShowPage runs inside the try, so the finally disposes Result only after the page
                // text has been built.
                return UltraPage.ShowPage(User, RunOption, "/admin/media/", Title, BaseResult, "", "", "", Links, BaseDetail);
            }
            finally
            {
                Result?.Dispose();
            }
        }
        else
        {
            // In the save round, the posted FileName must be present and pass GetFileName again,
            // because it arrives with the post.
            if (!BaseDetail.IsNullOrEmpty("FileName"))
            {
                string FileName = BaseDetail["FileName"].ToString();
                if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
                {
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorFindFileName));
                }
                var MinifyStr = "";
                var Minify = false;
                // Minify is on only for the text 'true', in any case; an absent or different value
                // leaves it off.
                if (BaseDetail["Minify"] is not null)
                {
                    MinifyStr = BaseDetail["Minify"].ToString();
                    Minify = string.Equals(MinifyStr, "true", StringComparison.OrdinalIgnoreCase);
                }
                // A minified copy is written beside the file as name.min.ext, so 'site/app.js'
                // becomes 'site/app.min.js'. This is skipped when the name already contains
                // '.min.'. The minifier receives the extension with its dot. A failed copy is only
                // logged and does not stop the main save.
                if (Minify && !FileName.Contains(".min."))
                {
                    var Html = Minifier.minify(BaseDetail["Html"].ToString(), FileName[FileName.LastIndexOf('.')..]);
                    var newFile = FileName[..FileName.LastIndexOf('.')] + ".min" + FileName[FileName.LastIndexOf('.')..];
                    var Content = new UTF8Encoding().GetBytes(Html);
                    if (BaseSystem.SaveFile(User, RunOption, Content, newFile, null, false, false, true).ResultType != ResultType.Success)
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.Custom5, "SaveHtml", "Can not Save Minify File", "");
                    }
                }
                try
                {
                    // History is saved before the overwrite. A failure or exception there is only
                    // logged, so the edit is still written.
                    try
                    {
                        if (BaseSystem.SaveHistory(User, RunOption, FileName).ResultType != ResultType.Success)
                        {
                            Application.Savelog(User, RunOption, LogType.Error, ResultType.Custom5, "SaveHtml", "Can not Save History", "");
                        }
                    }
                    catch (Exception e)
                    {

                        Application.Savelog(User, RunOption, LogType.Error, ResultType.Custom5, "SaveHtml", "Error in Save History", e.Message);
                    }


                    // The posted Html is written as UTF-8. The notice shown afterwards depends on
                    // the SaveFile result type, which also picks the error message.
                    var Content = new UTF8Encoding().GetBytes(BaseDetail["Html"].ToString());
                    var Result = BaseSystem.SaveFile(User, RunOption, Content, FileName, null);
                    if (Result.ResultType == ResultType.Success)
                        return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
                    else
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Result.ResultType));
                }
                catch (Exception e)
                {
                    // Any exception during the save is logged and reported as ErrorInSave; the
                    // minified copy may already have been written by then.
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.Custom5, "SaveHtml", "Can not Save", e.Message);
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
                }
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorFindFile));
            }
        }
    }
    /// <summary>
    /// Answers requests for document paths. Without a file system it returns 404. If the file
    /// exists, it counts an HTML request and returns Success. Otherwise it returns an error
    /// carrying ErrorFindFile.
    /// </summary>
    private static ActionResult ParserHtml(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string Path, JsonList BaseDetail)
    {
        if (BaseSystem == null)
        {
            return new(ResultType.Error404);
        }
        else if (BaseSystem.Exists(User, RunOption, Path))
        {
            if (User.Business(RunOption) is not null)
                User.Business(RunOption).RequestCount.HtmlRequest++;
            return new(ResultType.Success);
        }
        else
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFile));
        }
    }

    /// <summary>
    /// Only '.html' and '.xml' have their own icons; '.htm', and every other extension routed here,
    /// gets none.png.
    /// </summary>
    private static ActionResult ThumbnailHtml(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        switch (Extension)
        {
            case ".html":
                return new(User.GetIcon(RunOption, "/images/extensions/htm.png"));
            case ".xml":
                return new(User.GetIcon(RunOption, "/images/extensions/xml.png"));
            default:
                return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
        }
    }
    /// <summary>
    /// Only '.sql' maps to the SQL icon; anything else gets none.png.
    /// </summary>
    private static ActionResult ThumbnailSql(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        if (Extension == ".sql")
            return new(User.GetIcon(RunOption, "/images/extensions/sql.png"));
        return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
    }
    /// <summary>
    /// Paths containing DefaultObjectsUrl succeed at once and count as base file requests, with no
    /// existence check. Otherwise an existing file returns null rather than Success, and a missing
    /// one gets the standard 404 error page retyped as 403.
    /// </summary>
    private static ActionResult ParserStyle(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string Path, JsonList BaseDetail)
    {
        if (Path.Contains(Application.DefaultObjectsUrl))
        {
            if (User.Business(RunOption) is not null)
                User.Business(RunOption).RequestCount.BaseFileRequest++;
            return new(ResultType.Success);
        }
        if (BaseSystem is null)
        {
            return new(ResultType.Error404);
        }
        else if (BaseSystem.Exists(User, RunOption, Path))
        {
            return null;
        }
        else
        {
            return Application.Page_Error(User, RunOption, ResultType.Error404, BaseDetail).ChangeType(ResultType.Error403);
        }
    }
    /// <summary>
    /// Only '.css' has an icon; .js, .less and the other style sources get none.png.
    /// </summary>
    private static ActionResult ThumbnailStyle(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        if (Extension == ".css")
            return new(User.GetIcon(RunOption, "/images/extensions/css.png"));
        return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
    }
    /// <summary>
    /// Plain text editor using the same two rounds as ShowHtmlFile. It uses a TextArea named
    /// TextFile, has no minify step, and has no token swapping.
    /// </summary>
    private static ActionResult ShowTextFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        FileSystem BaseSystem = User.Program(RunOption).Files;
        if (BaseDetail["Confirm"] is null)
        {
            string FileName = BaseDetail["FileName"].ToString();

            if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
            {
                return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
            }
            using AdvObjectItem Object = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
            Object.Items = new();
            var Items = Object.Items.Add("Form", ComponentType.Form, HtmlFormType.NoContainer);
            Items.Items = new();
            Items.Action = User.CreateUrl(RunOption, "/admin/media/open/");
            Items.Class.Append("sp-f-flat");
            Items.AddAttribute(ItemAttribute.Ultra_Submit, "/");
            Items.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");
            Items.AddAttribute(ItemAttribute.AutoTabIndex, true);
            var FileNameItem = Items.Items.Add("FileName", ComponentType.Hidden);
            FileNameItem.Value = new(FileName);
            var ConfirmItem = Items.Items.Add("Confirm", ComponentType.Hidden);
            ConfirmItem.Value = new(true.ToString());
            var FileLabel = Items.Items.Add("FileLabel", ComponentType.Label);
            FileLabel.Value = new(FileName);
            FileLabel.Title = new() { Value = User.Title(Titles.FileName) };
            var HtmlControlItem = Items.Items.Add("TextFile", ComponentType.TextArea);
            // The file is read straight into the text area's value with ActionCache.None; the out
            // Message is not read.
            HtmlControlItem.Value = BaseSystem.OpenFile(User, RunOption, FileName, ActionCache.None, out var Message);
            HtmlControlItem.Title = new() { Value = User.Title(Titles.Text) };
            HtmlControlItem.Class.Append("sp-hn-12");
            HtmlControlItem.Class.Append("sp-html");
            HtmlControlItem.AddAttribute(ItemAttribute.ClassContainer, "sp-h-12");
            var SaveButton = Items.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
            SaveButton.Action = new("/");
            SaveButton.Title = new() { Value = User.Title(Titles.Submit) };
            SaveButton.Class.Append(PlatformClass.sp_btn);
            SaveButton.Class.Append("sp-btn-save");
            SaveButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            // The Submit reply goes to divSubmitMessage, added just below, while the form itself
            // names divSaveMessage.
            SaveButton.AddAttribute(ItemAttribute.Ultra_Target, "divSubmitMessage");
            Items.Items.Add("divSubmitMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
            using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
            Links.Items = GetEditMenu(User, RunOption, FileName);
            var Title = User.Title(Titles.Show) + " " + FileName;
            return UltraPage.ShowPage(User, RunOption, "/admin/media/", Title, ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, null, BaseDetail.GetList()), "", "", "", Links, BaseDetail);
        }
        else
        {
            if (!BaseDetail.IsNullOrEmpty("FileName"))
            {
                try
                {
                    string FileName = BaseDetail["FileName"].ToString();
                    // The posted FileName is checked again before anything is written.
                    if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
                    {
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorFindFileName));
                    }

                    // A history failure reported through the result is logged and the save goes
                    // on. An exception from SaveHistory, however, lands in the outer catch, and
                    // the file is not written.
                    if (BaseSystem.SaveHistory(User, RunOption, FileName).ResultType != ResultType.Success)
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.Custom5, "SaveHtml", "Can not Save History", "");
                    }
                    // The posted TextFile value is written as UTF-8 over the checked file.
                    var Content = new UTF8Encoding().GetBytes(BaseDetail["TextFile"].ToString());
                    var Result = BaseSystem.SaveFile(User, RunOption, Content, FileName, null);
                    if (Result.ResultType == ResultType.Success)
                        return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
                    else
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
                }
                catch (Exception e)
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.Custom5, "SaveHtml", "Can not Save", e.Message);
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
                }
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorFindFile));
            }
        }
    }
    /// <summary>
    /// Same two rounds as ShowTextFile, but with an SQL editor in place of the text area. The save
    /// hands the posted text to SaveFile wrapped in an ActionResult rather than as UTF-8 bytes.
    /// </summary>
    private static ActionResult ShowSqlFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        FileSystem BaseSystem = User.Program(RunOption).Files;
        if (BaseDetail["Confirm"] is null)
        {
            string FileName = BaseDetail["FileName"].ToString();

            if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
            {
                return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
            }
            using AdvObjectItem Object = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
            Object.Items = new();
            var Items = Object.Items.Add("Form", ComponentType.Form, HtmlFormType.NoContainer);
            Items.Action = User.CreateUrl(RunOption, "/admin/media/open/");
            Items.Items = new();
            Items.Class.Append(PlatformClass.sp_f_flat);
            Items.AddAttribute(ItemAttribute.Ultra_Submit, "/");
            Items.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");
            Items.AddAttribute(ItemAttribute.AutoTabIndex, true);
            var FileNameItem = Items.Items.Add("FileName", ComponentType.Hidden);
            FileNameItem.Value = new(FileName);
            var ConfirmItem = Items.Items.Add("Confirm", ComponentType.Hidden);
            ConfirmItem.Value = new(true.ToString());
            var FileLabel = Items.Items.Add("FileLabel", ComponentType.Label);
            FileLabel.Value = new(FileName);
            FileLabel.Title = new() { Value = User.Title(Titles.FileName) };
            // The editor item is named TextFile, the key the save round reads; its content is not
            // recompiled.
            var HtmlControlItem = Items.Items.Add("TextFile", ComponentType.Editor, HtmlEditorType.sql);
            HtmlControlItem.Value = BaseSystem.OpenFile(User, RunOption, FileName, ActionCache.None, out var Message);
            HtmlControlItem.Title = new() { Value = User.Title(Titles.Text) };
            HtmlControlItem.Class.Append("sp-hn-6");
            HtmlControlItem.AddAttribute(ItemAttribute.ClassContainer, "sp-h-12");
            HtmlControlItem.ItemIsCompiled = false;
            var SaveButton = Items.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
            SaveButton.Action = new("/");
            SaveButton.Title = new() { Value = User.Title(Titles.Submit) };
            SaveButton.Class.Append(PlatformClass.sp_btn);
            SaveButton.Class.Append("sp-btn-save");
            SaveButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            SaveButton.AddAttribute(ItemAttribute.Ultra_Target, "divSubmitMessage");
            Items.Items.Add("divSubmitMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
            using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
            Links.Items = GetEditMenu(User, RunOption, FileName);
            var Title = User.Title(Titles.Show) + " " + FileName;
            return UltraPage.ShowPage(User, RunOption, "/admin/media/", Title, ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, null, BaseDetail.GetList()), "", "", "", Links, BaseDetail);
        }
        else
        {
            if (!BaseDetail.IsNullOrEmpty("FileName"))
            {
                try
                {
                    string FileName = BaseDetail["FileName"].ToString();
                    if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
                    {
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorFindFileName));
                    }

                    if (BaseSystem.SaveHistory(User, RunOption, FileName).ResultType != ResultType.Success)
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.Custom5, "SaveHtml", "Can not Save History", "");
                    }
                    var Result = BaseSystem.SaveFile(User, RunOption, new ActionResult(BaseDetail["TextFile"].ToString()), FileName);
                    if (Result.ResultType == ResultType.Success)
                        return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
                    else
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
                }
                catch (Exception e)
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.Custom5, "SaveHtml", "Can not Save", e.Message);
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
                }
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorFindFile));
            }
        }
    }
    /// <summary>
    /// .txt and the Word extensions have their own icons; .ini and anything else get none.png.
    /// </summary>
    private static ActionResult ThumbnailDocument(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        switch (Extension)
        {
            case ".txt":
                return new(User.GetIcon(RunOption, "/images/extensions/txt.png"));
            case ".doc":
            case ".docx":
                return new(User.GetIcon(RunOption, "/images/extensions/doc.png"));
            default:
                return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
        }
    }
    /// <summary>
    /// Shows a delimited data file as a grid with one label column per parsed column. If parsing
    /// fails, it shows a note with the parser's message instead. Admin group members also get an
    /// Import button that opens the database import page for the file.
    /// </summary>
    private static ActionResult ShowCsvFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string FileName = BaseDetail["FileName"].ToString();

        if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
        }
        // The file name is stored in the user's settings under a fresh GUID before parsing.
        var SettingsId = Code.GetGuid();
        User.AddSettings(SettingsId, FileName);
        ActionResult Result = new(ResultType.Success);
        using AdvCsv BaseCsv = new();
        using AdvData BaseData = BaseCsv.ParseFile(User, RunOption, FileName);
        // The grid is built only when ParseFile reports Success; otherwise the toolbar is still
        // shown, above a note.
        if (BaseData.SqlResult.ResultType == ResultType.Success)
        {
            using AdvObjectItem Object = new("Csv", ComponentType.Grid);
            Object.Items = new();
            // Columns may be null. The grid then has no declared columns but still receives the
            // data.
            if (BaseData.Columns != null)
            {
                foreach (var Column in BaseData.Columns)
                {
                    var Items = Object.Items.Add(Column, ComponentType.Label);
                    Items.Title = new() { Value = Column };
                }
            }
            Object.Data = BaseData;
            Result.Append(ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, BaseDetail.GetList()));
        }
        else
            Result.Append(UltraPage.ShowNote(User, RunOption, BaseData.SqlResult.ResultType, User.Title(Titles.OpenFile), BaseData.SqlResult.Note));

        using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
        Links.Items = GetEditMenu(User, RunOption, FileName);
        // Import is added after GetEditMenu's buttons and only for the admin group; it passes the
        // unencoded file name in the query string.
        if (User.IsAdminGroup)
        {
            var LinkItem = Links.Items.Add("Import", ComponentType.Button, HtmlButtonType.Ultra);
            LinkItem.Action = User.CreateUrl(RunOption, "/admin/studio/database/import/?FileName=" + FileName);
            LinkItem.Title = new() { Value = User.Title(Titles.Import) };
            LinkItem.Image = new("Import.png");
        }
        return UltraPage.ShowPage(User, RunOption, "/admin/media/", User.Title(Titles.Show), Result, "", "", "", Links, BaseDetail);
    }
    private static ActionResult ThumbnailCsv(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        if (Extension == ".csv")
            return new(User.GetIcon(RunOption, "/images/extensions/csv.png"));
        return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
    }
    /// <summary>
    /// Works like ShowCsvFile, but opens the file with AdvExcel and declares each column as a
    /// TextBox titled with the column's text. No settings entry is made, and the page title
    /// includes the file name.
    /// </summary>
    private static ActionResult ShowExcelFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string FileName = BaseDetail["FileName"].ToString();

        if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
        }
        ActionResult Result = new(ResultType.Success);

        using AdvExcel Xlis = new();
        using AdvData Data = Xlis.Open(User, RunOption, FileName);
        if (Data.SqlResult.ResultType == ResultType.Success)
        {
            using AdvObjectItem Object = new("Grid", ComponentType.Grid);
            Object.Items = new();
            if (Data.Columns != null)
            {
                for (Int32 Index = 0; Index < Data.Columns.Count; Index++)
                {
                    var Items = Object.Items.Add(Data.Columns[Index], ComponentType.TextBox);
                    Items.Title = new() { Value = Data.Columns[Index].ToString() };
                }
            }
            Object.Data = Data;
            Result.Append(ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, BaseDetail.GetList()));
        }
        else
            Result.Append(UltraPage.ShowNote(User, RunOption, Data.SqlResult.ResultType, User.Title(Titles.OpenFile), Data.SqlResult.Note));

        using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
        Links.Items = GetEditMenu(User, RunOption, FileName);
        if (User.IsAdminGroup)
        {
            var LinkItem = Links.Items.Add("Import", ComponentType.Button, HtmlButtonType.Ultra);
            LinkItem.Action = User.CreateUrl(RunOption, "/admin/studio/database/import/?FileName=" + FileName);
            LinkItem.Title = new() { Value = User.Title(Titles.Import) };
            LinkItem.Image = new("Import.png");
        }
        var Title = User.Title(Titles.Show) + " " + FileName;

        return UltraPage.ShowPage(User, RunOption, "/admin/media/", Title, Result, "", "", "", Links, BaseDetail);
    }
    /// <summary>
    /// .xls and .xlsx share one icon; .config gets none.png.
    /// </summary>
    private static ActionResult ThumbnailXlsx(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        if ((Extension == ".xls") || (Extension == ".xlsx"))
            return new(User.GetIcon(RunOption, "/images/extensions/xls.png"));
        return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
    }
    /// <summary>
    /// Lists an archive's entries. AdvZip reads them, over the program's file system, into an
    /// AdvData that fills a Directory element on the page.
    /// </summary>
    private static ActionResult ShowZipFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string FileName = BaseDetail["FileName"].ToString();

        if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
        }
        AdvZip Zip = new(User.Program(RunOption).Files);
        using AdvData Data = Zip.Files(User, RunOption, FileName);
        using AdvObjectItem Object = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
        Object.Items = new();
        var Addition = Object.Items.Add("Directory", SystemElementType.Directory);
        Addition.Data = Data;
        using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
        Links.Items = GetEditMenu(User, RunOption, FileName);
        var Title = User.Title(Titles.Show) + " " + FileName;
        return UltraPage.ShowPage(User, RunOption, "/admin/media/", Title, ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, null, BaseDetail.GetList()), "", "", "", Links, BaseDetail);
    }
    /// <summary>
    /// Used as the edit handler for download-only types; it returns only the ErrorUnKnown message
    /// text.
    /// </summary>
    private static ActionResult ShowUnknown(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new(User.Message(Messages.ErrorUnKnown));
    }
    /// <summary>
    /// Only '.zip' has an icon; the other archives and .apk get none.png.
    /// </summary>
    private static ActionResult ThumbnailZip(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        if (Extension == ".zip")
            return new(User.GetIcon(RunOption, "/images/extensions/zip.png"));
        return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
    }

    /// <summary>
    /// Same checks as ParserHtml, but an existing file counts as a document request.
    /// </summary>
    private static ActionResult ParserDocument(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string Path, JsonList BaseDetail)
    {
        if (BaseSystem == null)
        {
            return new(ResultType.Error404);
        }
        else if (BaseSystem.Exists(User, RunOption, Path))
        {
            if (User.Business(RunOption) is not null)
                User.Business(RunOption).RequestCount.DocumentRequest++;
            return new(ResultType.Success);
        }
        else
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFile));
        }
    }
    /// <summary>
    /// Same checks as ParserHtml, but an existing file counts as a zip request, for every archive
    /// type and .apk.
    /// </summary>
    private static ActionResult ParserCompress(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string Path, JsonList BaseDetail)
    {
        if (BaseSystem == null)
        {
            return new(ResultType.Error404);
        }
        else if (BaseSystem.Exists(User, RunOption, Path))
        {
            if (User.Business(RunOption) is not null)
                User.Business(RunOption).RequestCount.ZipRequest++;
            return new(ResultType.Success);
        }
        else
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFile));
        }
    }
    /// <summary>
    /// Returns only a compiled download link, not a full ShowPage page, when the mapped file
    /// exists. Otherwise it returns 404 with ErrorFindFile.
    /// </summary>
    private static ActionResult ShowDownload(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string FileName = BaseDetail["FileName"].ToString();

        if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
        }

        // The path is mapped with a null user and tested directly with System.IO.File.Exists, not
        // through the FileSystem Exists that the parsers use.
        if (System.IO.File.Exists(User.Program(RunOption).Files.MapPath(null, FileName)))
        {
            using AdvObjectItem Object = new("Link", ComponentType.Link);
            Object.Action = new(FileName);
            Object.Title = new() { Value = User.Title(Titles.Download) };
            Object.AddAttribute(ItemAttribute.Download, "Download");
            Object.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Download.ToString());
            Object.Items = new();
            var Image = Object.Items.Add("Image", ComponentType.Picture);
            Image.Image = User.CreateIcon(RunOption, "/extension/none.png");
            Image.Title = new() { Value = User.Title(Titles.Download) };
            var Label = Object.Items.Add("Label", ComponentType.Label);
            Label.Value = new(User.Title(Titles.Download));
            return ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, BaseDetail.GetList());

        }
        else
            return new(ResultType.Error404, User.Message(Messages.ErrorFindFile));
    }
    /// <summary>
    /// Builds a form holding only a Submit button, whose action is '/?confirm=true', and a
    /// divSaveMessage target, under the standard toolbar.
    /// </summary>
    private static ActionResult ShowExercise(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string FileName = BaseDetail["FileName"].ToString();

        if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
        }
        using AdvObjectItem Object = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
        Object.Items = new();
        AdvObjectItem Items;
        Items = Object.Items.Add("Form", ComponentType.Form, HtmlFormType.NoContainer);
        Items.Items = new();
        Items.AddAttribute(ItemAttribute.AutoTabIndex, true);
        Items.Class.Append(PlatformClass.sp_f_flat);
        var SaveButton = Items.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
        SaveButton.Action = new("/?confirm=true");
        SaveButton.Title = new() { Value = User.Title(Titles.Submit) };
        SaveButton.Class.Append(PlatformClass.sp_btn);
        SaveButton.Class.Append("sp-btn-save");
        SaveButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        SaveButton.AddAttribute(ItemAttribute.Ultra_Target, "divSaveMessage");
        Items.Items.Add("divSaveMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
        using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
        Links.Items = GetEditMenu(User, RunOption, FileName);
        return UltraPage.ShowPage(User, RunOption, "/admin/media/", User.Title(Titles.Show), ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, null, BaseDetail.GetList()), "", "", "", Links, BaseDetail);

    }
    /// <summary>
    /// Audio player page whose element value is the checked file path; there is no edit round.
    /// </summary>
    private static ActionResult ShowMusic(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string FileName = BaseDetail["FileName"].ToString();
        if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
        }
        using AdvObjectItem Object = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
        Object.Items = new();
        var Items = Object.Items.Add("Audio", ComponentType.Audio);
        Items.Value = new(FileName);

        using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
        Links.Items = GetEditMenu(User, RunOption, FileName);
        var Title = User.Title(Titles.Show) + " " + FileName;
        return UltraPage.ShowPage(User, RunOption, "/admin/media/", Title, ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, null, BaseDetail.GetList()), "", "", "", Links, BaseDetail);
    }
    /// <summary>
    /// Like ParserHtml, but it counts media requests and answers a missing file with 404 rather
    /// than a plain error.
    /// </summary>
    private static ActionResult ParserMusic(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string Path, JsonList BaseDetail)
    {
        if (BaseSystem == null)
        {
            return new(ResultType.Error404);
        }
        else if (BaseSystem.Exists(User, RunOption, Path))
        {
            if (User.Business(RunOption) is not null)
                User.Business(RunOption).RequestCount.MediaRequest++;
            return new(ResultType.Success);
        }
        else
        {
            return new(ResultType.Error404, User.Message(Messages.ErrorFindFile));
        }
    }
    /// <summary>
    /// Every audio extension, including '.wav', shares the wav icon.
    /// </summary>
    private static ActionResult ThumbnailAudio(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        switch (Extension)
        {
            case ".mp3":
            case ".mav":
            case ".3pg":
                return new(User.GetIcon(RunOption, "/images/extensions/wav.png"));
            case ".wav":
                return new(User.GetIcon(RunOption, "/images/extensions/wav.png"));
            default:
                return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
        }
    }
    /// <summary>
    /// Video player page whose element value is the checked file path.
    /// </summary>
    private static ActionResult ShowVideo(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string FileName = BaseDetail["FileName"].ToString();
        if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
        }
        using AdvObjectItem Object = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
        Object.Items = new();
        var Items = Object.Items.Add("Video", ComponentType.Video);
        Items.Value = new(FileName);

        using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
        Links.Items = GetEditMenu(User, RunOption, FileName);
        var Title = User.Title(Titles.Show) + " " + FileName;
        return UltraPage.ShowPage(User, RunOption, "/admin/media/", Title, ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, null, BaseDetail.GetList()), "", "", "", Links, BaseDetail);
    }
    /// <summary>
    /// Same checks and counter as ParserMusic.
    /// </summary>
    private static ActionResult ParserVideo(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string Path, JsonList BaseDetail)
    {
        if (BaseSystem == null)
        {
            return new(ResultType.Error404);
        }
        else if (BaseSystem.Exists(User, RunOption, Path))
        {
            if (User.Business(RunOption) is not null)
                User.Business(RunOption).RequestCount.MediaRequest++;
            return new(ResultType.Success);
        }
        else
        {
            return new(ResultType.Error404, User.Message(Messages.ErrorFindFile));
        }
    }
    /// <summary>
    /// Only '.avi' has an icon; the other video extensions get none.png.
    /// </summary>
    private static ActionResult ThumbnailVideo(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        if (Extension == ".avi")
            return new(User.GetIcon(RunOption, "/images/extensions/avi.png"));
        return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
    }
    /// <summary>
    /// Uses the same action routing as ParserImage and counts a match as a special image request,
    /// since there is no JSON counter. Without a matching action, an existing file returns null,
    /// and a missing file or absent file system returns 404.
    /// </summary>
    private static ActionResult ParserJson(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string Path, JsonList BaseDetail)
    {
        if (!Application.IsBaseImage(User, RunOption, Path))
        {
            Int32 UserProgram = Code.UserProgram;
            if (User.Program(RunOption) is not null)
                UserProgram = User.Program(RunOption).ProgramId;
            ActionItem Act = Application.Actions.CheckUrl(UserProgram, Path);
            if (Act is not null)
            {
                if (User.Business(RunOption) is not null)
                    User.Business(RunOption).RequestCount.SpecialImageRequest++;
                return Application.Page_load(User, RunOption, Act, Path, Act.ActAction, new(BaseDetail));
            }
        }
        if (BaseSystem == null)
        {
            return new(ResultType.Error404, User.Message(Messages.ErrorFindFile));
        }
        else if (BaseSystem.Exists(User, RunOption, Path))
        {
            return null;
        }
        else
            return new(ResultType.Error404, User.Message(Messages.ErrorFindFile));

    }
    /// <summary>
    /// Only '.json' has an icon.
    /// </summary>
    private static ActionResult ThumbnailJson(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        if (Extension == ".json")
            return new(User.GetIcon(RunOption, "/images/extensions/json.png"));
        return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
    }
    /// <summary>
    /// Fonts have no viewer; both view and edit answer with the text NotSupport.
    /// </summary>
    private static ActionResult ShowFontFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new("NotSupport");
    }
    /// <summary>
    /// An existing font returns null and nothing is counted; a missing one, or an absent file
    /// system, gives 404.
    /// </summary>
    private static ActionResult ParserFont(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string Path, JsonList BaseDetail)
    {
        if (BaseSystem == null)
        {
            return new(ResultType.Error404, User.Message(Messages.ErrorFindFile));
        }
        else if (BaseSystem.Exists(User, RunOption, Path))
        {
            return null;
        }
        else
            return new(ResultType.Error404, User.Message(Messages.ErrorFindFile));
    }
    /// <summary>
    /// Only '.ttf' has an icon; the woff formats get none.png.
    /// </summary>
    private static ActionResult ThumbnailFont(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        if (Extension == ".ttf")
            return new(User.GetIcon(RunOption, "/images/extensions/ttf.png"));
        return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
    }
    /// <summary>
    /// Page for server-page files: a form with a Save button posting to '/?confirm=true', with
    /// replies in divSubmitMessage. The file contents are not loaded.
    /// </summary>
    private static ActionResult ShowPageFile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string FileName = BaseDetail["FileName"].ToString();

        if (!GetFileName(User, RunOption, BaseDetail.GetList(), out var MapAddress, ref FileName))
        {
            return new(ResultType.Error, User.Message(Messages.ErrorFindFileName));
        }
        using AdvObjectItem Object = new("Page", ComponentType.Division, HtmlDivisionType.NoContainer);
        Object.Items = new();
        AdvObjectItem Items;
        Items = Object.Items.Add("Form", ComponentType.Form, HtmlFormType.NoContainer);
        Items.Items = new();
        Items.AddAttribute(ItemAttribute.AutoTabIndex, true);
        Items.Class.Append(PlatformClass.sp_f_flat);
        AdvObjectItem SaveButton = Items.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
        SaveButton.Action = new("/?confirm=true");
        SaveButton.Title = new() { Value = User.Title(Titles.Submit) };
        SaveButton.Class.Append(PlatformClass.sp_btn);
        SaveButton.Class.Append("sp-btn-save");
        SaveButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        SaveButton.AddAttribute(ItemAttribute.Ultra_Target, "divSubmitMessage");
        Items.Items.Add("divSubmitMessage", ComponentType.Division, HtmlDivisionType.NoContainer);
        using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
        Links.Items = GetEditMenu(User, RunOption, FileName);
        return UltraPage.ShowPage(User, RunOption, "/admin/media/", User.Title(Titles.Show), ElementCompiler.Compile(User, RunOption, Object, RunOption.DrawOption, null, BaseDetail.GetList()), "", "", "", Links, BaseDetail);
    }
    /// <summary>
    /// Every request for a server-page extension is logged with LogType.Hack, recording the host,
    /// the lowercased path and the query string. The request is then rewritten to the themes
    /// antivirus image and answered 400. The file is never checked or served.
    /// </summary>
    private static ActionResult ParserPage(AdvUser User, RunOption RunOption, FileSystem BaseSystem, string Path, JsonList BaseDetail)
    {
        Application.Savelog(User, RunOption, LogType.Hack, ResultType.Ignore, "Global", "Anti Virus", "Query:"+RunOption.Page.Context.Request.Host.Value + "/" + Path.ToLower() + "/" +  RunOption.Page.Context.Request.QueryString.ToString());
        Application.RewriteContext(User, RunOption, RunOption.Page.Context, "~" + Application.DefaultThemesUrl + "/base/images/antivirus.jpg");
        return new(ResultType.Error400);
    }
    /// <summary>
    /// .php and .asp get the HTML icon; .jap and .aspx get none.png.
    /// </summary>
    private static ActionResult ThumbnailWeb(AdvUser User, RunOption RunOption, string Path, JsonList BaseDetail)
    {
        string Extension = "";
        if (Path.Contains('.'))
            Extension = Code.GetExtension(Path);
        if (Extension == ".php" || Extension == ".asp")
            return new(User.GetIcon(RunOption, "/images/extensions/htm.png"));
        return new(User.GetIcon(RunOption, "/images/extensions/none.png"));
    }
}
