/*
 * Serves resized images for request paths under the default image URL. The part of the path after
 * that prefix is split into a folder, a size segment and a file name. The size segment chooses the
 * root folder (t- for themes, s- for secure, otherwise files) and the target width and height. The
 * file is loaded through AdvImage, turned upright, scaled to fit, encoded in the format its
 * extension names, and returned as bytes. A missing file falls back to the no-image picture, and
 * if that cannot be opened a placeholder is drawn instead. Any exception is logged and becomes an
 * InternalServerError result.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Linq;
using System.Web;
using System.Net.Http;
using System.Security.Principal;
using System.Text.Encodings.Web;
using System.Xml.Serialization;
using Microsoft.Win32.SafeHandles;
using Microsoft.Data.SqlClient;
using System.Data.Odbc;
using System.Management;
using Microsoft.IdentityModel.Tokens;
using System.Drawing;
using Microsoft.AspNetCore.Http;
using System.Drawing.Imaging;
using WebPWrapper;

public static class ImageController
{
	public static ActionResult ParserRequest(AdvUser User, RunOption RunOption, HttpContext Context)
	{
		Business business = User.Business(RunOption);

		if (business != null)
		{
			// The counter is bumped only when a business was resolved for this user.
			business.RequestCount.SpecialImageRequest++;
		}
		string RequestPath = RunOption.Page.Path(RunOption);
		// The request path is expected to start with the image URL. What remains has a form such
		// as products/s-200-150/a.jpg.
		string ImagePath = RequestPath.Substring(User.GetUrl(RunOption, Application.DefaultImageUrl).Length);
		string filename = ImagePath;

		// For products/s-200-150/a.jpg, the file name becomes a.jpg and the path becomes
		// products/s-200-150. The next block then takes s-200-150 off as the size segment, leaving
		// products.
		if (ImagePath.LastIndexOf('/') != -1)
		{
			filename = ImagePath.Substring(ImagePath.LastIndexOf('/') + 1);
			ImagePath = ImagePath.Substring(0, ImagePath.LastIndexOf('/'));
		}

		string SizeFolder;
		// When a single segment remains, that segment is the size and the folder becomes empty.
		if (ImagePath.Contains("/"))
		{
			SizeFolder = ImagePath.Substring(ImagePath.LastIndexOf('/') + 1).ToLower();
			ImagePath = ImagePath.Substring(0, ImagePath.LastIndexOf('/'));
		}
		else
		{
			SizeFolder = ImagePath.ToLower();
			ImagePath = "";
		}
		string defaultFilesUrl = Application.DefaultFilesUrl;
		int Width = 0;
		int Height = 0;
		if (!string.IsNullOrEmpty(SizeFolder))
		{
			// A t- prefix switches the root to the themes URL and an s- prefix to the secure URL.
			// Only one prefix is honoured, and it is removed before the sizes are parsed.
			if (SizeFolder.StartsWith("t-"))
			{
				defaultFilesUrl = Application.DefaultThemesUrl;
				SizeFolder = Code.ReplaceFirst(SizeFolder, "t-", string.Empty);
			}
			else if (SizeFolder.StartsWith("s-"))
			{
				defaultFilesUrl = Application.DefaultSecureUrl;
				SizeFolder = Code.ReplaceFirst(SizeFolder, "s-", string.Empty);
			}
			// A segment of the form width-height, such as 200-150, gives 200x150, while a single
			// number sets only the width. TryParse leaves 0 for text that is not a number, so a
			// segment like gallery yields a Width of 0.
			if (SizeFolder.Contains("-"))
			{
				int.TryParse(SizeFolder.Substring(0, SizeFolder.IndexOf("-")), out Width);
				int.TryParse(SizeFolder.Substring(SizeFolder.IndexOf("-") + 1), out Height);
			}
			else
			{
				int.TryParse(SizeFolder, out Width);
			}
		}
		try
		{
			// A Width of 0 means the segment was not a size, so it is put back into the path as an
			// ordinary folder. Otherwise it is left out of the file path. In both cases a file the
			// business does not have is swapped for the no-image address.
			if (Width == 0)
			{
				ImagePath = (defaultFilesUrl + ImagePath + "/" + SizeFolder + "/" + filename).Replace("//", "/");

				if (business != null && !business.Files.Exists(User, RunOption, ImagePath))
				{
					ImagePath = Application.NoImageAddress;
				}
			}
			else
			{
				ImagePath = (defaultFilesUrl + ImagePath + "/" + filename).Replace("//", "/");
				if (business != null && !business.Files.Exists(User, RunOption, ImagePath))
				{
					ImagePath = Application.NoImageAddress;
				}
			}
			// This stays at its default when the file was not found, and it is passed to CachePage
			// along with the result.
			DateTime lastWriteTime = default(DateTime);
			System.Drawing.Image image = null;
			try
			{
				if (business != null && business.Files.Exists(User, RunOption, ImagePath))
				{
					FileInfo fileInfo = new FileInfo(business.Files.MapPath(User, ImagePath));
					if (fileInfo != null)
					{
						lastWriteTime = fileInfo.LastWriteTime;
					}
					image = AdvImage.OpenFile(User, RunOption, business.Files, ImagePath);
				}
				// OpenFile returns null when it fails to open a file, so an unreadable file also
				// falls back to the no-image picture.
				if (image == null)
				{
					ImagePath = Application.NoImageAddress;
					image = AdvImage.OpenFile(User, RunOption, business.Files, Application.NoImageAddress);
				}
				if (image != null)
				{
					image = AdvImage.AutoOrientation(image);
					// When no size was asked for, the source dimensions are used, which makes the
					// scale 1.
					if (Width <= 0 && Height <= 0)
					{
						Width = image.Width;
						Height = image.Height;
					}
					else
					{
						// A missing side is derived from the source aspect ratio using integer
						// arithmetic. For example, a Width of 300 on an 800x600 image gives a
						// Height of 300*600/800 = 225.
						if (Height == 0 && Width != 0)
						{
							Height = Convert.ToInt32(Width * image.Height / image.Width);
						}
						if (Width == 0 && Height != 0)
						{
							Width = Convert.ToInt32(Height * image.Width / image.Height);
						}
						// Any side that is still zero or negative resets both sides to 250.
						if (Width <= 0 || Height <= 0)
						{
							Width = (Height = 250);
						}
					}
					// Clamping to the source size prevents enlargement. Each side is clamped on
					// its own, and ScaleImage then fits the source inside the clamped box using
					// the smaller ratio.
					if (Width > image.Width)
					{
						Width = image.Width;
					}
					if (Height > image.Height)
					{
						Height = image.Height;
					}
					// JPEG is used for any extension not listed. The extension is read from
					// ImagePath, which by this point may be the no-image address.
					ImageFormat imageFormat = ImageFormat.Jpeg;
					string contentType = "image/jpeg";
					string extension = Code.GetExtension(ImagePath);
					switch (extension)
					{
						case ".gif":
							imageFormat = ImageFormat.Gif;
							contentType = "image/gif";
							break;
						case ".png":
							imageFormat = ImageFormat.Png;
							contentType = "image/png";
							break;
						case ".bmp":
							imageFormat = ImageFormat.Bmp;
							contentType = "image/bmp";
							break;
						case ".webp":
							imageFormat = ImageFormat.Webp;
							contentType = "image/webp";
							break;
					}

					RunOption.Page.Context.Response.ContentType = contentType;
					using (System.Drawing.Image image2 = AdvImage.ScaleImage(image, Width, Height))
					{
						if (imageFormat == ImageFormat.Webp)
						{
							using (WebP web = new WebP())
							{
								// WebP output is encoded lossily at quality 75 by the WebP wrapper
								// rather than through Image.Save.
								var ms = new ActionResult(ResultType.Success, web.EncodeLossy((Bitmap)image2, 75));
								// Only real images are passed to CachePage, with CacheType.Day and
								// the file's last write time. The no-image picture is returned
								// without this step.
								if (ImagePath != Application.NoImageAddress)
								{
									Application.CachePage(RunOption.Page.Context, CacheType.Day, ms, lastWriteTime, 720);
								}
								return ms;
							}
						}
						else
						{
							using (MemoryStream memoryStream = new MemoryStream())
							{
								image2.Save(memoryStream, imageFormat);

								var ms = new ActionResult(ResultType.Success, memoryStream.ToArray());
								if (ImagePath != Application.NoImageAddress)
								{
									Application.CachePage(RunOption.Page.Context, CacheType.Day, ms, lastWriteTime, 720);
								}
								return ms;
							}
						}
					}
				}
				// This is reached only when not even the no-image picture could be opened. A white
				// canvas with red text is drawn, 200x200 when no size was asked for and square
				// when only a width was given.
				using (MemoryStream memoryStream = new MemoryStream())
				{
					if (Width == 0)
					{
						Width = 200;
					}
					if (Height == 0)
					{
						Height = Width;
					}
					using (AdvCanvas advCanvas = new AdvCanvas(Width, Height, "png", 72f, "32"))
					{
						advCanvas.Color = System.Drawing.Color.White;
						advCanvas.Background = System.Drawing.Color.White;
						advCanvas.Rectangle(User, 0, 0, Width, Height);
						advCanvas.Color = System.Drawing.Color.Red;
						advCanvas.DrawText(User, Width / 3, Height / 3, "IMAGE NOT FOUND");

						string extension = Code.GetExtension(ImagePath);
						switch (extension)
						{
							case ".bmp":
								RunOption.Page.Context.Response.ContentType = "image/bmp";
								advCanvas.GetImage().Save(memoryStream, ImageFormat.Bmp);
								break;
							case ".png":
								RunOption.Page.Context.Response.ContentType = "image/png";
								advCanvas.GetImage().Save(memoryStream, ImageFormat.Png);
								break;
							case ".gif":
								RunOption.Page.Context.Response.ContentType = "image/gif";
								advCanvas.GetImage().Save(memoryStream, ImageFormat.Gif);
								break;
							case ".webp":
								RunOption.Page.Context.Response.ContentType = "image/webp";
								advCanvas.GetImage().Save(memoryStream, ImageFormat.Webp);
								break;
							default:
								RunOption.Page.Context.Response.ContentType = "image/jpeg";
								advCanvas.GetImage().Save(memoryStream, ImageFormat.Jpeg);
								break;
						}

						return new ActionResult(ResultType.Success, memoryStream.ToArray());
					}
				}
			}
			finally
			{
				// The loaded source image is disposed on every path. The scaled copy is disposed
				// by its own using block.
				if (image != null)
				{
					image.Dispose();
				}
			}
		}
		catch (Exception ex)
		{
			// The log entry carries both the resolved image path and the original request path.
			Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorUnkonow, Titles.ImageController, Messages.ErrorInParser, ImagePath + ":" + RequestPath + ex.Message);
			return new ActionResult(ResultType.InternalServerError, "error in image");
		}
	}
}
