namespace DYMO.CrossPlatform.Services.ServiceImplementations.UndoService
{
    using DYMO.CrossPlatform.Services.Interfaces;

    /// <summary>
    /// A transaction that runs as a member of a group transaction.
    /// </summary>
    internal class ChainedTransaction : Transaction
    {
        /// <summary>
        /// Marks this transaction as chained, which puts the manager into its grouped strategy when
        /// it begins.
        /// </summary>
        public ChainedTransaction()
        {
            this.TransactionType = ETransactionType.Chained;
        }
    }
}
