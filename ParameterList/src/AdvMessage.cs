/*
 * ActionMessage describes one outcome for display: a ResultType; enum-based title, message and
 * suggestions; a free-text Note; log details; and page fields. ActionMessages keeps messages in
 * insertion order and sums them into counts and an overall ResultType.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ActionMessage : Disposable
{
    public ResultType ResultType { get; set; }
    public Enum? Title { get; set; }
    public Enum? Message { get; set; }
    public Enum[]? Suggestions { get; set; }
    public string? Note { get; set; }
    public long LogId { get; set; }
    public string? LogTitle { get; set; }
    public Json? LogNote { get; set; }
    public PageType Page_Type { get; set; }
    public string? Page_Url { get; set;  }
    public string? Page_Image { get; set; }
    public string? Page_Append { get; set; }
    public object? Page_Link { get; set; }

    public ActionMessage(ResultType ResultType)
    {
        this.ResultType = ResultType;
        // Note starts as "" so ToString returns empty text and IsNullOrEmpty returns true.
        Message = Framework.Message(ResultType);
        Note = "";
    }

    public ActionMessage(ResultType ResultType, Enum Message)
    {
        this.ResultType = ResultType;
        this.Message = Message;
        this.Note = "";
    }

    public ActionMessage(ResultType ResultType, Enum Message, string Note, Enum[]? Suggestions = null)
    {
        this.ResultType = ResultType;
        this.Message = Message;
        this.Note = Note;
        this.Suggestions = Suggestions;
    }

    /// <summary>
    /// Takes the type and the Note from the AdvResult; the message enum comes from
    /// Framework.Message.
    /// </summary>
    public ActionMessage(AdvResult Result)
    {
        ResultType = Result.ResultType;
        Message = Framework.Message(Result.ResultType);
        Note = Result.Note;
    }

    /// <summary>
    /// A null Base gives default values. Fields are copied by reference, including the Suggestions
    /// array. LogNote is the exception: it is wrapped in a new Json, so this message disposes its
    /// own instance.
    /// </summary>
    public ActionMessage(ActionMessage? Base)
    {
        if (Base is not null)
        {
            ResultType = Base.ResultType;
            Title = Base.Title;
            Message = Base.Message;
            Suggestions = Base.Suggestions;
            Note = Base.Note;
            LogId = Base.LogId;
            LogTitle = Base.LogTitle;
            Page_Type = Base.Page_Type;
            Page_Url = Base.Page_Url;
            Page_Image = Base.Page_Image;
            Page_Append = Base.Page_Append;
            Page_Link = Base.Page_Link;
            if (Base.LogNote is not null)
                LogNote = new Json(Base.LogNote);
        }
    }

    public override string ToString()
    {
        if (Note is not null)
            return Note.ToString();
        return string.Empty;
    }

    /// <summary>
    /// Only Note is checked, so a message with Title and Message set but no Note still counts as
    /// empty.
    /// </summary>
    public bool IsNullOrEmpty()
    {
        return (Note is null || Note.Length == 0);
    }

    /// <summary>
    /// Disposes LogNote at most once, guarded by disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            Note = null;
            if (LogNote is not null)
            {
                LogNote.Dispose();
                LogNote = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }

}

public class ActionMessages : Disposable
{
    private List<ActionMessage> Items = new List<ActionMessage>();

    /// <summary>
    /// SuccessCount plus ErrorCount always equals the number of items, because every type other
    /// than Success counts as an error.
    /// </summary>
    public int SuccessCount
    {
        get
        {
            int Count = 0;
            foreach (ActionMessage m in Items)
            {
                if (m.ResultType == ResultType.Success)
                    Count++;
            }
            return Count;
        }
    }

    public int ErrorCount
    {
        get
        {
            int Count = 0;
            foreach (ActionMessage m in Items)
            {
                if (m.ResultType != ResultType.Success)
                    Count++;
            }
            return Count;
        }
    }

    /// <summary>
    /// An empty collection reports Success. The first item that is not Success makes the whole
    /// collection Error, whatever that item's own type.
    /// </summary>
    public ResultType ResultType
    {
        get
        {
            foreach (ActionMessage m in Items)
            {
                if (m.ResultType != ResultType.Success)
                    return ResultType.Error;
            }
            return ResultType.Success;
        }
    }

    public IEnumerator<ActionMessage> GetEnumerator()
    {
        if (Items is not null)
            return (IEnumerator<ActionMessage>)Items.GetEnumerator();
        else
            return Enumerable.Empty<ActionMessage>().GetEnumerator();
    }

    /// <summary>
    /// Returns the same item so the caller can keep setting its fields.
    /// </summary>
    public ActionMessage Add(ActionMessage Item)
    {
        Items.Add(Item);
        return Item;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items is not null)
                    Items.Clear();
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }

}
