/// <summary>
/// Defines dbo.UserPrograms, which links a user to a program within a business, with ProgramOrder
/// giving the order of that user's programs and a Deleted flag.
/// </summary>
class UserProgramModel : PlatformModel
{
    public UserProgramModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserPrograms";

        Add("UserProgramId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("BusinessId", FieldType.Integer, true);
        Add("ProgramId", FieldType.Integer, true);
        Add("ProgramOrder", FieldType.Integer, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
