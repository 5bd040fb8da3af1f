/*
 * Extends the partial AdvResult with ResultMessage, an alias for Note, and with Message, which
 * maps the result type to a stock message code.
 */
using System;
    public partial class AdvResult
    {
        public String ResultMessage { get { return Note; } set { Note = value; } }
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
                    // Any other result type, such as None, maps to Messages.None.
                    default:
                        return Messages.None;
                }
            }
        }
    }
