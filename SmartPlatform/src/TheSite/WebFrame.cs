namespace TheSite
{
    /// <summary>
    /// Registers the frame objects; the constructors register themselves, so the created instances
    /// are not kept.
    /// </summary>
    static class WebFrame
    {
        /// <summary>
        /// برای رجیستر تمامی ابجکت ها در تامین کننده سایت زده می شوند
        /// </summary>
        public static void Initial()
        {
            // The base frame is registered first, before the page and list frames.
            FrameBase.Initial();
            // Framework objects
            new FramePage();
            new FrameList();
        }
    }
}
