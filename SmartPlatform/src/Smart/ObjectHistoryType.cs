/*
 * Kinds of item whose history is recorded. None is -1, so Object starts at 0.
 */
namespace Smart;

public enum ObjectHistoryType
{
    None = -1,
    Object,
    Menu,
    Option,
    Filter,
    Rule,
    Setting,
    ObjectType,
    ObjectCategory,
    ObjectTag,
    Function,
    Item,
    Develop,
    Database,
    Test,
    Parameter,
    Event,
    Code,
    Detail,
    General,
    Nothing,
    ObjectGroup,
    Query,
    ShortCode
}
