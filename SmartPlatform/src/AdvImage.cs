/*
 * Image helpers that load, resize, reorient, rotate and save System.Drawing images. OpenFile maps
 * a virtual name through the given file system. It decodes .webp files with the WebP library and
 * all other files with Image.FromFile. ScaleImage and AutoOrientation then shape the loaded image,
 * and SaveFile writes an image back through the user's program files. Load and save failures are
 * logged and reported as null or false rather than thrown, so callers must check the result.
 */
using System;
using System.Net.Sockets;
using System.Linq;
using System.Web;
using System.Net.Http;
using System.Security.Principal;
using System.Text.Encodings.Web;
using System.Xml.Serialization;
using Microsoft.Data.SqlClient;
using System.Data.Odbc;
using System.Management;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Microsoft.IdentityModel.Tokens;
using WebPWrapper;

public static class AdvImage
{
	public static System.Drawing.Image OpenFile(AdvUser User, RunOption RunOption, FileSystem FileSystem, string FileName)
	{
		try
		{
			// A null or empty name returns null without touching the file system. The extension
			// test ignores case, so .WEBP also goes through the WebP decoder.
			if (!string.IsNullOrEmpty(FileName))
			{
				if (string.Equals(Code.GetExtension(FileName), ".webp", StringComparison.OrdinalIgnoreCase))
				{
					using (WebP web = new WebP())
					{
						return web.Load(FileSystem.MapPath(User, FileName));
					}
				}
				return System.Drawing.Image.FromFile(FileSystem.MapPath(User, FileName));
			}
			return null;
		}
		catch (Exception ex)
		{
			// Any failure in mapping or decoding is logged with the file name and returns null, so
			// to the caller a missing or unreadable file looks the same as an empty name.
			Application.Savelog(User, RunOption, LogType.Error, ResultType.InternalServerError, "OpenFile", ex.Message, RunOption.SaveToJson(User, FileName));
			return null;
		}
	}

	public static System.Drawing.Image ScaleImage(System.Drawing.Image Img, int maxWidth, int maxHeight)
	{
		// The smaller of the two ratios is kept, so the result fits inside the box with its aspect
		// ratio preserved. For example, an 800x400 image with a 200x150 box gives ratios 0.25 and
		// 0.375, so the scale is 0.25 and the result is 200x100. A ratio above 1 enlarges the
		// image.
		var ratioX = (float)maxWidth / Img.Width;
		var ratioY = (float)maxHeight / Img.Height;
		var ratio = Math.Min(ratioX, ratioY);

		// The casts truncate, so a side can come out one pixel short of the exact product.
		var newWidth = (int)(Img.Width * ratio);
		var newHeight = (int)(Img.Height * ratio);

		// A new bitmap is always returned and the caller owns it. The source image is only read.
		var newImage = new System.Drawing.Bitmap(newWidth, newHeight);
		using (var graphics = System.Drawing.Graphics.FromImage(newImage))
		{
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
			graphics.CompositingQuality = CompositingQuality.HighQuality;

			graphics.DrawImage(Img, 0, 0, newWidth, newHeight);
		}
		return newImage;
	}

	public static System.Drawing.Image AutoOrientation(System.Drawing.Image Img)
	{
		// 274 and 0x0112 are the same property id, so the presence check and the read agree. An
		// image without this property is returned unchanged.
		if (Array.IndexOf(Img.PropertyIdList, 274) > -1)
		{
			var orientation = (int)Img.GetPropertyItem(0x0112).Value[0];
			switch (orientation)
			{
				case 1: // No rotation required.
					break;
				case 2:
					Img.RotateFlip(RotateFlipType.RotateNoneFlipX);
					break;
				case 3:
					Img.RotateFlip(RotateFlipType.Rotate180FlipNone);
					break;
				case 4:
					Img.RotateFlip(RotateFlipType.Rotate180FlipX);
					break;
				case 5:
					Img.RotateFlip(RotateFlipType.Rotate90FlipX);
					break;
				case 6:
					Img.RotateFlip(RotateFlipType.Rotate90FlipNone);
					break;
				case 7:
					Img.RotateFlip(RotateFlipType.Rotate270FlipX);
					break;
				case 8:
					Img.RotateFlip(RotateFlipType.Rotate270FlipNone);
					break;
			}
			// After the pixels are turned, the stored value is reset to 1, so a second call does
			// not apply the turn again. The image is changed in place and the same instance is
			// returned.
			var propItem = Img.GetPropertyItem(0x0112);
			propItem.Value[0] = 1;
			Img.SetPropertyItem(propItem);
		}
		return Img;
	}

	public static bool SaveFile(AdvUser User, RunOption RunOption, System.Drawing.Image Image, string Address)
	{
		try
		{
			if (Image != null)
			{
				// Doubled slashes in the address are collapsed before mapping. A null image
				// returns false without writing anything.
				Image.Save(User.Program(RunOption).Files.MapPath(User, Address.Replace("//", "/")));
				return true;
			}
			return false;
		}
		catch (Exception ex)
		{
			Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorUnkonow, "ScaleImage", Address, ex.Message);
			return false;
		}
	}

	private static ImageCodecInfo GetEncoderInfo(string mimeType)
	{
		// Searches the installed encoders for an exact, case-sensitive MIME type match and returns
		// null when none matches.
		ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
		for (int i = 0; i < imageEncoders.Length; i++)
		{
			if (imageEncoders[i].MimeType == mimeType)
			{
				return imageEncoders[i];
			}
		}
		return null;
	}

	public static System.Drawing.Image RotateImage(System.Drawing.Image img, float angle)
	{
		// The canvas keeps the source size, so parts that rotate outside it are cut off.
		System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(img.Width, img.Height);
		using (Graphics g = Graphics.FromImage(bmp))
		{
			// Translating to the centre, rotating, then translating back makes the image turn
			// about its centre rather than its top-left corner.
			g.TranslateTransform((float)img.Width / 2, (float)img.Height / 2);
			g.RotateTransform(angle);
			g.TranslateTransform(-(float)img.Width / 2, -(float)img.Height / 2);
			g.DrawImage(img, new System.Drawing.Point(0, 0));
		}
		return bmp;
	}

	/// <summary>
	/// Performs the same rotation as RotateImage, but sets bicubic interpolation before drawing and
	/// disposes the Graphics by an explicit call.
	/// </summary>
	public static System.Drawing.Image RotateImage1(System.Drawing.Image img, float rotationAngle)
	{
		//create an empty Bitmap image
		System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(img.Width, img.Height);

		//turn the Bitmap into a Graphics object
		Graphics gfx = Graphics.FromImage(bmp);

		//now we set the rotation point to the center of our image
		gfx.TranslateTransform((float)bmp.Width / 2, (float)bmp.Height / 2);

		//now rotate the image
		gfx.RotateTransform(rotationAngle);

		gfx.TranslateTransform(-(float)bmp.Width / 2, -(float)bmp.Height / 2);

		//set the InterpolationMode to HighQualityBicubic so to ensure a high quality image once it is transformed to the specified size
		gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

		//draw our new image onto the graphics object
		gfx.DrawImage(img, new System.Drawing.Point(0, 0));

		//dispose of our Graphics object
		gfx.Dispose();

		//return the image
		return bmp;
	}

}
