namespace TheSite
{
    /// <summary>
    /// Registers the base frame handler, which always answers with status 200.
    /// </summary>
    public static class FrameBase
    {
        /// <summary>  
        /// برای رجیستر تمامی ابجکت ها در تامین کننده سایت زده می شوند  
        /// </summary>  
        public static void Initial()
        {
            // The trailing 1 is passed through to registration as given.
            Application.FrameObjects.Add(UltraObjectType.FrameBase, _FrameBase, "B032A926-46C8-45C4-92D8-727A942DA920", 1);
        }

        public static ActionResult _FrameBase(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.Code_200);
        }
    }
}
