/*
 * Turns System.Drawing.Imaging.PropertyItem metadata entries into readable strings. One lookup
 * maps a property Id to a tag name, and a second path decodes the raw Value bytes according to the
 * item's Type code. Multi-byte numbers are assembled little-endian by hand, one element per 2 or 4
 * bytes, and joined with commas. Both public methods return an empty string for an unknown Id, an
 * unhandled Type or a decoding error, so callers cannot tell these apart from an empty value.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;

public class ImagPeropty
{
    #region Fields
    /// <summary>
    /// Names for the PropertyItem.Type codes 1 to 10; codes 6 and 8 are listed here but have no
    /// decoding branch below.
    /// </summary>
    private readonly Dictionary<int, string> PropItemToTypeString = new Dictionary<int, string>()
        {  { 1, "Array of bytes"},  { 2, "ASCII"},
            { 3, "Short (16 bit int)" }, { 4, "Long (32 bit int)"},
            { 5, "Rational"},        { 6, "Not Used" },
            { 7, "Undefined"}, { 8, "Not Used"}, { 9, "SLong"}, { 10, "SRational"} };

    /// <summary>
    /// Maps PropertyItem.Id tag numbers to names. The GPS tags use the low Ids 0 to 26, and no
    /// other tag in this table uses those numbers. A duplicate key would make this initializer
    /// throw when the class is constructed.
    /// </summary>
    private readonly Dictionary<int, string> PropItemIdToDescriotionString = new Dictionary<int, string>()
        {
            { 315, "Artist" }, { 258, "BitsPerSample" }, { 265, "CellHeight" }, { 264, "CellWidth" },
            { 20625, "ChrominanceTable" }, { 320, "ColorMap" }, { 20506, "ColorTransferFunction" }, { 259, "Compression" },
            { 33432, "Copyright" }, { 306, "DateTime" }, { 269, "DocumentName" }, { 336, "DotRange" },
            { 271, "EquipMake" }, { 272, "EquipModel" }, { 37378, "ExifAperture" }, { 37379, "ExifBrightness" },
            { 41730, "ExifCfaPattern" }, { 40961, "ExifColorSpace" }, { 37122, "ExifCompBPP" }, { 37121, "ExifCompConfig" },
            { 36868, "ExifDTDigitized" }, { 37522, "ExifDTDigSS" }, { 36867, "ExifDTOrig" }, { 37521, "ExifDTOrigSS" },
            { 37520, "ExifDTSubsec" }, { 37380, "ExifExposureBias" }, { 41493, "ExifExposureIndex" }, { 34850, "ExifExposureProg" },
            { 33434, "ExifExposureTime" }, { 41728, "ExifFileSource" }, { 37385, "ExifFlash" }, { 41483, "ExifFlashEnergy" },
            { 33437, "ExifFNumber" }, { 37386, "ExifFocalLength" }, { 41488, "ExifFocalResUnit" }, { 41486, "ExifFocalXRes" },
            { 41487, "ExifFocalYRes" }, { 40960, "ExifFPXVer" }, { 34665, "ExifIFD" }, { 40965, "ExifInterop" },
            { 34855, "ExifISOSpeed" }, { 37384, "ExifLightSource" }, { 37500, "ExifMakerNote" }, { 37381, "ExifMaxAperture" },
            { 37383, "ExifMeteringMode" }, { 34856, "ExifOECF" }, { 40962, "ExifPixXDim" }, { 40963, "ExifPixYDim" },
            { 40964, "ExifRelatedWav" }, { 41729, "ExifSceneType" }, { 41495, "ExifSensingMethod" }, { 37377, "ExifShutterSpeed" },
            { 41484, "ExifSpatialFR" }, { 34852, "ExifSpectralSense" }, { 37382, "ExifSubjectDist" }, { 41492, "ExifSubjectLoc" },
            { 37510, "ExifUserComment" }, { 36864, "ExifVer" }, { 338, "ExtraSamples" }, { 266, "FillOrder" },
            { 20736, "FrameDelay" }, { 289, "FreeByteCounts" }, { 288, "FreeOffset" }, { 769, "Gamma" },
            { 20738, "GlobalPalette" }, { 6, "GpsAltitude" }, { 5, "GpsAltitudeRef" }, { 24, "GpsDestBear" },
            { 23, "GpsDestBearRef" }, { 26, "GpsDestDist" }, { 25, "GpsDestDistRef" }, { 20, "GpsDestLat" },
            { 19, "GpsDestLatRef" }, { 22, "GpsDestLong" }, { 21, "GpsDestLongRef" }, { 11, "GpsGpsDop" },
            { 10, "GpsGpsMeasureMode" }, { 8, "GpsGpsSatellites" }, { 9, "GpsGpsStatus" }, { 7, "GpsGpsTime" },
            { 34853, "GpsIFD" }, { 17, "GpsImgDir" }, { 16, "GpsImgDirRef" }, { 2, "GpsLatitude" },
            { 1, "GpsLatitudeRef" }, { 4, "GpsLongitude" }, { 3, "GpsLongitudeRef" }, { 18, "GpsMapDatum" },
            { 13, "GpsSpeed" }, { 12, "GpsSpeedRef" }, { 15, "GpsTrack" }, { 14, "GpsTrackRef" },
            { 0, "GpsVer" }, { 291, "GrayResponseCurve" }, { 290, "GrayResponseUnit" }, { 20497, "GridSize" },
            { 20492, "HalftoneDegree" }, { 321, "HalftoneHints" }, { 20490, "HalftoneLPI" }, { 20491, "HalftoneLPIUnit" },
            { 20494, "HalftoneMisc" }, { 20495, "HalftoneScreen" }, { 20493, "HalftoneShape" }, { 316, "HostComputer" },
            { 34675, "ICCProfile" }, { 770, "ICCProfileDescriptor" }, { 270, "ImageDescription" }, { 257, "ImageHeight" },
            { 800, "ImageTitle" }, { 256, "ImageWidth" }, { 20739, "IndexBackground" }, { 20740, "IndexTransparent" },
            { 333, "InkNames" }, { 332, "InkSet" }, { 521, "JPEGACTables" }, { 520, "JPEGDCTables" },
            { 513, "JPEGInterFormat" }, { 514, "JPEGInterLength" }, { 517, "JPEGLosslessPredictors" }, { 518, "JPEGPointTransforms" },
            { 512, "JPEGProc" }, { 519, "JPEGQTables" }, { 20496, "JPEGQuality" }, { 515, "JPEGRestartInterval" },
            { 20737, "LoopCount" }, { 20624, "LuminanceTable" }, { 281, "MaxSampleValue" }, { 280, "MinSampleValue" },
            { 254, "NewSubfileType" }, { 334, "NumberOfInks" }, { 274, "Orientation" }, { 285, "PageName" },
            { 297, "PageNumber" }, { 20755, "PaletteHistogram" }, { 262, "PhotometricInterp" }, { 20753, "PixelPerUnitX" },
            { 20754, "PixelPerUnitY" }, { 20752, "PixelUnit" }, { 284, "PlanarConfig" }, { 317, "Predictor" },
            { 319, "PrimaryChromaticities" }, { 20485, "PrintFlags" }, { 20488, "PrintFlagsBleedWidth" }, { 20489, "PrintFlagsBleedWidthScale" },
            { 20487, "PrintFlagsCrop" }, { 20486, "PrintFlagsVersion" }, { 532, "REFBlackWhite" }, { 296, "ResolutionUnit" },
            { 20483, "ResolutionXLengthUnit" }, { 20481, "ResolutionXUnit" }, { 20484, "ResolutionYLengthUnit" }, { 20482, "ResolutionYUnit" },
            { 278, "RowsPerStrip" }, { 339, "SampleFormat" }, { 277, "SamplesPerPixel" }, { 341, "SMaxSampleValue" },
            { 340, "SMinSampleValue" }, { 305, "SoftwareUsed" }, { 771, "SRGBRenderingIntent" }, { 279, "StripBytesCount" },
            { 273, "StripOffsets" }, { 255, "SubfileType" }, { 292, "T4Option" }, { 293, "T6Option" },
            { 337, "TargetPrinter" }, { 263, "ThreshHolding" }, { 20532, "ThumbnailArtist" }, { 20514, "ThumbnailBitsPerSample" },
            { 20501, "ThumbnailColorDepth" }, { 20505, "ThumbnailCompressedSize" }, { 20515, "ThumbnailCompression" }, { 20539, "ThumbnailCopyRight" },
            { 20507, "ThumbnailData" }, { 20531, "ThumbnailDateTime" }, { 20518, "ThumbnailEquipMake" }, { 20519, "ThumbnailEquipModel" },
            { 20498, "ThumbnailFormat" }, { 20500, "ThumbnailHeight" }, { 20517, "ThumbnailImageDescription" }, { 20513, "ThumbnailImageHeight" },
            { 20512, "ThumbnailImageWidth" }, { 20521, "ThumbnailOrientation" }, { 20516, "ThumbnailPhotometricInterp" }, { 20527, "ThumbnailPlanarConfig" },
            { 20502, "ThumbnailPlanes" }, { 20534, "ThumbnailPrimaryChromaticities" }, { 20503, "ThumbnailRawBytes" }, { 20538, "ThumbnailRefBlackWhite" },
            { 20528, "ThumbnailResolutionUnit" }, { 20525, "ThumbnailResolutionX" }, { 20526, "ThumbnailResolutionY" }, { 20523, "ThumbnailRowsPerStrip" },
            { 20522, "ThumbnailSamplesPerPixel" }, { 20504, "ThumbnailSize" }, { 20530, "ThumbnailSoftwareUsed" }, { 20524, "ThumbnailStripBytesCount" },
            { 20520, "ThumbnailStripOffsets" }, { 20529, "ThumbnailTransferFunction" }, { 20533, "ThumbnailWhitePoint" }, { 20499, "ThumbnailWidth" },
            { 20535, "ThumbnailYCbCrCoefficients" }, { 20537, "ThumbnailYCbCrPositioning" }, { 20536, "ThumbnailYCbCrSubsampling" }, { 325, "TileByteCounts" },
            { 323, "TileLength" }, { 324, "TileOffset" }, { 322, "TileWidth" }, { 301, "TransferFunction" },
            { 342, "TransferRange" }, { 318, "WhitePoint" }, { 286, "XPosition" }, { 282, "XResolution" },
            { 529, "YCbCrCoefficients" }, { 531, "YCbCrPositioning" }, { 530, "YCbCrSubsampling" }, { 287, "YPosition" },
            { 283, "YResolution" }};

    /// <summary>
    /// Type codes matched against PropertyItem.Type. Codes 6, 7 and 8 have no constant and fall
    /// through to the empty result.
    /// </summary>
    private const int bytes = 1;
    private const int ascii = 2;
    private const int _short = 3;
    private const int _long = 4;
    private const int _rational = 5;
    private const int _slong = 9;
    private const int _srational = 10;
    #endregion


    /// <summary>
    /// Returns the name for a listed Id and an empty string for any other, e.g. 271 gives
    /// "EquipMake" and 99999 gives an empty string.
    /// </summary>
    public string ReadPropertNameAsString(PropertyItem propItem)
    {
        string _Result;
        if (PropItemIdToDescriotionString.TryGetValue( propItem.Id, out _Result))
        {
            return _Result;
        }
        else return string.Empty;
    }

    /// <summary>
    /// Decodes Value according to Type and returns the values as text. The element count comes from
    /// Len, not Value.Length, so the two must agree for the loops to stay inside the buffer.
    /// </summary>
    public string ReadPropertValueAsString(PropertyItem propItem)
    {
        // Any exception raised while decoding is swallowed, and the method returns an empty
        // string. This includes an index past the end of Value when Len is not a whole multiple of
        // the element size.
        try
        {
            if (propItem.Type == bytes)
            {
                // Type 1 becomes uppercase hex with the dashes from BitConverter removed, e.g.
                // bytes 0A FF give "0AFF".
                return BitConverter.ToString(propItem.Value).Replace("-", string.Empty);
            }
            else if (propItem.Type == ascii)
            {
                // Type 2 is decoded as ASCII with trailing NUL terminators stripped, so "abc\0"
                // yields "abc".
                return Encoding.ASCII.GetString(propItem.Value).TrimEnd('\0');
            }
            else if (propItem.Type == _short)
            {
                byte[] im = propItem.Value;
                var shis = new ushort[propItem.Len / 2];
                // Each 16-bit value is built from two bytes, low byte first. Bytes 01 00 02 01
                // give 1 and 258, returned as "1,258".
                for (var i = 0; i < propItem.Len; i += 2) shis[i / 2] = (ushort)((im[i + 1] << 8) | im[i]);
                return string.Join(",", shis);
            }
            else if (propItem.Type == _long || propItem.Type == _rational)
            {
                byte[] im = propItem.Value;
                // Types 4 and 5 are both read as unsigned 32-bit values. A rational is two such
                // values, numerator then denominator, so 72/1 comes out as "72,1" rather than one
                // number.
                var uints = new uint[propItem.Len / 4];
                // Four bytes per value, least significant first: 10 00 00 00 gives 16. The shifts
                // produce an int before the cast, so FF FF FF FF is the int -1, which becomes
                // 4294967295 as uint.
                for (var i = 0; i < propItem.Len; i += 4) uints[i / 4] = (uint)((im[i + 3] << 24) | (im[i + 2] << 16) | (im[i + 1] << 8) | im[i]);
                return string.Join(",", uints);
            }
            else if (propItem.Type == _slong || propItem.Type == _srational)
            {
                byte[] im = propItem.Value;
                var slongs = new int[propItem.Len / 4];
                // Same byte order as the unsigned branch but kept as int, so FF FF FF FF reads as
                // -1. Signed rationals are likewise listed as numerator, denominator pairs.
                for (var i = 0; i < propItem.Len; i += 4) slongs[i / 4] = (im[i + 3] << 24) | (im[i + 2] << 16) | (im[i + 1] << 8) | im[i];
                return string.Join(",", slongs);
            }
        }
        catch (Exception) { }

        // Reached for unhandled type codes and after a caught exception.
        return string.Empty;
    }
}
