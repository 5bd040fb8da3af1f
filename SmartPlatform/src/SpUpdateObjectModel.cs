/// <summary>
/// Sets the stored-procedure type, dbo schema, name and hash for SpUpdateObject.
/// </summary>
internal class SpUpdateObjectModel : PlatformModel {
    public SpUpdateObjectModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpUpdateObject";
        ModelHash = "C9D94428395227E4613DA9FCC6F56201";
    }
}
