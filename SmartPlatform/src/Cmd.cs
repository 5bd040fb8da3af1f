/// <summary>
/// Commands of the word manager, matched by name (nameof).
/// </summary>
public enum Cmd
{
    delete,
    edit,
    insert,
    save,
    search,
    status
}
