/*
 * Service-side platform objects; ServiceUpload is 0.
 */
namespace Smart;

public enum PlatformServiceObject
{
    ServiceUpload,
    Upload
}
