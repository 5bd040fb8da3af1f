/*
 * Holds a class's code, name, title and nullable id; two records compare equal when all four
 * values match.
 */
namespace SmartPlatform.Common.Repository.Application.ApplicationCompareDto
{
    public record ClassDto
    {
        public string? ClassCode { get; set; }
        public string? ClassName { get; set; }
        public string? ClassTitle { get; set; }
        public int? ApplicationClassId { get; set; }
    }
}
