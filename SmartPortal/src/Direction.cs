/// <summary>
/// Element names of the admin pages (program access, group roles, restrictions and starts,
/// business settings); each name is its own value.
/// </summary>
internal static class Direction
{
    /// <summary>
    /// Since nameof gives the identifier itself, renaming a constant also changes its string. Any
    /// page element or lookup that uses the literal text would then stop matching.
    /// </summary>
    public const string Back = nameof(Back);
    public const string CanDelete = nameof(CanDelete);
    /// <summary>
    /// Each Header constant pairs with the permission constant of the same stem, as CanDelete does
    /// with CanDeleteHeader.
    /// </summary>
    public const string CanDeleteHeader = nameof(CanDeleteHeader);
    public const string CanEdit = nameof(CanEdit);
    public const string CanEditHeader = nameof(CanEditHeader);
    public const string CanInsert = nameof(CanInsert);
    public const string CanInsertHeader = nameof(CanInsertHeader);
    public const string CanView = nameof(CanView);
    public const string CanViewHeader = nameof(CanViewHeader);
    public const string Clear = nameof(Clear);
    public const string Delete = nameof(Delete);
    public const string Detail = nameof(Detail);
    public const string Edit = nameof(Edit);
    public const string Enter = nameof(Enter);
    public const string Form = nameof(Form);
    public const string Grid = nameof(Grid);
    public const string Image = nameof(Image);
    public const string Label = nameof(Label);
    public const string ObjectTitle = nameof(ObjectTitle);
    public const string Objects = nameof(Objects);
    public const string Page = nameof(Page);
    public const string PageLinks = nameof(PageLinks);
    public const string Restrict = nameof(Restrict);
    public const string Role = nameof(Role);
    public const string RoleTitle = nameof(RoleTitle);
    public const string Row = nameof(Row);
    public const string Save = nameof(Save);
    public const string SaveMessage = nameof(SaveMessage);
    public const string Setting = nameof(Setting);
    public const string Update = nameof(Update);
    public const string _Source = nameof(_Source);
    /// <summary>
    /// The value of refresh is lower-case, unlike the other values, so a comparison that is
    /// case-sensitive must use it exactly as written.
    /// </summary>
    public const string refresh = nameof(refresh);
}
