using System;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.UndoService
{
    using DYMO.CrossPlatform.Services.Interfaces;

    /// <summary>
    /// A transaction used for grouping, it simply begins, commits and rollsback transparently.
    /// </summary>
    internal class GroupTransaction : Transaction, IGroupTransaction
    {
        public GroupTransaction()
        {
            this.TransactionType = ETransactionType.Group;
        }

        /// <summary>
        /// Must be assigned before CreateChainedTransaction is called, otherwise that call throws a
        /// NullReferenceException.
        /// </summary>
        internal Func<ChainedTransaction> TransactionFactory { private get; set; }

        /// <summary>
        /// For grouping operations, we will create a transaction that will take the Chained transaction place.  It can only be begun
        /// while this group transaction is in place.
        /// </summary>
        public ITransaction CreateChainedTransaction(bool startInBeginState=false, string sourceFile = null,
            string callingMethod = null, int lineNumber = 0)
        {
            // The caller decides whether to begin now. Beginning a chained transaction goes
            // through the manager, which requires exactly one group transaction to be present.
            ITransaction trans = this.TransactionFactory();
            if (startInBeginState)
            {
                trans.Begin(sourceFile, callingMethod, lineNumber);
            }

            return trans;
        }
    }
}
