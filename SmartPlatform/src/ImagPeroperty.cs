/*
 * Turns GDI+ PropertyItem metadata entries into readable text: one method maps a property id to a
 * tag name, and another decodes the raw Value bytes according to the item's Type code. The private
 * integer constants mirror those Type codes and pick the decoding branch. The two lookup tables
 * are built per instance and are only read afterwards. The two public methods are independent, so
 * callers can ask for a name, a value or both in any order. Both report unknown or undecodable
 * input as an empty string rather than throwing.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System;
using System.Text;

public class ImagPeroperty
{
    /// <summary>
    /// Type codes as carried in PropertyItem.Type; each constant selects one switch branch in
    /// ReadPropertValueAsString. Codes 6, 7 and 8 have no constant, so items of those types fall
    /// through the switch and yield an empty string.
    /// </summary>
    private const int BYTES = 1;
    private const int ASCII = 2;
    private const int SHORT = 3;
    private const int LONG = 4;
    private const int RATIONAL = 5;
    private const int SLONG = 9;
    private const int SRATIONAL = 10;

    /// <summary>
    /// Readable label for each Type code from 1 to 10. Dictionary collection initializers call Add,
    /// so a repeated key in either table here would throw while constructing every instance.
    /// </summary>
    private readonly Dictionary<int, string> PropItemToTypeString = new Dictionary<int, string>
    {
        { 0x1, "Array of bytes" },
        { 0x2, "ASCII" },
        { 0x3, "Short (16 bit int)" },
        { 0x4, "Long (32 bit int)" },
        { 0x5, "Rational" },
        { 0x6, "Not Used" },
        { 0x7, "Undefined" },
        { 0x8, "Not Used" },
        { 0x9, "SLong" },
        { 0xA, "SRational" }
    };

    // Map of PropertyItem PropId to human readable string.
    // Based on: http://msdn.microsoft.com/en-us/library/ms534416(v=vs.85).aspx
    private readonly Dictionary<int, string> PropItemIdToDescriotionString = new Dictionary<int, string>
    {
        { 0x013B, "Artist" },
  { 0x0102, "BitsPerSample" },
  { 0x0109, "CellHeight" },
  { 0x0108, "CellWidth" },
  { 0x5091, "ChrominanceTable" },
  { 0x0140, "ColorMap" },
  { 0x501A, "ColorTransferFunction" },
  { 0x0103, "Compression" },
  { 0x8298, "Copyright" },
  { 0x0132, "DateTime" },
  { 0x010D, "DocumentName" },
  { 0x0150, "DotRange" },
  { 0x010F, "EquipMake" },
  { 0x0110, "EquipModel" },
  { 0x9202, "ExifAperture" },
  { 0x9203, "ExifBrightness" },
  { 0xA302, "ExifCfaPattern" },
  { 0xA001, "ExifColorSpace" },
  { 0x9102, "ExifCompBPP" },
  { 0x9101, "ExifCompConfig" },
  { 0x9004, "ExifDTDigitized" },
  { 0x9292, "ExifDTDigSS" },
  { 0x9003, "ExifDTOrig" },
  { 0x9291, "ExifDTOrigSS" },
  { 0x9290, "ExifDTSubsec" },
  { 0x9204, "ExifExposureBias" },
  { 0xA215, "ExifExposureIndex" },
  { 0x8822, "ExifExposureProg" },
  { 0x829A, "ExifExposureTime" },
  { 0xA300, "ExifFileSource" },
  { 0x9209, "ExifFlash" },
  { 0xA20B, "ExifFlashEnergy" },
  { 0x829D, "ExifFNumber" },
  { 0x920A, "ExifFocalLength" },
  { 0xA210, "ExifFocalResUnit" },
  { 0xA20E, "ExifFocalXRes" },
  { 0xA20F, "ExifFocalYRes" },
  { 0xA000, "ExifFPXVer" },
  { 0x8769, "ExifIFD" },
  { 0xA005, "ExifInterop" },
  { 0x8827, "ExifISOSpeed" },
  { 0x9208, "ExifLightSource" },
  { 0x927C, "ExifMakerNote" },
  { 0x9205, "ExifMaxAperture" },
  { 0x9207, "ExifMeteringMode" },
  { 0x8828, "ExifOECF" },
  { 0xA002, "ExifPixXDim" },
  { 0xA003, "ExifPixYDim" },
  { 0xA004, "ExifRelatedWav" },
  { 0xA301, "ExifSceneType" },
  { 0xA217, "ExifSensingMethod" },
  { 0x9201, "ExifShutterSpeed" },
  { 0xA20C, "ExifSpatialFR" },
  { 0x8824, "ExifSpectralSense" },
  { 0x9206, "ExifSubjectDist" },
  { 0xA214, "ExifSubjectLoc" },
  { 0x9286, "ExifUserComment" },
  { 0x9000, "ExifVer" },
  { 0x0152, "ExtraSamples" },
  { 0x010A, "FillOrder" },
  { 0x5100, "FrameDelay" },
  { 0x0121, "FreeByteCounts" },
  { 0x0120, "FreeOffset" },
  { 0x0301, "Gamma" },
  { 0x5102, "GlobalPalette" },
  { 0x0006, "GpsAltitude" },
  { 0x0005, "GpsAltitudeRef" },
  { 0x0018, "GpsDestBear" },
  { 0x0017, "GpsDestBearRef" },
  { 0x001A, "GpsDestDist" },
  { 0x0019, "GpsDestDistRef" },
  { 0x0014, "GpsDestLat" },
  { 0x0013, "GpsDestLatRef" },
  { 0x0016, "GpsDestLong" },
  { 0x0015, "GpsDestLongRef" },
  { 0x000B, "GpsGpsDop" },
  { 0x000A, "GpsGpsMeasureMode" },
  { 0x0008, "GpsGpsSatellites" },
  { 0x0009, "GpsGpsStatus" },
  { 0x0007, "GpsGpsTime" },
  { 0x8825, "GpsIFD" },
  { 0x0011, "GpsImgDir" },
  { 0x0010, "GpsImgDirRef" },
  { 0x0002, "GpsLatitude" },
  { 0x0001, "GpsLatitudeRef" },
  { 0x0004, "GpsLongitude" },
  { 0x0003, "GpsLongitudeRef" },
  { 0x0012, "GpsMapDatum" },
  { 0x000D, "GpsSpeed" },
  { 0x000C, "GpsSpeedRef" },
  { 0x000F, "GpsTrack" },
  { 0x000E, "GpsTrackRef" },
  { 0x0000, "GpsVer" },
  { 0x0123, "GrayResponseCurve" },
  { 0x0122, "GrayResponseUnit" },
  { 0x5011, "GridSize" },
  { 0x500C, "HalftoneDegree" },
  { 0x0141, "HalftoneHints" },
  { 0x500A, "HalftoneLPI" },
  { 0x500B, "HalftoneLPIUnit" },
  { 0x500E, "HalftoneMisc" },
  { 0x500F, "HalftoneScreen" },
  { 0x500D, "HalftoneShape" },
  { 0x013C, "HostComputer" },
  { 0x8773, "ICCProfile" },
  { 0x0302, "ICCProfileDescriptor" },
  { 0x010E, "ImageDescription" },
  { 0x0101, "ImageHeight" },
  { 0x0320, "ImageTitle" },
  { 0x0100, "ImageWidth" },
  { 0x5103, "IndexBackground" },
  { 0x5104, "IndexTransparent" },
  { 0x014D, "InkNames" },
  { 0x014C, "InkSet" },
  { 0x0209, "JPEGACTables" },
  { 0x0208, "JPEGDCTables" },
  { 0x0201, "JPEGInterFormat" },
  { 0x0202, "JPEGInterLength" },
  { 0x0205, "JPEGLosslessPredictors" },
  { 0x0206, "JPEGPointTransforms" },
  { 0x0200, "JPEGProc" },
  { 0x0207, "JPEGQTables" },
  { 0x5010, "JPEGQuality" },
  { 0x0203, "JPEGRestartInterval" },
  { 0x5101, "LoopCount" },
  { 0x5090, "LuminanceTable" },
  { 0x0119, "MaxSampleValue" },
  { 0x0118, "MinSampleValue" },
  { 0x00FE, "NewSubfileType" },
  { 0x014E, "NumberOfInks" },
  { 0x0112, "Orientation" },
  { 0x011D, "PageName" },
  { 0x0129, "PageNumber" },
  { 0x5113, "PaletteHistogram" },
  { 0x0106, "PhotometricInterp" },
  { 0x5111, "PixelPerUnitX" },
  { 0x5112, "PixelPerUnitY" },
  { 0x5110, "PixelUnit" },
  { 0x011C, "PlanarConfig" },
  { 0x013D, "Predictor" },
  { 0x013F, "PrimaryChromaticities" },
  { 0x5005, "PrintFlags" },
  { 0x5008, "PrintFlagsBleedWidth" },
  { 0x5009, "PrintFlagsBleedWidthScale" },
  { 0x5007, "PrintFlagsCrop" },
  { 0x5006, "PrintFlagsVersion" },
  { 0x0214, "REFBlackWhite" },
  { 0x0128, "ResolutionUnit" },
  { 0x5003, "ResolutionXLengthUnit" },
  { 0x5001, "ResolutionXUnit" },
  { 0x5004, "ResolutionYLengthUnit" },
  { 0x5002, "ResolutionYUnit" },
  { 0x0116, "RowsPerStrip" },
  { 0x0153, "SampleFormat" },
  { 0x0115, "SamplesPerPixel" },
  { 0x0155, "SMaxSampleValue" },
  { 0x0154, "SMinSampleValue" },
  { 0x0131, "SoftwareUsed" },
  { 0x0303, "SRGBRenderingIntent" },
  { 0x0117, "StripBytesCount" },
  { 0x0111, "StripOffsets" },
  { 0x00FF, "SubfileType" },
  { 0x0124, "T4Option" },
  { 0x0125, "T6Option" },
  { 0x0151, "TargetPrinter" },
  { 0x0107, "ThreshHolding" },
  { 0x5034, "ThumbnailArtist" },
  { 0x5022, "ThumbnailBitsPerSample" },
  { 0x5015, "ThumbnailColorDepth" },
  { 0x5019, "ThumbnailCompressedSize" },
  { 0x5023, "ThumbnailCompression" },
  { 0x503B, "ThumbnailCopyRight" },
  { 0x501B, "ThumbnailData" },
  { 0x5033, "ThumbnailDateTime" },
  { 0x5026, "ThumbnailEquipMake" },
  { 0x5027, "ThumbnailEquipModel" },
  { 0x5012, "ThumbnailFormat" },
  { 0x5014, "ThumbnailHeight" },
  { 0x5025, "ThumbnailImageDescription" },
  { 0x5021, "ThumbnailImageHeight" },
  { 0x5020, "ThumbnailImageWidth" },
  { 0x5029, "ThumbnailOrientation" },
  { 0x5024, "ThumbnailPhotometricInterp" },
  { 0x502F, "ThumbnailPlanarConfig" },
  { 0x5016, "ThumbnailPlanes" },
  { 0x5036, "ThumbnailPrimaryChromaticities" },
  { 0x5017, "ThumbnailRawBytes" },
  { 0x503A, "ThumbnailRefBlackWhite" },
  { 0x5030, "ThumbnailResolutionUnit" },
  { 0x502D, "ThumbnailResolutionX" },
  { 0x502E, "ThumbnailResolutionY" },
  { 0x502B, "ThumbnailRowsPerStrip" },
  { 0x502A, "ThumbnailSamplesPerPixel" },
  { 0x5018, "ThumbnailSize" },
  { 0x5032, "ThumbnailSoftwareUsed" },
  { 0x502C, "ThumbnailStripBytesCount" },
  { 0x5028, "ThumbnailStripOffsets" },
  { 0x5031, "ThumbnailTransferFunction" },
  { 0x5035, "ThumbnailWhitePoint" },
  { 0x5013, "ThumbnailWidth" },
  { 0x5037, "ThumbnailYCbCrCoefficients" },
  { 0x5039, "ThumbnailYCbCrPositioning" },
  { 0x5038, "ThumbnailYCbCrSubsampling" },
  { 0x0145, "TileByteCounts" },
  { 0x0143, "TileLength" },
  { 0x0144, "TileOffset" },
  { 0x0142, "TileWidth" },
  { 0x012D, "TransferFunction" },
  { 0x0156, "TransferRange" },
  { 0x013E, "WhitePoint" },
  { 0x011E, "XPosition" },
  { 0x011A, "XResolution" },
  { 0x0211, "YCbCrCoefficients" },
  { 0x0213, "YCbCrPositioning" },
  { 0x0212, "YCbCrSubsampling" },
  { 0x011F, "YPosition" },
  { 0x011B, "YResolution" },
  };

    /// <summary>
    /// Looks up the item's Id in the id-to-name table; an Id absent from the table yields an empty
    /// string rather than an exception. Example: Id 0x0112 returns "Orientation".
    /// </summary>
    public string ReadPropertNameAsString(PropertyItem propItem)
    {
        if (PropItemIdToDescriotionString.TryGetValue(propItem.Id, out var strVal))
        {
            return strVal;
        }

        return string.Empty;
    }

    /// <summary>
    /// Decodes Value according to Type and joins multi-value results with commas. A null Value, an
    /// unhandled Type, or any exception raised while decoding (swallowed by the empty catch) all
    /// end at the final return of an empty string.
    /// </summary>
    public string ReadPropertValueAsString(PropertyItem propItem)
    {
        try
        {
            switch (propItem.Type)
            {
                // Byte arrays become uppercase hex with no separators: BitConverter gives
                // "0A-FF-01" for {0x0A, 0xFF, 0x01}, and removing the dashes leaves "0AFF01".
                case ImagPeroperty.BYTES:
                    if (propItem.Value != null)
                    {
                        return BitConverter.ToString(propItem.Value).Replace("-", string.Empty);

                    }

                    break;
                // Trailing NUL bytes are trimmed, so a zero-terminated value such as 'a', 'b', 0
                // returns "ab"; NULs inside the text are kept.
                case ImagPeroperty.ASCII:
                    if (propItem.Value != null)
                    {
                        return Encoding.ASCII.GetString(propItem.Value).TrimEnd('\0');

                    }

                    break;
                // Each pair of bytes is read little-endian into an unsigned 16-bit value: bytes
                // 0x34, 0x12 give 0x1234, so the text is "4660". Len is the byte count, hence Len
                // / 2 elements and a loop step of 2.
                case ImagPeroperty.SHORT:
                    if (propItem.Value != null)
                    {
                        byte[] bytes = propItem.Value;
                        ushort[] shortCopy = new ushort[propItem.Len / 2];
                        for (int i = 0; i < propItem.Len; i += 2)
                        {
                            shortCopy[i / 2] = (ushort)((bytes[i + 1] << 8) | bytes[i]);
                        }
                        if (shortCopy != null)
                        {
                            return string.Join(",", shortCopy);
                        }
                    }

                    break;
                // Long and rational items share one decoder: every 4 bytes become a little-endian
                // unsigned 32-bit value, lowest byte first. A rational is not divided, so
                // numerator 72 and denominator 1 come out as "72,1", and several rationals give a
                // flat list of numerator,denominator pairs.
                case ImagPeroperty.LONG:
                case ImagPeroperty.RATIONAL:
                    if (propItem.Value != null)
                    {
                        byte[] bytes2 = propItem.Value;
                        uint[] uintCopy = new uint[propItem.Len / 4];
                        for (int i = 0; i < propItem.Len; i += 4)
                        {
                            uintCopy[i / 4] = ((uint)bytes2[i + 3] << 24) | ((uint)bytes2[i + 2] << 16) | ((uint)bytes2[i + 1] << 8) | bytes2[i];
                        }
                        if (uintCopy != null)
                        {
                            return string.Join(",", uintCopy);
                        }
                    }

                    break;
                // Signed variants use the same 4-byte little-endian layout but store into int, so
                // a top byte of 0xFF yields a negative number; bytes FF, FF, FF, FF give "-1".
                // Signed rationals likewise appear as raw numerator,denominator pairs.
                case ImagPeroperty.SLONG:
                case ImagPeroperty.SRATIONAL:
                    if (propItem.Value != null)
                    {
                        byte[] bytes3 = propItem.Value;
                        int[] intCopy = new int[propItem.Len / 4];
                        for (int i = 0; i < propItem.Len; i += 4)
                        {
                            intCopy[i / 4] = (bytes3[i + 3] << 24) | (bytes3[i + 2] << 16) | (bytes3[i + 1] << 8) | bytes3[i];
                        }
                        if (intCopy != null)
                        {
                            return string.Join(",", intCopy);
                        }
                    }

                    break;
            }
        }
        catch (Exception)
        {
        }
        return string.Empty;
    }
}
