/*
 * Holds one application function's codes, texts, optional source and type, and parameter list.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.Extensions.DependencyInjection;

public record FunctionDto {
    public string FunctionCode { get; set; }
    public int ApplicationFunctionId { get; set; }
    public Nullable<FunctionSource> FunctionSource { get; set; }
    public Nullable<FunctionType> FunctionType { get; set; }
    public string FunctionName { get; set; }
    public string FunctionTitle { get; set; }
    public string FunctionValue { get; set; }
    public string FunctionNote { get; set; }
    /// <summary>
    /// Starts empty; record equality compares this list by reference, so two lists with the same
    /// contents still compare unequal.
    /// </summary>
    public List<FunctionParamDto> Params { get; set; } = new List<FunctionParamDto>();
}
