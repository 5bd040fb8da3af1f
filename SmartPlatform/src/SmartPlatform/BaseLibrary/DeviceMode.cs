/*
 * Names five target device modes; Web is zero and so the default value.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum DeviceMode
    {
        Web,
        Tablet,
        Mobile,
        TabletMobile,
        TV
    }
}
