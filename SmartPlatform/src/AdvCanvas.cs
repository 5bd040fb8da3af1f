using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// The drawing surface of the graphic functions (Canvas, Rectangle, DrawText, DrawImage...): a
/// bitmap with the current pen/text Color, Background and Font. Images are read by address through
/// the program's file system. Uses System.Drawing, so it runs on Windows only.
/// </summary>
public class AdvCanvas : Disposable
{
    private Bitmap Picture;

    /// <summary>
    /// When set, the barcode pages hand their image to PublicImage instead of writing it to the response.
    /// </summary>
    public bool CanvasMode { get; set; }

    public Image PublicImage { get; set; }

    /// <summary>
    /// The format asked for at creation (png, jpeg, tiff...).
    /// </summary>
    public string Quality { get; }

    public Color Color { get; set; } = Color.Black;

    public Color Background { get; set; } = Color.White;

    public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 12f);

    public int Width => Picture.Width;

    public int Height => Picture.Height;

    /// <summary>
    /// A canvas of Width x Height filled with Background: "transparent", an HTML colour, or white
    /// when empty.
    /// </summary>
    public AdvCanvas(int Width, int Height, string Quality, float Resolution, string Background = "")
    {
        this.Quality = Quality ?? "";
        if (string.Equals(Background, "transparent", StringComparison.OrdinalIgnoreCase))
        {
            this.Background = Color.Transparent;
        }
        else if (!string.IsNullOrWhiteSpace(Background))
        {
            this.Background = ColorTranslator.FromHtml(Background);
        }
        Picture = new Bitmap(Math.Max(1, Width), Math.Max(1, Height), PixelFormat.Format32bppArgb);
        if (Resolution > 0)
        {
            Picture.SetResolution(Resolution, Resolution);
        }
        using (Graphics Graphic = Graphics.FromImage(Picture))
        {
            Graphic.Clear(this.Background);
        }
    }

    private Graphics Open()
    {
        Graphics Graphic = Graphics.FromImage(Picture);
        Graphic.SmoothingMode = SmoothingMode.AntiAlias;
        Graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
        return Graphic;
    }

    public Image GetImage()
    {
        return Picture;
    }

    public void Rectangle(AdvUser User, int Left, int Top, int Width, int Height)
    {
        using (Graphics Graphic = Open())
        using (Pen Pen = new Pen(Color))
        {
            Graphic.DrawRectangle(Pen, Left, Top, Width, Height);
        }
    }

    public void FillRectangle(AdvUser User, int Left, int Top, int Width, int Height)
    {
        using (Graphics Graphic = Open())
        using (SolidBrush Brush = new SolidBrush(Color))
        {
            Graphic.FillRectangle(Brush, Left, Top, Width, Height);
        }
    }

    public void Ellipse(AdvUser User, int Left, int Top, int Width, int Height)
    {
        using (Graphics Graphic = Open())
        using (Pen Pen = new Pen(Color))
        {
            Graphic.DrawEllipse(Pen, Left, Top, Width, Height);
        }
    }

    public void DrawText(AdvUser User, int Left, int Top, string Text)
    {
        using (Graphics Graphic = Open())
        using (SolidBrush Brush = new SolidBrush(Color))
        {
            Graphic.DrawString(Text ?? "", Font, Brush, Left, Top);
        }
    }

    /// <summary>
    /// Text turned Degree degrees clockwise about its top-left corner at Left, Top.
    /// </summary>
    public void DrawTextRotate(AdvUser User, int Left, int Top, string Text, int Degree)
    {
        using (Graphics Graphic = Open())
        using (SolidBrush Brush = new SolidBrush(Color))
        {
            Graphic.TranslateTransform(Left, Top);
            Graphic.RotateTransform(Degree);
            Graphic.DrawString(Text ?? "", Font, Brush, 0, 0);
        }
    }

    /// <summary>
    /// The image at Address (a file address of the program, or a file path) at its own size at
    /// Left, Top.
    /// </summary>
    public void DrawImage(AdvUser User, RunOption RunOption, string Address, int Left, int Top)
    {
        using (Image Source = Load(User, RunOption, Address))
        using (Graphics Graphic = Open())
        {
            Graphic.DrawImage(Source, Left, Top, Source.Width, Source.Height);
        }
    }

    /// <summary>
    /// The image at Address scaled into Area.
    /// </summary>
    public void DrawImage(AdvUser User, RunOption RunOption, string Address, Rectangle Area)
    {
        using (Image Source = Load(User, RunOption, Address))
        using (Graphics Graphic = Open())
        {
            Graphic.DrawImage(Source, Area);
        }
    }

    /// <summary>
    /// A copy of the canvas as it is now, scaled into Area.
    /// </summary>
    public void Draw(AdvUser User, Rectangle Area)
    {
        using (Bitmap Copy = new Bitmap(Picture))
        using (Graphics Graphic = Open())
        {
            Graphic.DrawImage(Copy, Area);
        }
    }

    /// <summary>
    /// A copy of the canvas as it is now, at its own size at Left, Top.
    /// </summary>
    public void Draw(AdvUser User, int Left, int Top)
    {
        using (Bitmap Copy = new Bitmap(Picture))
        using (Graphics Graphic = Open())
        {
            Graphic.DrawImage(Copy, Left, Top, Copy.Width, Copy.Height);
        }
    }

    public void Resize(Size Size)
    {
        Bitmap Resized = new Bitmap(Math.Max(1, Size.Width), Math.Max(1, Size.Height), PixelFormat.Format32bppArgb);
        Resized.SetResolution(Picture.HorizontalResolution, Picture.VerticalResolution);
        using (Graphics Graphic = Graphics.FromImage(Resized))
        {
            Graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
            Graphic.Clear(Background);
            Graphic.DrawImage(Picture, 0, 0, Resized.Width, Resized.Height);
        }
        Replace(Resized);
    }

    /// <summary>
    /// Keeps only Area (clipped to the canvas).
    /// </summary>
    public void Crop(Rectangle Area)
    {
        Rectangle Part = System.Drawing.Rectangle.Intersect(Area, new Rectangle(0, 0, Picture.Width, Picture.Height));
        if (Part.Width <= 0 || Part.Height <= 0)
        {
            return;
        }
        Replace(Picture.Clone(Part, Picture.PixelFormat));
    }

    /// <summary>
    /// Turns the canvas clockwise; 90, 180 and 270 turn it whole (90 and 270 swap width and
    /// height), other angles turn the picture about the centre within the same size.
    /// </summary>
    public void Rotate(float Angle)
    {
        float Turn = ((Angle % 360) + 360) % 360;
        if (Turn == 90)
        {
            Picture.RotateFlip(RotateFlipType.Rotate90FlipNone);
        }
        else if (Turn == 180)
        {
            Picture.RotateFlip(RotateFlipType.Rotate180FlipNone);
        }
        else if (Turn == 270)
        {
            Picture.RotateFlip(RotateFlipType.Rotate270FlipNone);
        }
        else if (Turn != 0)
        {
            Bitmap Turned = new Bitmap(Picture.Width, Picture.Height, PixelFormat.Format32bppArgb);
            Turned.SetResolution(Picture.HorizontalResolution, Picture.VerticalResolution);
            using (Graphics Graphic = Graphics.FromImage(Turned))
            {
                Graphic.Clear(Background);
                Graphic.TranslateTransform(Picture.Width / 2f, Picture.Height / 2f);
                Graphic.RotateTransform(Turn);
                Graphic.TranslateTransform(-Picture.Width / 2f, -Picture.Height / 2f);
                Graphic.DrawImage(Picture, 0, 0, Picture.Width, Picture.Height);
            }
            Replace(Turned);
        }
    }

    private void Replace(Bitmap Next)
    {
        Bitmap Old = Picture;
        Picture = Next;
        Old.Dispose();
    }

    private static Image Load(AdvUser User, RunOption RunOption, string Address)
    {
        byte[] Bytes = null;
        if (File.Exists(Address))
        {
            Bytes = File.ReadAllBytes(Address);
        }
        else if (User != null)
        {
            Bytes = User.Program(RunOption).Files.ReadBytes(User, RunOption, Address);
        }
        if (Bytes == null)
        {
            throw new FileNotFoundException("Image not found", Address);
        }
        using (MemoryStream Memory = new MemoryStream(Bytes))
        using (Image Read = System.Drawing.Image.FromStream(Memory))
        {
            return new Bitmap(Read);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                Picture?.Dispose();
                Picture = null;
                Font?.Dispose();
            }
            disposed = true;
        }
        base.Dispose(true);
    }

    /// <summary>
    /// A one-bit copy of Source for thermal printers, at this canvas's resolution: a pixel is black
    /// when it is opaque and darker than half brightness.
    /// </summary>
    public Bitmap ConvertTo1Bpp(Bitmap Source)
    {
        Bitmap Result = new Bitmap(Source.Width, Source.Height, PixelFormat.Format1bppIndexed);
        Result.SetResolution(Picture.HorizontalResolution, Picture.VerticalResolution);
        BitmapData Data = Result.LockBits(new Rectangle(0, 0, Source.Width, Source.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
        byte[] Row = new byte[Data.Stride];
        for (int Y = 0; Y < Source.Height; Y++)
        {
            Array.Clear(Row, 0, Row.Length);
            for (int X = 0; X < Source.Width; X++)
            {
                Color Pixel = Source.GetPixel(X, Y);
                if (Pixel.A < 128 || Pixel.GetBrightness() >= 0.5f)
                    Row[X >> 3] |= (byte)(0x80 >> (X & 7));
            }
            System.Runtime.InteropServices.Marshal.Copy(Row, 0, Data.Scan0 + Y * Data.Stride, Row.Length);
        }
        Result.UnlockBits(Data);
        return Result;
    }
}
