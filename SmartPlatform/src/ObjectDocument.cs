using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;


/// <summary>
/// A document attached to a program and user. Title, note and file can only be set within this
/// assembly.
/// </summary>
public class ObjectDocument : Disposable
{

    /// <summary>
    /// ObjectDocument DocumentId
    /// </summary>
    public int DocumentId { get; set; }
    /// <summary>
    /// ObjectDocument ProgramId
    /// </summary>
    public int ProgramId { get; set; }
    /// <summary>
    /// ObjectDocument UserId
    /// </summary>
    public int UserId { get; set; }
    /// <summary>
    /// ObjectDocument DocumentType
    /// </summary>
    public DocumentType DocumentType { get; set; } 
    /// <summary>
    /// ObjectDocument DocumentDate
    /// </summary>
    public object DocumentDate { get; set; }
    /// <summary>
    /// ObjectDocument DocumentTitle
    /// </summary>
    public object DocumentTitle { get; internal set; }
    /// <summary>
    /// ObjectDocument DocumentNote
    /// </summary>
    public object DocumentNote { get; internal set; }
    /// <summary>
    /// ObjectDocument DocumentFile
    /// </summary>
    public object DocumentFile { get; internal set; }

    /// <summary>
    /// Fills the document from a JSON list. A null list leaves every field at its default.
    /// </summary>
    public ObjectDocument(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }
}
