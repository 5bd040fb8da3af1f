/*
 * Defines the model for dbo.SpSelectManifest, which lists every ApplicationManifests row not
 * marked deleted.
 */
using System.Linq;


internal class SpSelectManifestModel : PlatformModel {
    public SpSelectManifestModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectManifest";
        // The CREATE text names the dbo schema itself, and the procedure takes no parameters.
        ModelScript = "-- =============================================\r\n-- Author:\t\tSam Porter\r\n-- Create date: 2024/08/30\r\n-- Description:\tSelect Aplication Manifest\r\n-- =============================================\r\nCREATE   PROCEDURE [dbo].[SpSelectManifest]\r\nAS\r\nBEGIN\r\n\tSET NOCOUNT ON;\r\n    Select * from ApplicationManifests\r\n\twhere Deleted = 0  \r\nEND";
    }
}
