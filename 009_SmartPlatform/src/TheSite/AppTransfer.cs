namespace TheSite
{
    internal partial class AppTransfer : UltraObject
    {
        public AppTransfer()
        {
            // Registers import and export items under the profile object type.
            UltraObjectItem Item = Application.AppObjects.Add(UltraObjectType.AppProfile, Draw, "FD711DB2-9F94-4125-A829-0D4E94EDD26E");
            Item.Add("Import", "");
            Item.Add("Export", "");
        }
    }
}
