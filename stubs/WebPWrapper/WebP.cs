// Stand-in for WebPWrapper (a wrapper of Google's native libwebp), which NuGet does not serve here.
// Only the members SmartPortal calls; it holds no WebP codec, so each call throws
// NotSupportedException. The callers catch it: AdvImage.OpenFile logs it and shows no image.
// (A served package that could do the work: SkiaSharp with SkiaSharp.NativeAssets.Linux.)
using System;
using System.Drawing;

namespace WebPWrapper
{
    public sealed class WebP : IDisposable
    {
        /// <summary>
        /// Would read a .webp file into a bitmap.
        /// </summary>
        public Bitmap Load(string pathFileName)
        {
            throw new NotSupportedException("WebP images are not supported in this build: " + pathFileName);
        }

        /// <summary>
        /// Would encode the bitmap as lossy WebP at the given quality (0-100).
        /// </summary>
        public byte[] EncodeLossy(Bitmap bmp, int quality = 75)
        {
            throw new NotSupportedException("WebP encoding is not supported in this build");
        }

        public void Dispose()
        {
        }
    }
}
