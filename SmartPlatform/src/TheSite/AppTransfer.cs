namespace TheSite
{
    internal partial class AppTransfer : UltraObject
    {
        public AppTransfer()
        {
            UltraObjectItem Item = Application.AppObjects.Add(UltraObjectType.AppTransfer, Draw, "FD711DB2-9F94-4125-A829-0D4E94EDD26E", 0);
            Item.Add("Import", "");
            Item.Add("Export", "");
        }

        /// <summary>
        /// The app transfer offers the same import and export as the web transfer object, so it is
        /// drawn by it.
        /// </summary>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            UltraObjectItem Web = Application.Objects[UltraObjectType.Transfer.ToString()];
            return Web != null ? Web.ObjectRun(User, RunOption, BaseDetail) : new ActionResult(ResultType.NotFound);
        }
    }
}
