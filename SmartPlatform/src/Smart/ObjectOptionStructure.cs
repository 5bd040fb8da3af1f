/*
 * Structures an object option can take, numbered from 0.
 */
namespace Smart;

public enum ObjectOptionStructure
{
    Script,
    Item,
    Frame,
    Simple,
    Value,
    None
}
