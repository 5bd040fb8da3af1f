/// <summary>
/// Declares the dbo.ApplicationPolicies table. Each row pairs an ApplicationPermissionId with an
/// ApplicationRoleId and a CanUse switch, with version and deleted fields, and the permission id is
/// indexed.
/// </summary>
internal class ApplicationPolicyModel : PlatformModel
    {
    public ApplicationPolicyModel()
        {
        // Politiche utente in applicazione

        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ApplicationPolicies";

        Add("ApplicationPolicyId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        // These two Integer fields carry the same names as the identity keys of
        // ApplicationPermissions and ApplicationRoles.
        Add("ApplicationPermissionId", FieldType.Integer, true);
        Add("ApplicationRoleId", FieldType.Integer, true);
        Add("CanUse", FieldType.Switch, true);
        Add("Version", FieldType.Version, true);
        Add("Deleted", FieldType.Switch, true);

        // The name follows IX_<ModelName>_<field>. The last argument is false, where the
        // PermissionCode index on ApplicationPermissions passes true.
        AddIndex("ApplicationPermissionId", FieldType.Integer, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ApplicationPolicies_ApplicationPermissionId";
        }
    }
