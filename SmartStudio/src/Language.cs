// Source Version E4D5EEABD4078FD07284E037FA06F21F

[OwnerAttribute("POLAR")]
[CompanyAttribute("Example Author")]
[Serializable()]
public class Language : BaseModelInfo
{
    /// <summary>
    /// Parameterless constructor that gives the base class fixed values: -1 cast to two enum types,
    /// and false.
    /// </summary>
    public Language()
        : base(((SmartPlatform.Language.Language)(-1)), (BaseBusinessBoolean)false, (AccessType)(-1))
    {
    }

}
