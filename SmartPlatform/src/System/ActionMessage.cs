/*
 * Wraps one action outcome: a result type, a message code, free text held in an ActionResult note,
 * plus page and suggestion data for the caller. Every constructor builds the note as a Success
 * ActionResult, so the note starts with an empty text buffer, and ToString and IsNullOrEmpty read
 * through it.
 */
namespace System
{
    public class ActionMessage : Disposable
    {
        #region Public Field & Property

        public ResultType ResultType { get; set; }
        public Messages Message { get; set; }
        public ActionResult Note { get; set; }
        public long ErrorId { get; set; }
        public Titles Title { get; set; }
        public string Page_Url { get; set; }
        public string Page_Image { get; set; }
        public string Page_Append { get; internal set; }
        public AdvObjectItem Page_Link { get; internal set; }
        public Suggestions[] Suggestions;

        #endregion

        #region Constructors
        public ActionMessage(ResultType ResultType)
        {
            this.ResultType = ResultType;
            // The note's own type is fixed at Success whatever ResultType is passed in; only this
            // object's ResultType carries the outcome.
            this.Note = new ActionResult(ResultType.Success);
        }
        public ActionMessage(SqlResult Base)
        {
            this.ResultType = Base.ResultType;
            this.Message = Base.Message;
            this.Note = new ActionResult(ResultType.Success);
            // AppendLine needs the StringBuilder that a Success ActionResult creates, and it
            // leaves a line break after the SQL result text.
            this.Note.AppendLine(Base.ResultMessage);
        }
        public ActionMessage(ResultType ResultType, Messages Message, string Note, Suggestions[] Suggestions = null)
        {
            this.ResultType = ResultType;
            this.Message = Message;
            this.Note = new ActionResult(ResultType.Success);
            this.Note.AppendLine(Note);
            this.Suggestions = Suggestions;
        }
        #endregion

        #region Methods

        public override string ToString()
        {
            if (Note != null)
                return Note.ToString();
            return string.Empty;
        }
        public bool IsNullOrEmpty() => Note == null || Note.Length == 0;

        #endregion

        #region Dispose 
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Once the note is cleared, ToString returns an empty string and IsNullOrEmpty
                // returns true.
                Note = null;
                disposed = true;
            }
            base.Dispose(true);
        }
        #endregion
    }
}
