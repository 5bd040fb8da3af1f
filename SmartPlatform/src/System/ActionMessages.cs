/*
 * Collects ActionMessage results from several actions and summarizes them as counts of successes
 * and failures, plus an overall type that becomes Error as soon as any item is not Success. Items
 * are kept in insertion order and can be walked with foreach through GetEnumerator. They are
 * cleared and released on dispose.
 */
using System.Collections.Generic;
using System.Linq;

namespace System
{
    public class ActionMessages : Disposable
    {
        #region Properties

        List<ActionMessage> Items = new List<ActionMessage>();

        #endregion

        #region Constructors
        #endregion

        #region Methods

        public int SuccessCount
        {
            get
            {
                int Result = 0;
                foreach (ActionMessage Item in this.Items)
                {
                    if (Item.ResultType == ResultType.Success)
                        Result++;
                }
                return Result;
            }
        }
        public int ErrorCount
        {
            get
            {
                int Result = 0;
                foreach (ActionMessage Item in this.Items)
                {
                    // Any type other than Success counts as an error, so Exist or NotValid items
                    // raise this count too.
                    if (Item.ResultType != ResultType.Success)
                        Result++;
                }
                return Result;
            }
        }
        public ResultType ResultType
        {
            get
            {
                // Stops at the first non-Success item, and an empty collection reports Success.
                // Example: Success, NotValid, Success gives Error.
                foreach (ActionMessage Item in this.Items)
                {
                    if (Item.ResultType != ResultType.Success)
                        return ResultType.Error;
                }
                return ResultType.Success;
            }
        }
        public IEnumerator<ActionMessage> GetEnumerator()
        {
            // Items is null only after disposal, when an empty enumerator is returned instead.
            if (this.Items != null)
                return this.Items.GetEnumerator();
            return Enumerable.Empty<ActionMessage>().GetEnumerator();
        }

        public ActionMessage Add(ActionMessage Item)
        {
            // Returns the same instance so callers can add it and keep working with it in one
            // expression.
            this.Items.Add(Item);
            return Item;
        }
        #endregion

        #region Dispose 
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if(this.Items != null)
                    {
                        this.Items.Clear();
                        this.Items = null;
                    }
                }
                disposed = true;
            }
            base.Dispose(true);
        }
        #endregion
    }
}
