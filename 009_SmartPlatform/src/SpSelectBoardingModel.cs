using System.Data.SqlClient;

internal class SpSelectBoardingModel : DataModel
{
    /// <summary>
    /// Binds to the stored procedure SpSelectBoarding; it has no columns.
    /// </summary>
    public SpSelectBoardingModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpSelectBoarding";
    }
}
