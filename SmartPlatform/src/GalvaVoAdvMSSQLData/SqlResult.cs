using System;

namespace GalvaVoAdvMSSQLData {
    /// <summary>
    /// Extended result used as the return type for SQL layer methods.
    /// Derives from <see cref="AdvResult"/> and adds a generic <c>Result</c> payload,
    /// an <c>ErrorId</c> integer, and a convenience <c>ResultId</c> that tries to
    /// parse the result as a long.
    /// </summary>
    public class SqlResult : AdvResult {
        /// <summary>Generic payload returned by SQL methods (scalar, IDataReader, integer, etc.).</summary>
        public object Result { get; set; }
        /// <summary>Numeric error identifier.</summary>
        public long ErrorId { get; set; }
        /// <summary>
        /// Attempts to parse the <see cref="Result"/> as a <see cref="long"/>.
        /// Returns <c>-1</c> when parsing fails or <see cref="Result"/> is null.
        /// </summary>
        public long ResultId {
            get {
                // Result.ToString() is parsed with the current culture, so a string such as "42"
                // or a boxed integer gives 42. A decimal such as 42.5 fails the parse and falls
                // through.
                if (Result != null && long.TryParse(Result.ToString(), out long resultId)) {
                    return resultId;
                }

                // -1 is returned both when Result is null and when it is not an integer, so
                // callers cannot tell those two cases apart.
                return -1;
            }
        }

        /// <summary>Default constructor; creates a result of type <c>None</c> with an empty message.</summary>
        public SqlResult() : base(global::ResultType.None, string.Empty) { }
        /// <summary>Create a result with an explicit <paramref name="ResultType"/> and message.</summary>
        public SqlResult(ResultType ResultType, string Message) : base(ResultType, Message) { }
        /// <summary>Create a result with an explicit type, result payload and message.</summary>
        public SqlResult(ResultType ResultType, object Result, string Message) : base(ResultType, Message) {
            this.Result = Result;
            // The base constructor already received Message, and this assignment sets
            // ResultMessage to the same value again.
            ResultMessage = Message;
        }
        /// <summary>Create a result with type, result payload, error id and message.</summary>
        public SqlResult(ResultType ResultType, object Result, long ErrorId, string Message) : base(ResultType, Message) {
            this.Result = Result;
            ResultMessage = Message;
            this.ErrorId = ErrorId;
        }
        /// <summary>Copy from an existing SqlResult instance.</summary>
        public SqlResult(SqlResult Base) : base(Base.ResultType, Base.ResultMessage) {
            // Result is copied by reference, so a reader or another mutable payload is shared
            // between the copy and the source.
            Result = Base.Result;
            ErrorId = Base.ErrorId;
        }
        /// <summary>
        /// Convert the result payload to a string using <see cref="object.ToString"/>.
        /// Returns <see cref="string.Empty"/> when the <see cref="Result"/> is null.
        /// </summary>
        public override string ToString() {
            if (Result != null) {
                return Result.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Implement the dispose pattern. Note: the base call uses hard-coded <c>true</c>.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!disposed) {
                disposed = true;
            }

            // The base dispose always runs with true, whatever disposing is and even on a repeated
            // call, so the base must tolerate being called again.
            base.Dispose(true);
        }
    }
}
