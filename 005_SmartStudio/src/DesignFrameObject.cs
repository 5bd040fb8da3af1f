internal static class DesignFrameObject
{
}
