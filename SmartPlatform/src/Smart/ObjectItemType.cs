/*
 * Kinds of item an object can hold, numbered from 0.
 */
namespace Smart;

public enum ObjectItemType
{
    Object,
    Option,
    Element,
    Detail,
    NormalColumn,
    View
}
