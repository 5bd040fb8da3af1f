/*
 * Names twenty-three initialisation steps, from Construct at zero to Final at twenty-two; values
 * follow declaration order, so inserting a step renumbers every later one.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum InitialStep
    {
        Construct,
        Application,
        Setting,
        Language,
        Class,
        Role,
        Begin,
        Manifest,
        Icon,
        Parameter,
        Start,
        Program,
        Business,
        Option,
        Platform,
        Plugin,
        Object,
        Function,
        ObjectCategory,
        ObjectTag,
        Permission,
        Software,
        Final
    }
}
