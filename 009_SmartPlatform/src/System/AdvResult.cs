using System;
namespace System
{
    /// <summary>
    /// A result type plus optional message text; Message maps the type to a standard message key.
    /// </summary>
    public class AdvResult : Disposable
    {
        public String ResultMessage { get; set; }
        public ResultType ResultType { get; set; }
        public AdvResult(ResultType ResultType)
        {
            this.ResultType = ResultType;
        }
        public AdvResult(ResultType ResultType, string ResultMessage)
        {
            this.ResultType = ResultType;
            this.ResultMessage = ResultMessage;
        }
        /// <summary>
        /// Success always maps to SuccessSave, whatever action succeeded. Types without a case,
        /// such as None, map to Messages.None.
        /// </summary>
        public Messages Message
        {
            get
            {
                switch (this.ResultType)
                {
                    case ResultType.Success:
                        return Messages.SuccessSave;
                    case ResultType.Error:
                        return Messages.ErrorInProcess;
                    case ResultType.Exist:
                        return Messages.ErrorExist;
                    case ResultType.ExistChild:
                        return Messages.ErrorExistChild;
                    case ResultType.NotValid:
                        return Messages.ErrorNoValidate;
                    case ResultType.NotExist:
                        return Messages.ErrorNoExist;
                    default:
                        return Messages.None;
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }    
}
