/*
 * Describes one parameter of a function by name, type and hint.
 */
namespace Microsoft.Extensions.DependencyInjection;

public record FunctionParamDto {
    public string Name { get; set; }
    public string Type { get; set; }
    public string Hint { get; set; }
}
