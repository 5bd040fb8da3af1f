/*
 * Record holding one application function's fields and its parameter list. As a record it compares
 * by value, but Params compares by list reference, so two functions with separate but identical
 * lists are unequal.
 */
namespace SmartPlatform.Common.Repository.Application.ApplicationCompareDto;

using System;
using System.Collections.Generic;

public record FunctionDto
{
    public string FunctionCode { get; set; }
    public int? ApplicationFunctionId { get; set; }
    public FunctionSource? FunctionSource { get; set; }
    public FunctionType? FunctionType { get; set; }
    public string FunctionName { get; set; }
    public string FunctionTitle { get; set; }
    public string FunctionValue { get; set; }
    public string FunctionNote { get; set; }
    /// <summary>
    /// Starts as an empty list, so callers can add parameters without a null check, though the
    /// setter can still assign null.
    /// </summary>
    public List<FunctionParamDto> Params { get; set; } = new();
}

public record FunctionParamDto
{
    public string Name { get; set; }
    public string Type { get; set; }
    public string Hint { get; set; }
}
