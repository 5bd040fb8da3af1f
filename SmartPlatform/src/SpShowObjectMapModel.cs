/// <summary>
/// Sets the stored-procedure type, dbo schema, name and hash for SpShowObjectMap.
/// </summary>
internal class SpShowObjectMapModel : PlatformModel {
    public SpShowObjectMapModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpShowObjectMap";
        ModelHash = "50598A6DEC5612CAD162BAE297976A76";
    }
}
