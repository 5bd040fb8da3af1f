/*
 * Record of one application role; two instances are equal when all five properties match.
 */
namespace SmartPlatform.Common.Repository.Application.ApplicationCompareDto;

public record RoleDto
{
    public int? ApplicationRoleId { get; set; }
    public string RoleCode { get; set; }
    public string RoleName { get; set; }
    public string RoleTitle { get; set; }
    public string RoleNote { get; set; }
}
