/*
 * Defines the model for dbo.SpSelectCountry, which maps a dotted IPv4 address to a WebCountry row.
 */
using System.Linq;

internal class SpSelectCountryModel : PlatformModel {
    public SpSelectCountryModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectCountry";
        ModelHash = "564E5A24CEAA5978626020F3D49E20D3";
        ModelScript = "-- =============================================\r\n-- Author:\t\t<Author,,Name>\r\n-- Create date: <Create Date,,>\r\n-- Description:\t<Description,,>\r\n-- =============================================\r\nCREATE PROCEDURE [dbo].[SpSelectCountry]\r\n\t@Ip nvarchar(15)\r\nAS\r\nBEGIN\r\n   declare @IpInt bigint \r\n   set @IpInt = CONVERT(bigint, PARSENAME(@Ip,1)) + CONVERT(bigint, PARSENAME(@Ip,2)) * 256 +\r\n    CONVERT(bigint, PARSENAME(@Ip,3)) * 65536 + CONVERT(bigint, PARSENAME(@Ip,4)) * 16777216\r\n\t-- SET NOCOUNT ON added to prevent extra result sets from\r\n\t-- interfering with SELECT statements.\r\n\tSET NOCOUNT ON;\r\n\r\n    -- Insert statements for procedure here\r\n\tSELECT * from WebCountry \r\n\twhere WebCountryId = (select countryid from WebRanges where StartRange < @IpInt and EndRange > @IpInt)\r\nEND\r\n";
    }
}
