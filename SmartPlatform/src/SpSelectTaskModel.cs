/// <summary>
/// Defines the model for dbo.SpSelectTask, which lists every task currently due.
/// </summary>
internal class SpSelectTaskModel : PlatformModel {
    public SpSelectTaskModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectTask";
        ModelHash = "8E1B5980B877B60D5D006598730A1D49";
        // A task inside its StartDate to EndDate window is due when LastDate is before today or
        // NULL and OccurTime has passed or is NULL. At 09:30, an 08:00 task last dated yesterday
        // qualifies, and a 10:00 one does not.
        ModelScript = "-- =============================================\r\n-- Author:\t\t<Author,,Name>\r\n-- Create date: <Create Date,,>\r\n-- Description:\t<Description,,>\r\n-- =============================================\r\nCREATE PROCEDURE [dbo].[SpSelectTask]\r\nAS\r\nBEGIN\r\n\tSelect * From Tasks \r\n\twhere (StartDate < getdate())and(EndDate > Getdate())and\r\n\t      (LastDate < Cast(getdate() as date) or LastDate is null)and\r\n\t\t  (OccurTime <= Cast(getdate() as time) or OccurTime is null)\r\nEND";
    }
}
