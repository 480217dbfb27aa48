using System;
using System.Linq;

namespace AvatarKarateMenu
{
    /// <summary>
    /// Event used to indicate an operation has completed.
    /// </summary>
    class OperationCompletedEventArgs: EventArgs
    {
        /// <summary>
        /// This carries the IAsyncResult from a Begin call so the completion handler can pass it to
        /// the matching End call (EndFind, EndCreate or EndJoin).
        /// </summary>
        IAsyncResult asyncResult;
        /// <summary>
        /// Gets the async result from the calling methods Begin call.
        /// </summary>
        public IAsyncResult AsyncResult
        {
            get { return asyncResult; }
            set { asyncResult = value; }
        }

        public OperationCompletedEventArgs(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
        }
    }
}
