/// <summary>
/// Defines the model for dbo.SpSelectNextTask, which returns at most one task: the earliest by
/// OccurTime among those inside their StartDate and EndDate window whose LastDate is before today.
/// </summary>
internal class SpSelectNextTaskModel : PlatformModel {
    public SpSelectNextTaskModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectNextTask";
        ModelHash = "DDA250F7438B3E1D257F24E41AF9E01D";
        // A NULL LastDate fails the comparison, so a task with no LastDate is never picked here.
        ModelScript = "-- =============================================\r\n-- Author:\t\t<Author,,Name>\r\n-- Create date: <Create Date,,>\r\n-- Description:\t<Description,,>\r\n-- =============================================\r\nCREATE PROCEDURE [dbo].[SpSelectNextTask]\r\nAS\r\nBEGIN\r\n\tSelect top 1 * From Tasks \r\n\twhere LastDate<Cast(getdate() as date) and(StartDate < getdate())and(EndDate > Getdate())\r\n    order by OccurTime\r\nEND";
    }
}
