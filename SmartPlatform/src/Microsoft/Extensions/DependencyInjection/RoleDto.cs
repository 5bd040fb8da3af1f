/*
 * Holds one application role's id, code, name, title and note as a value-compared record.
 */
namespace Microsoft.Extensions.DependencyInjection;

public record RoleDto {
    public int ApplicationRoleId { get; set; }
    public string RoleCode { get; set; }
    public string RoleName { get; set; }
    public string RoleTitle { get; set; }
    public string RoleNote { get; set; }
}
