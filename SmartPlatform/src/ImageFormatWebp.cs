using System;
using System.Drawing.Imaging;

/// <summary>
/// ImageFormat.Webp, which the System.Drawing.Common version that draws on Linux (5.0.3) lacks:
/// one instance, so the callers' == comparisons hold. GDI+ names WebP by this GUID.
/// </summary>
public static class ImageFormatWebp
{
    private static readonly ImageFormat WebpFormat = new ImageFormat(new Guid("b96b3cb7-0728-11d3-9d7b-0000f81ef32e"));

    extension(ImageFormat)
    {
        public static ImageFormat Webp => WebpFormat;
    }
}
