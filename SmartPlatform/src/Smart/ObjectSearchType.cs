/*
 * Search modes for an object, from Simple (0) to Total.
 */
namespace Smart;

public enum ObjectSearchType
{
    Simple, Advance, Smart, Total
}
