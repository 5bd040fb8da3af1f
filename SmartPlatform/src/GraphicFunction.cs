/*
 * Script functions that create and edit a per-user raster canvas held in User.Canvas. Initial
 * registers each handler with Application.Functions under its script name and argument names. Each
 * handler reads its arguments through FunctionBase.GetValue with defaults and parses numbers with
 * int.TryParse, skipping the drawing step when a number fails to parse. Canvas or LoadImage must
 * run first to create User.Canvas; until then DrawStyle, Draw, SetColor, SaveCanvas and
 * ModifyImage return an error, while the remaining handlers return OK without effect. ParserWidth
 * turns CSS-like styles such as "left:10%;width:200px" into a rectangle relative to the canvas
 * size.
 */
using System;
using System.IO; // MemoryStream
using System.Drawing; // FontStyle

public static class GraphicFunction
{
	public static void Initial()
	{
		// Each entry binds a script name to its handler, lists the argument names in call order
		// and gives a short description.
		Application.Functions.Add(FunctionType.Other, "Canvas", Canvas, new string[] { "Width", "Height" }, "Create Canvas");
		Application.Functions.Add(FunctionType.Other, "Rectangle", Rectangle, new string[] { "Left", "Top", "Width", "Height" }, "Draw Rectangle");
		Application.Functions.Add(FunctionType.Other, "FillRectangle", FillRectangle, new string[] { "Left", "Top", "Width", "Height" }, "Draw fill Rectangle");
		Application.Functions.Add(FunctionType.Other, "Ellipse", Ellipse, new string[] { "Left", "Top", "Width", "Height" }, "Draw Ellipse");
		Application.Functions.Add(FunctionType.Other, "DrawText", DrawText, new string[] { "*Left", "*Top", "*Text", "Degree" }, "Draw Text");
		Application.Functions.Add(FunctionType.Other, "DrawImage", DrawImage, new string[] { "*Left", "*Top", "*FileName", "Width", "Height" }, "Draw Image");
		Application.Functions.Add(FunctionType.Other, "LoadImage", LoadImage, new string[] { "*FileName" }, "Load Image");
		Application.Functions.Add(FunctionType.Other, "ExportImage", ExportImage, new string[] { }, "User Canvas Image to Base64");
		Application.Functions.Add(FunctionType.Other, "DrawStyle", DrawStyle, new string[] { "*Style", "FileName" }, "Set Style");
		Application.Functions.Add(FunctionType.Other, "Draw", Draw, new string[] { "*Left", "*Top", "Width", "Height" }, "Draw User Canvas");
		Application.Functions.Add(FunctionType.Other, "SetColor", SetColor, new string[] { "*BackColor", "*Color" }, "Set back and Text Color");
		Application.Functions.Add(FunctionType.Other, "SetFont", SetFont, new string[] { "*Family", "*FontSize", "*Style" }, "Set Font(family and style)");
		Application.Functions.Add(FunctionType.Other, "SaveCanvas", SaveCanvas, new string[] { "FileName" }, "Save Canvas to file");
        Application.Functions.Add(FunctionType.Other, "ModifyImage", ModifyImage, new string[] { "*Type","*Style" }, "Modify Image(ReSize,Rotate,Crop,Export,Color)");
    }

    public static FunctionResult Canvas(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		// Canvas(<Width(500)>,<Height(500)>,<Quality(png,jpeg,tiff)>,<Resolution(72)>,<Background(white,transparent)>);
		string strWidth = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "500");
		string strHeight = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 1, "500");
		string quality = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 2, "png");
		string strResolution = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 3, "72");
		string background = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 4, "");

		// A canvas is created only when none exists, so a second Canvas call keeps the current
		// drawing and ignores the new size; a non-integer width, height or resolution leaves
		// User.Canvas null, yet OK is still returned.
		if ((User.Canvas == null) && int.TryParse(strWidth, out int Width) && int.TryParse(strHeight, out int Height) && int.TryParse(strResolution, out int Resolution))
			User.Canvas = new AdvCanvas(Width, Height, quality, Resolution, background);
		// Return FunctionResult
		return new FunctionResult(ResultType.OK);
	}

	public static FunctionResult Rectangle(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		// Rectangle(<Left(0)>,<Top(0)>,<Width(0)>,<Height(0)>);
		string strLeft = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "0");
		string strTop = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 1, "0");
		string strWidth = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 2, "0");
		string strHeight = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 3, "0");

		// All four values must be integers, so an argument like "10px" or "12.5" draws nothing
		// while the call still reports OK.
		if ((User.Canvas != null) && int.TryParse(strLeft, out int Left) && int.TryParse(strTop, out int Top) && int.TryParse(strWidth, out int Width) && int.TryParse(strHeight, out int Height))
			User.Canvas.Rectangle(User, Left, Top, Width, Height);

		return new FunctionResult(ResultType.OK);
	}
	public static FunctionResult FillRectangle(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		// FillRectangle(<Left(0)>,<Top(0)>,<Width(0)>,<Height(0)>);
		string strLeft = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "0");
		string strTop = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 1, "0");
		string strWidth = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 2, "0");
		string strHeight = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 3, "0");

		// Same parsing rules as Rectangle; nothing is filled unless all four values parse.
		if ((User.Canvas != null) && int.TryParse(strLeft, out int Left) && int.TryParse(strTop, out int Top) && int.TryParse(strWidth, out int Width) && int.TryParse(strHeight, out int Height))
			User.Canvas.FillRectangle(User, Left, Top, Width, Height);

		return new FunctionResult(ResultType.OK);
	}
	public static FunctionResult Ellipse(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		// Ellipse(<Left(0)>,<Top(0)>,<Width(0)>,<Height(0)>);
		string strLeft = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "0");
		string strTop = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 1, "0");
		string strWidth = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 2, "0");
		string strHeight = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 3, "0");

		// Width and height give the bounding box of the ellipse, drawn only when all four values
		// parse.
		if ((User.Canvas != null) && int.TryParse(strLeft, out int Left) && int.TryParse(strTop, out int Top) && int.TryParse(strWidth, out int Width) && int.TryParse(strHeight, out int Height))
			User.Canvas.Ellipse(User, Left, Top, Width, Height);

		return new FunctionResult(ResultType.OK);
	}

	public static FunctionResult DrawText(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		// DrawText(<Left(0)>,<Top(0)>,<Text>,<Degree>);
		string strLeft = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "0");
		string strTop = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 1, "0");
		string Text = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 2, "");
        string Degree = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 3, "");

        if ((User.Canvas != null) && int.TryParse(strLeft, out int Left) && int.TryParse(strTop, out int Top))
		{
			// An empty Degree draws plain text; a non-integer Degree such as "45.5" draws nothing.
			if (string.IsNullOrEmpty(Degree))
				User.Canvas.DrawText(User, Left, Top, Text);
			else
			{
				if (int.TryParse(Degree, out int iDegree))
					User.Canvas.DrawTextRotate(User, Left, Top, Text, iDegree);
			}
		}

		return new FunctionResult(ResultType.OK);
	}

	public static FunctionResult DrawImage(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		// DrawImage(<Left(0)>,<Top(0)>,<FileName>,<Width(150)>,<Height(150)>);
		if (User.Canvas != null)
        {
			string strLeft = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "0");
			string strTop = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 1, "0");
			string FileName = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 2, "");

			if ((User.Canvas != null) && int.TryParse(strLeft, out int Left) && int.TryParse(strTop, out int Top))
            {
                // Exactly five arguments select the sized overload, with 150 as the default width
                // and height; any other count draws at the given position only. File names pass
                // through Application.CheckFileUrl in both cases.
                if (Detail.Count != 5)
					User.Canvas.DrawImage(User, RunOption, Application.CheckFileUrl(User, RunOption, FileName), Left, Top);
                else
                {
					string strWidth = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 3, "150");
					string strHeight = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 4, "150");
                    if (User.Canvas != null && int.TryParse(strWidth, out int Width) && int.TryParse(strHeight, out int Height))
						User.Canvas.DrawImage(User, RunOption, Application.CheckFileUrl(User, RunOption, FileName), new System.Drawing.Rectangle(Left, Top, Width, Height));

				}
            }
		}
		return new FunctionResult(ResultType.OK);
	}
	public static FunctionResult LoadImage(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		// LoadImage(<FileName>);
 
		string strFileName = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "");
		// Any existing canvas is replaced by one sized to the image, with its format taken from
		// the lowercased extension without the dot (".PNG" gives "png") and its resolution from
		// the image's horizontal DPI. The file is then drawn at 0,0, and the Bitmap is disposed
		// when the block ends.
		using (System.Drawing.Image imgData = new System.Drawing.Bitmap(User.Program(RunOption).Files.MapPath(User, strFileName)))
		{
		    string extension = System.IO.Path.GetExtension(strFileName).ToLower();
		    User.Canvas = new AdvCanvas(imgData.Width, imgData.Height, extension.Replace(".",""), imgData.HorizontalResolution, "");
			User.Canvas.DrawImage(User, RunOption, strFileName, 0, 0);
		}
		return new FunctionResult(ResultType.OK);
	}

	public static FunctionResult ExportImage(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		// The image is always encoded as JPEG and returned as a base64 data URI, whatever quality
		// the canvas was created with.
		if (User.Canvas != null)
		{
			System.Drawing.Image img = User.Canvas.GetImage();
			using (MemoryStream m = new MemoryStream())
			{
				img.Save(m, System.Drawing.Imaging.ImageFormat.Jpeg);
				string base64Image = Convert.ToBase64String(m.ToArray());
				return new FunctionResult("data:image/jpg;base64," + base64Image);
			}
		}
		else
			return new FunctionResult(ResultType.OK);
	}
	/// <summary>
	/// Converts one style value to pixels: "50%" with Base 800 gives 400, "120px" and "120" both
	/// give 120, and a missing or unparsable value gives 0. Numbers are parsed with the user's
	/// number format.
	/// </summary>
	private static float GetValue(AdvUser User, RunOption RunOption, JsonItem Item, int Base)
    {
		float rValue = 0;
		if (Item != null)
		{
			string value = Item.ToString().ToLower();
			if (value.Contains("%"))
			{
				value = value.Replace("%", "");
				if (AdvNumber.TryParse(User.NumberFormat(RunOption), value, out rValue))
					return rValue / 100 * Base;
				else
					return 0;
			}
			else if (value.Contains("px"))
			{
				value = value.Replace("px", "");
				if (AdvNumber.TryParse(User.NumberFormat(RunOption), value, out rValue))
					return rValue;
				else
					return 0;
			}
			else
			{
				AdvNumber.TryParse(User.NumberFormat(RunOption), value, out rValue);
				return rValue;
			}
		}
		return rValue;
	}

	public static System.Drawing.Rectangle ParserWidth(AdvUser User, RunOption RunOption, string Style, int ParentWidth, int ParentHeight)
    {
		// The style is lowercased and split on ';' into key:value pairs. Left and top default to
		// 0, and a width or height that resolves to 0 takes the parent's size, before the min and
		// max limits apply.
		using (Parameters param = new Parameters(Style.ToLower().Split(';'), ":"))
		{
			float fLeft = GetValue(User, RunOption, param["left"], ParentWidth);
			float fTop = GetValue(User, RunOption, param["Top"], ParentHeight);
			float fWidth = GetValue(User, RunOption, param["width"], ParentWidth);
			float fHeight = GetValue(User, RunOption, param["Height"], ParentHeight);
			// width:100% , height:100px,...
			if (fWidth == 0)
				fWidth = ParentWidth;
			if (fHeight == 0)
				fHeight = ParentHeight;

			// The min limit is applied before the max limit, so when they conflict the max wins,
			// e.g. min-width 300px and max-width 200px give 200. With parent width 500,
			// "width:50%;min-width:300px" gives 250 raised to 300.
			if (param["min-width"] != null)
			{
				float fMinWidth = GetValue(User, RunOption, param["min-width"], ParentWidth);
				if (fWidth < fMinWidth)
					fWidth = fMinWidth;
			}

			if (param["max-width"] != null)
			{
				float fMaxWidth = GetValue(User, RunOption, param["max-width"], ParentWidth);
				if (fWidth > fMaxWidth)
					fWidth = fMaxWidth;
			}


			if (param["min-height"] != null)
			{
				float fMinHeight = GetValue(User, RunOption, param["min-height"], ParentHeight);
				if (fHeight < fMinHeight)
					fHeight = fMinHeight;
			}

			if (param["max-height"] != null)
			{
				float fMaxHeight = GetValue(User, RunOption, param["max-height"], ParentHeight);
				if (fHeight > fMaxHeight)
					fHeight = fMaxHeight;
			}
			// Convert.ToInt32 rounds each float to the nearest integer, with halves going to the
			// even neighbour.
			return new System.Drawing.Rectangle(Convert.ToInt32(fLeft), Convert.ToInt32(fTop), Convert.ToInt32(fWidth), Convert.ToInt32(fHeight));

		}
	}

	public static FunctionResult DrawStyle(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		if (User.Canvas != null)
		{
			string Style = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "");
			if (!string.IsNullOrEmpty(Style))
            {
				// An empty style does nothing and still returns OK; with a file name the image is
				// drawn into the parsed rectangle, otherwise the canvas's own Draw takes the
				// rectangle.
				var oDesign = ParserWidth(User, RunOption, Style, User.Canvas.Width, User.Canvas.Height);
				string filename = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 1, "");
				if (!string.IsNullOrEmpty(filename))
						User.Canvas.DrawImage(User, RunOption, filename, oDesign);
					else
						User.Canvas.Draw(User,oDesign);									

				
			}
			return new FunctionResult(ResultType.OK);
		}
		else
			return new FunctionResult(ResultType.ERROR, "ERROR:Image is Empty");
	}
	public static FunctionResult Draw(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		if (User.Canvas != null)
		{
			string strLeft = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "0");
			string strTop = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 1, "0");
			string strWidth = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 2, "");
			string strHeight = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 3, "");

			// Width and height must both be given to use the rectangle overload; if either is
			// empty only the position is passed, and a non-integer left or top does nothing.
			if (int.TryParse(strLeft, out int Left) && int.TryParse(strTop, out int Top))
			{
				if (!string.IsNullOrEmpty(strHeight) && !string.IsNullOrEmpty(strWidth))
				{
					if (int.TryParse(strWidth, out int Width) && int.TryParse(strHeight, out int Height))
						User.Canvas.Draw(User, new System.Drawing.Rectangle(Left, Top, Width, Height));
				}
				else
					User.Canvas.Draw(User, Left, Top);
			}
			return new FunctionResult(ResultType.OK);
		}
		else
			return new FunctionResult(ResultType.ERROR, "ERROR:Image is Empty");
	}

	public static FunctionResult SetColor(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		string BackColor = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "");
		string Color = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 1, "");
		if (User.Canvas != null)
		{
			// ColorTranslator.FromHtml accepts values such as "#FF0000" or "red"; an empty
			// argument leaves that color unchanged.
			if (!string.IsNullOrEmpty(BackColor))
				User.Canvas.Background = System.Drawing.ColorTranslator.FromHtml(BackColor);
			if (!string.IsNullOrEmpty(Color))
				User.Canvas.Color = System.Drawing.ColorTranslator.FromHtml(Color);
			return new FunctionResult(ResultType.OK);
		}
		else
			return new FunctionResult(ResultType.ERROR, "ERROR:Image is Empty");
	}

	public static FunctionResult SetFont(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		// SetFont(<Family(Arial)>,<FontSize(14)>,<Style(italic,regular,normal,strikeout,underline)>);
		string Family = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "Arial");
		string strFontSize = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 1, "14");
		string strStyle = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 2, "");
		FontStyle FontStyle = FontStyle.Regular;
		// Only one style can be chosen; unknown text, including an empty argument, falls back to
		// Regular.
		switch (strStyle.ToLower())
		{
			case "italic": FontStyle = FontStyle.Italic; break;
			case "regular":
			case "normal": FontStyle = FontStyle.Regular; break;
			case "strikeout": FontStyle = FontStyle.Strikeout; break;
			case "underline": FontStyle = FontStyle.Underline; break;
		}
		if ((User.Canvas != null) && int.TryParse(strFontSize, out int FontSize))
		{
			// An empty family keeps the current font family and changes only the size and style; a
			// non-integer size leaves the font unchanged.
			if (!string.IsNullOrEmpty(Family))
				User.Canvas.Font = new System.Drawing.Font(Family, FontSize, FontStyle);
			else
				User.Canvas.Font = new System.Drawing.Font(User.Canvas.Font.FontFamily, FontSize, FontStyle);
		}
		return new FunctionResult(ResultType.OK);
	}


	public static FunctionResult SaveCanvas(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
		//  SaveCanvas([|File|])
		string strFileName = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "");

		if (User.Canvas != null)
		{
			// The name is forced to start with '/' so it maps under the program's file root; both
			// paths are made full so ".." segments are resolved before the containment check.
			if (!strFileName.StartsWith('/'))
				strFileName = "/" + strFileName;
			string strBasePath = Path.GetFullPath(User.Program(RunOption).Files.MapPath(User, "/"));
			strFileName = Path.GetFullPath(User.Program(RunOption).Files.MapPath(User, strFileName));
			if (!IsInFolder(strBasePath, strFileName))
				return new FunctionResult(ResultType.ERROR, "ERROR:File name is invalid");

			System.Drawing.Image img = User.Canvas.GetImage();
			img.Save(strFileName);
			return new FunctionResult(ResultType.OK);
		}
		else
			return new FunctionResult(ResultType.ERROR, "ERROR:Image is Empty");
	}

	private static bool IsInFolder(string BasePath, string FullPath)
	{
		// A separator is appended to the base so a sibling folder does not match, e.g. base
		// "/srv/files" becomes "/srv/files/" and "/srv/files2/a.png" is rejected. The comparison
		// is ordinal and case-sensitive.
		string baseDir = Path.TrimEndingDirectorySeparator(BasePath) + Path.DirectorySeparatorChar;
		return FullPath.StartsWith(baseDir, StringComparison.Ordinal);
	}

    public static FunctionResult ModifyImage(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail)
	{
        //  ModifyImage([|Type|],[|Style|])
        string strType = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 0, "");
        string strStyle = FunctionBase.GetValue(User, RunOption, Detail, Data, BaseDetail, 1, "");

        if (User.Canvas != null)
		{
            // An unknown Type does nothing and still returns OK.
            switch (strType.ToLower())
            {
                case "resize":
                    int oldWidth = User.Canvas.Width;
                    int oldHeight = User.Canvas.Height;
                    var oDesign = ParserWidth(User, RunOption, strStyle, oldWidth, oldHeight);
                    // When only one dimension changes, the other is scaled to keep the aspect
                    // ratio: an 800x600 canvas with "width:400px" first gets height 600 from
                    // ParserWidth, then 400*600/800 = 300. An explicit size equal to the old one
                    // counts as unset.
                    if (oDesign.Height == oldHeight)
                    {
                        // Not set Height
                        if (oDesign.Width != oldWidth)
                            oDesign.Height = Convert.ToInt32((oDesign.Width * oldHeight) / oldWidth);
                    }
                    else if (oDesign.Width == oldWidth)
                    {
                        // Not set width
                        if (oDesign.Height != oldHeight)
                            oDesign.Width = Convert.ToInt32((oDesign.Height * oldWidth) / oldHeight);
                    }
                    User.Canvas.Resize(new System.Drawing.Size(oDesign.Width, oDesign.Height));
                    break;             
                case "crop":
                    // Rectangle(0,0,15,20)
                    var oCrop = ParserWidth(User, RunOption, strStyle, User.Canvas.Width, User.Canvas.Height);
                    User.Canvas.Crop(oCrop);
                    break;
                case "rotate":
                    // 90 , 180, 270
                    if (double.TryParse(strStyle, out double AngleValue))
                        User.Canvas.Rotate(Convert.ToSingle(AngleValue));
                    break;
            }
            return new FunctionResult(ResultType.OK);
		}
		else
			return new FunctionResult(ResultType.ERROR, "ERROR:Image is Empty");
	}


}
