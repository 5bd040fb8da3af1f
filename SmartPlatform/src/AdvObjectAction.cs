/*
 * Describes one action bound to an object and a program: its id, type, name, value and note, with
 * Query as the default type. Instances come from another action, from a Parameters data row or
 * from explicit values. Disposing only marks the instance as disposed.
 */
using System;
using System.Xml.Serialization;

/// <summary>
/// ObjectAction is a related program or stored procedure task It is the method that the user indicates the circumstances to select this data.
/// </summary>
public class AdvObjectAction : Disposable
{
    /// <summary>
    /// AdvObjectAction ObjectActionId
    /// </summary>
    public int ObjectActionId { get; set; }
    /// <summary>
    /// AdvObjectAction ObjectId
    /// </summary>
    public int ObjectId { get; set; }
    /// <summary>
    /// AdvObjectAction ProgramId
    /// </summary>
    public int ProgramId { get; set; }
    /// <summary>
    /// AdvObjectAction ActionType
    /// </summary>  
    public AdvObjectActionType ActionType { get; set; } = AdvObjectActionType.Query;
    /// <summary>
    /// AdvObjectAction ActionName
    /// </summary>
    public string ActionName { get; set; } = "";
    /// <summary>
    /// AdvObjectAction ActionValue
    /// </summary>
    public string ActionValue { get; set; } = "";
    /// <summary>
    /// AdvObjectAction ActionNote
    /// </summary>
    public string ActionNote { get; set; } = "";

    /// <summary>
    /// Copies all seven properties; Base must not be null.
    /// </summary>
    public AdvObjectAction(AdvObjectAction Base)
    {
        ObjectActionId = Base.ObjectActionId;
        ObjectId = Base.ObjectId;
        ActionName = Base.ActionName;
        ActionValue = Base.ActionValue;
        ActionType = Base.ActionType;
        ActionNote = Base.ActionNote;
        ProgramId = Base.ProgramId;
    }

    /// <summary>
    /// Ids and the type are parsed with TryParse and keep their defaults, 0 and Query, when missing
    /// or not numeric. The type number is cast without checking that it names a defined member, and
    /// a null DataObject leaves every default in place.
    /// </summary>
    public AdvObjectAction(Parameters DataObject)
    {
        if (DataObject != null)
        {
            if (DataObject["ObjectActionId"] != null && int.TryParse(DataObject["ObjectActionId"].ToString(), out int id))
            {
                ObjectActionId = id;
            }
            if (DataObject["ObjectId"] != null && int.TryParse(DataObject["ObjectId"].ToString(), out int objId))
            {
                ObjectId = objId;
            }
            if (DataObject["ProgramId"] != null && int.TryParse(DataObject["ProgramId"].ToString(), out int progid))
            {
                ProgramId = progid;
            }
            ActionName = DataObject["ActionName"].ToString();
            ActionValue = DataObject["ActionValue"].ToString();
            ActionNote = DataObject["ActionNote"].ToString();
            if (DataObject["ActionType"] != null && int.TryParse(DataObject["ActionType"].ToString(), out int iType))
            {
                ActionType = (AdvObjectActionType)iType;
            }
        }
    }

    /// <summary>
    /// ProgramId defaults to 0 when omitted.
    /// </summary>
    public AdvObjectAction(int Id, string Name, string Value, AdvObjectActionType Type, string Note, int ObjectId, int ProgramId = 0)
    {
        ObjectActionId = Id;
        this.ObjectId = ObjectId;
        ActionName = Name;
        ActionValue = Value;
        ActionType = Type;
        ActionNote = Note;
        this.ProgramId = ProgramId;
    }
    /// <summary>
    /// No resources are held, so disposal only sets the flag before the base call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposed == false)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
