/*
 * Holds the payload of an action, either a text buffer built up through Append, Insert and
 * AppendLine or a raw byte array, together with the result type inherited from FunctionResult.
 * When bytes are present they take priority: Length reports their size, and appending another
 * result that has bytes replaces them with a copy. Most mutators return this, so calls can be
 * chained.
 */
using System.Linq;
using System.Text;

namespace System
{
    public class ActionResult : FunctionResult
    {
        #region Public Field & Property

        private byte[]? bytes { get; set; }
        public byte[]? Bytes { get { return bytes; } }
        /// <summary>
        /// Byte length wins over text length. Example: 4 bytes plus 10 characters of text reports
        /// 4. Returns 0 when neither is set.
        /// </summary>
        public int Length
        {
            get
            {
                if (bytes != null)
                    return bytes.Length;
                if (this.Result != null)
                    return this.Result.Length;
                return 0;
            }
        }
        #endregion

        #region Constructor

        public ActionResult(ResultType ResultType = ResultType.Success) : base(ResultType)
        {
            // A None result gets no text buffer, so ToString returns an empty string until Append
            // creates one.
            if (ResultType != ResultType.None)
                this.Result = new StringBuilder();
        }
        public ActionResult(ResultType ResultType, byte[]? Bytes) : base(ResultType)
        {
            this.bytes = Bytes;
        }
        public ActionResult(string Base) : base(ResultType.Success)
        {
            if (Base != null)
                this.Result = new StringBuilder(Base);
        }
        public ActionResult(ResultType ResultType, string Base) : base(ResultType)
        {
            if (Base != null)
                this.Result = new StringBuilder(Base);
        }

        public ActionResult(AdvUser User, ActionMessage Message) : base(Message.ResultType)
        {
            // The message's note text is used when present; otherwise the text comes from
            // User.Message for the message code.
            if (this.ResultType != ResultType.None)
            {
                if (Message.Note != null)
                    this.Result = new StringBuilder(Message.Note.ToString());
                else
                    this.Result = new StringBuilder(User.Message(Message.Message));
            }
        }
        #endregion

        #region Methods

        public ActionResult Insert(int Index, string Value)
        {
            if (Result != null && Value != null)
                Result.Insert(Index, Value);
            return this;
        }
        public override ActionResult Append(string Value)
        {
            // Creates the buffer lazily, so results built without text can still receive it; null
            // or empty values are ignored.
            if(this.Result == null)
                this.Result = new StringBuilder();

            if (!string.IsNullOrEmpty(Value))
                this.Result.Append(Value);
            return this;
        }
        public ActionResult Append(ResultType ResultType, string Value)
        {
            this.ResultType = ResultType;
            return Append(Value);
        }
        public ActionResult Append(ResultType ResultType, ActionResult Value)
        {
            this.ResultType = ResultType;
            return Append(Value);
        }
        public override ActionResult Append(ActionResult Value)
        {
            if (Value != null)
            {
                if (Value.Bytes != null)
                {
                    // Copies the incoming bytes into a new array, replacing rather than joining
                    // any bytes already held, and no text is appended in this case.
                    this.bytes = Value.Bytes.AsEnumerable().ToArray();
                }
                else if (this.Result != null && Value.Length > 0)
                {
                    // Text is appended only if this result already has a buffer and the other
                    // result is non-empty.
                    this.Result.Append(Value.ToString());
                }
            }
            return this;
        }
        public void AppendLine(string Value) => this.Result.AppendLine(Value);
        public override string ToString()
        {
            if (Result != null)
                return Result.ToString();
            return string.Empty;
        }
        public ActionResult ChangeType(ResultType ResultType)
        {
            this.ResultType = ResultType;
            return this;
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if(bytes != null)
                this.bytes = null;
            base.Dispose(true);
        }
        #endregion
    }
}
