/*
 * Tracks open transactions and uses one of three interchangeable strategies to decide when a batch
 * of undoable work starts, commits or rolls back. Each decision is announced through
 * ManagerOperation as an EMementoOperation. Transactions built by CreateTransaction call back into
 * BeginAction, CommitAction and RollbackAction, which forward to the current strategy. The normal
 * strategy allows nesting, the grouped strategy lets one group transaction hold a sequence of
 * chained ones, and the suspended strategy ignores every call. When a batch ends, the strategies
 * call CleanTransactions. Removing a transaction from the collection disposes it, and disposing a
 * transaction removes it from the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.UndoService
{
    using DYMO.CrossPlatform.Common;
    using DYMO.CrossPlatform.Services.Interfaces;

    public class TransactionManager : EnumerableCollection<ITransaction>
    {
        /// <summary>
        /// Raised with New when a batch starts, Commit when it completes, and Rollback when it is
        /// abandoned.
        /// </summary>
        public event EventHandler<EMementoOperation> ManagerOperation;

        /// <summary>
        /// Creates a Transaction
        /// </summary>
        public T CreateTransaction<T>() where T : Transaction, new()
        {
            T trans = new T();
            // These callbacks are required because Transaction invokes them without a null check.
            // A created transaction is not added to the collection until it is begun.
            trans.SetActions(this.BeginAction, this.CommitAction, this.RollbackAction);
            trans.OnDisposed += this.OnTransactionDisposed;
            return trans;
        }

        private void OnTransactionDisposed(object trans, EventArgs args)
        {
            ITransaction t = (ITransaction)trans;
            // A transaction may be disposed before it was ever begun, or after CleanTransactions
            // has already removed it, so removal is conditional.
            if (this.Contains(t))
            {
                this.Remove(t);
            }

            // Unsubscribing drops the transaction's reference to this manager's handler.
            t.OnDisposed -= this.OnTransactionDisposed;
        }

        public void Suspend()
        {
            // While suspended, begin, commit and rollback reach a no-op strategy, so transactions
            // are neither tracked nor announced.
            this.Strategy = this.Suspended;
        }

        public void Unsuspend()
        {
            this.Strategy = this.Normal;
            // Anything still tracked is reset and cleared without raising Commit or Rollback.
            this.CleanTransactions();
        }

        private void DisposeUm(NotifyCollectionChangedEventArgs a)
        {
            if (a.OldItems != null)
            {
                // Each departing item must implement IDisposable. Transaction's own dispose guard
                // ends the remove-dispose-remove loop.
                foreach (var x in a.OldItems)
                {
                    ((IDisposable)x).Dispose();
                }
            }
        }

        public TransactionManager()
            : base()
        {
            this.Normal = new NormalStrategy(this);
            this.Suspended = new SuspendedStrategy(this);
            this.Grouped = new GroupStrategy(this);
            this.Strategy = this.Normal;
            // Handles both single removals and resets. DisposeUm skips events that carry no
            // OldItems.
            this.CollectionChanged += (o, a) =>
            {
                if (a.Action == NotifyCollectionChangedAction.Remove)
                {
                    DisposeUm(a);
                }
                else if (a.Action == NotifyCollectionChangedAction.Reset)
                {
                    DisposeUm(a);
                }
            };
        }

        protected void OnManagerOperation(EMementoOperation operation)
        {
            if (this.ManagerOperation != null)
            {
                this.ManagerOperation(this, operation);
            }
        }

        /// <summary>
        /// The current strategy, switched by BeginAction, CommitAction, RollbackAction, Suspend and
        /// Unsuspend.
        /// </summary>
        private ITransactionManagerStrategy Strategy { get; set; }

        private ITransactionManagerStrategy Normal { get; set; }

        private ITransactionManagerStrategy Suspended { get; set; }

        private ITransactionManagerStrategy Grouped { get; set; }

        public void BeginAction(ITransaction trans)
        {
            // Beginning a group or chained transaction switches to the grouped strategy.
            // Committing the group transaction or rolling back in the group switches back to normal.
            if (trans.TransactionType == ETransactionType.Group && this.Strategy != this.Grouped)
            {
                this.Strategy = this.Grouped;
            }

            if (trans.TransactionType == ETransactionType.Chained && this.Strategy != this.Grouped)
            {
                this.Strategy = this.Grouped;
            }

            // The switch happens before delegating, so the grouped strategy checks the group or
            // chained begin itself. This also overrides Suspended, and any normal transaction
            // begun while grouped goes through the grouped rules.
            this.Strategy.BeginAction(trans);
        }

        public void CommitAction(ITransaction trans)
        {
            this.Strategy.CommitAction(trans);
            // The switch back happens only after the grouped strategy has committed outstanding
            // chained members and cleared the collection.
            if (trans.TransactionType == ETransactionType.Group)
            {
                this.Strategy = this.Normal;
            }
        }

        public void RollbackAction(ITransaction trans)
        {
            this.Strategy.RollbackAction(trans);
            // Any rollback while grouped ends the whole group.
            if (this.Strategy == this.Grouped)
            {
                this.Strategy = this.Normal;
            }
        }

        /// <summary>
        /// Resets the state of all transactions and clears them
        /// </summary>
        internal void CleanTransactions()
        {
            // States are reset before Clear so the same transaction objects can be begun again.
            foreach (var t in this)
            {
                ((ISetState)t).SetState(ETransactionState.None);
            }
            this.Clear();
        }

        /// <summary>
        /// Rules for a group transaction that holds chained members, each of which starts and
        /// commits its own batch.
        /// </summary>
        internal class GroupStrategy : ITransactionManagerStrategy
        {
            public GroupStrategy(TransactionManager tm)
            {
                this.Manager = tm;
            }

            protected TransactionManager Manager { get; set; }

            public void BeginAction(ITransaction trans)
            {
                // A transaction already tracked cannot be begun again.
                if (this.Manager.Contains(trans))
                {
                    throw new InvalidOperationException("The transaction manager already has this transaction!");
                }

                //can only begin a Grouped transaction if no other transaction has began 
                if (trans is GroupTransaction)
                {
                    this.ValidateGroupBegin();
                }

                if (trans is ChainedTransaction)
                {
                    //if we don't have any grouped transactions open, then we cannot add this transaction to the stack because 
                    //there is no group transaction currently inplace to "catch" this member transaction
                    int groupBeginCount = this.Manager.Where(tt => tt.TransactionType == ETransactionType.Group).Count();
                    // This counts group transactions in any state, and exactly one must be
                    // tracked.
                    if (groupBeginCount != 1)
                    {
                        throw new InvalidOperationException("A Chained Transaction cannot be put into Begin state if a Grouped Transaction has not already begun.");
                    }

                    // A chained member that is still open is committed first, which raises Commit,
                    // so only one member is open at a time.
                    this.CommitChainedTransactions();

                }

                this.Manager.Add(trans);

                //the first chained transaction kicks off the transaction document
                int chanedBeginCount = this.Manager.Where(a => a.TransactionType == ETransactionType.Chained && a.State == ETransactionState.Begin).Count();
                // After that step at most one chained member is in Begin, so every chained begin
                // raises New. For example, beginning the group raises nothing, and beginning
                // chained A raises New. Beginning chained B then commits A and raises New again.
                if (chanedBeginCount == 1)
                {
                    this.Manager.OnManagerOperation(EMementoOperation.New);
                }
            }

            public void CommitAction(ITransaction trans)
            {
                // A chained commit raises Commit, but throws if a normal transaction is still
                // open. A group commit first commits any open member, each raising Commit, and
                // then clears everything without an event of its own.
                if (trans is ChainedTransaction)
                {
                    this.ValidateChainedCommit();
                    this.Manager.OnManagerOperation(EMementoOperation.Commit);
                }
                else if (trans is GroupTransaction)
                {
                    this.ValidateGroupCommit();
                    this.CommitChainedTransactions();
                    this.Manager.CleanTransactions();
                }
            }

            public void RollbackAction(ITransaction trans)
            {
                // Any rollback raises Rollback and clears every tracked transaction, including the
                // group.
                this.Manager.OnManagerOperation(EMementoOperation.Rollback);
                this.Manager.CleanTransactions();
            }

            private void CommitChainedTransactions()
            {
                var outstandingChainedTrans = this.Manager.Where(c => c.TransactionType == ETransactionType.Chained && c.State == ETransactionState.Begin);

                foreach (var chainedTran in outstandingChainedTrans)
                {
                    chainedTran.Commit();
                }
            }

            private void ValidateGroupBegin()
            {
                // A normal transaction in any tracked state blocks a group begin, and so does
                // another group that is still open.
                int normalTransCount = this.Manager.Where(t => t.TransactionType == ETransactionType.Normal).Count();
                if (normalTransCount > 0)
                {
                    throw new InvalidOperationException("A grouped Transaction cannot be put into Begin state if a NORMAL transaction has already begun.");
                }

                int groupBeginCount = this.Manager.Where(tt => tt.TransactionType == ETransactionType.Group && tt.State == ETransactionState.Begin).Count();
                if (groupBeginCount > 0)
                {
                    throw new InvalidOperationException("A Grouped Transaction cannot be put into Begin state if another Grouped Transaction has already begun.");
                }
            }

            private void ValidateChainedCommit()
            {
                // Only normal transactions that are still open block a chained commit.
                var normalTransCount = (from t in this.Manager where t.TransactionType == ETransactionType.Normal && t.State == ETransactionState.Begin select t).Count();
                if (normalTransCount > 0)
                {
                    throw new InvalidOperationException("A chained transaction cannot be committed while a Normal Transaction is in BEGIN state.");
                }
            }

            private void ValidateGroupCommit()
            {
                // The same check as for a chained commit, applied before a group commit.
                var normalTransCount = (from t in this.Manager where t.TransactionType == ETransactionType.Normal && t.State == ETransactionState.Begin select t).Count();
                if (normalTransCount > 0)
                {
                    throw new InvalidOperationException("A Group transaction cannot be committed while a Normal Transaction is in BEGIN state.");
                }
            }
        }

        /// <summary>
        /// Supports nesting: the batch starts with the first begin and ends when no begun
        /// transaction remains open.
        /// </summary>
        internal class NormalStrategy : ITransactionManagerStrategy
        {
            public NormalStrategy(TransactionManager tm)
            {
                this.Manager = tm;
            }

            protected TransactionManager Manager { get; set; }

            public void BeginAction(ITransaction trans)
            {
                if (this.Manager.Contains(trans))
                {
                    throw new InvalidOperationException("The transaction manager already has this transaction!");
                }

                this.Manager.Add(trans);
                // The count includes the one just added, so a count of 1 means it is the
                // outermost. For example, the outer begin gives 1 and raises New, while an inner
                // begin gives 2 and raises nothing.
                if (this.Manager.Where(a => a.State == ETransactionState.Begin).Count() == 1)
                {
                    this.Manager.OnManagerOperation(EMementoOperation.New);
                }
            }

            public void CommitAction(ITransaction trans)
            {
                var beginCount = (from t in this.Manager where t.State == ETransactionState.Begin select t).Count();
                // When an inner transaction commits while the outer is still open, the count is 1
                // and nothing happens. When the outer commits, the count is 0, so Commit is raised
                // and the batch is cleared.
                if (beginCount == 0)
                {
                    this.Manager.OnManagerOperation(EMementoOperation.Commit);
                    this.Manager.CleanTransactions();
                }
            }

            public void RollbackAction(ITransaction trans)
            {
                // Rolling back any nested transaction abandons the whole batch and resets outer
                // transactions that are still open to None.
                this.Manager.OnManagerOperation(EMementoOperation.Rollback);
                this.Manager.CleanTransactions();
            }
        }

        /// <summary>
        /// Ignores every call. Transactions begun while suspended are never added, so their later
        /// disposal finds nothing to remove.
        /// </summary>
        internal class SuspendedStrategy : ITransactionManagerStrategy
        {
            public SuspendedStrategy(TransactionManager tm)
            {
                this.Manager = tm;
            }

            protected TransactionManager Manager { get; set; }

            public void BeginAction(ITransaction trans)
            {

            }

            public void CommitAction(ITransaction trans)
            {

            }

            public void RollbackAction(ITransaction trans)
            {

            }
        }
    }
}
