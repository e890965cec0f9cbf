/*
 * Implements a transaction whose state moves from None to Begin, and then to Commit or Rollback.
 * It records the caller's file, member and line at each step and passes each step to actions
 * installed by its creator. SetActions, called by TransactionManager.CreateTransaction, must run
 * before Begin, Commit or Rollback, because those actions are invoked without a null check. Every
 * state change raises OnStateChanged. Dispose commits a transaction that is still open and raises
 * OnDisposed at most once. SetState lets the manager put a finished transaction back to None so it
 * can be begun again.
 */
using System;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.UndoService
{
    using DYMO.CrossPlatform.Services.Interfaces;

    /// <summary>
    /// Transaction Base Class
    /// </summary>
    public class Transaction : ITransaction, ISetState
    {
        private ETransactionState _state;
        protected CallerInfo BeginCallerInfo { get; set; }
        protected CallerInfo CommitCallerInfo { get; set; }
        protected CallerInfo RollbackCallerInfo { get; set; }
        protected Action<Transaction> BeginAction { get; set; }
        protected Action<Transaction> CommitAction { get; set; }
        protected Action<Transaction> RollbackAction { get; set; }
        /// <summary>
        /// Set on the first Dispose so that later calls return at once.
        /// </summary>
        private bool _disposed;

        public Transaction()
        {
            this.State = ETransactionState.None;
            this.TransactionType = ETransactionType.Normal;
            _disposed = false;
            // A fresh GUID per instance, shown by ToString.
            this.Id = Guid.NewGuid();
        }

        /// <summary>
        /// Sets the actions
        /// </summary>
        internal void SetActions(Action<Transaction> beginAction, Action<Transaction> commitAction, Action<Transaction> rollbackAction)
        {
            this.BeginAction = beginAction;
            this.CommitAction = commitAction;
            this.RollbackAction = rollbackAction;
        }

        public event EventHandler OnDisposed;

        public event EventHandler<ETransactionState> OnStateChanged;

        public ETransactionType TransactionType { get; protected set; }

        /// <summary>
        /// Goes through the State setter, so a reset to None also clears the caller records and
        /// raises OnStateChanged. TransactionManager.CleanTransactions uses this to make finished
        /// transactions reusable.
        /// </summary>
        public void SetState(ETransactionState state)
        {
            this.State = state;
        }

        public ETransactionState State
        {
            get { return this._state; }
            private set
            {
                // Clearing all three caller records on a reset stops a reused transaction from
                // carrying location data from its previous run.
                if (value == ETransactionState.None)
                {
                    this.BeginCallerInfo = null;
                    this.CommitCallerInfo = null;
                    this.RollbackCallerInfo = null;
                }
                this._state = value;
                // The event is raised on every assignment, even when the state does not actually
                // change.
                if (this.OnStateChanged != null)
                {
                    this.OnStateChanged(this, this._state);
                }
            }
        }


        public Guid Id { get; private set; }

        /// <summary>
        /// Puts the transaction in "Start" state
        /// </summary>
        public void Begin([System.Runtime.CompilerServices.CallerFilePath] string sourceFile = null,
                              [System.Runtime.CompilerServices.CallerMemberName] string callingMethod = null, [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
        {
            // Begin is legal only from None. After a commit or rollback it throws until the
            // manager resets the state.
            if (this.State != ETransactionState.None)
            {
                throw new InvalidOperationException("This transaction has already been started, to start a new transaction, create a new one!");
            }

            this.BeginCallerInfo = new CallerInfo(sourceFile, callingMethod, lineNumber);
            // The state is set before BeginAction runs so that strategies counting transactions in
            // Begin already count this one.
            this.State = ETransactionState.Begin;
            this.BeginAction(this);
        }

        public void Commit([System.Runtime.CompilerServices.CallerFilePath] string sourceFile = null,
                               [System.Runtime.CompilerServices.CallerMemberName] string callingMethod = null, [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
        {
            if (this.State != ETransactionState.Begin)
            {
                throw new InvalidOperationException("This transaction cannot be committed because it is not in the Begin State");
            }

            this.CommitCallerInfo = new CallerInfo(sourceFile, callingMethod, lineNumber);
            // Commit is set before CommitAction runs, so the normal strategy's count of open
            // transactions already excludes this one. For example, with outer and inner both
            // begun, committing inner leaves a count of 1, and committing outer then leaves 0.
            this.State = ETransactionState.Commit;
            this.CommitAction(this);
        }

        public void Rollback([System.Runtime.CompilerServices.CallerFilePath] string sourceFile = null,
                                 [System.Runtime.CompilerServices.CallerMemberName] string callingMethod = null, [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
        {
            // Rollback is refused only after a commit. It is allowed from None, Begin or an
            // earlier Rollback.
            if (this.State == ETransactionState.Commit)
            {
                throw new InvalidOperationException("Committed transactions cannot be rolled back!");
            }

            this.RollbackCallerInfo = new CallerInfo(sourceFile, callingMethod, lineNumber);

            // A repeated rollback updates the caller record but does not run RollbackAction again.
            if (this.State != ETransactionState.Rollback)
            {
                this.State = ETransactionState.Rollback;
                this.RollbackAction(this);
            }
        }

        public override string ToString()
        {
            return string.Format("Id: {0}", this.Id.ToString());
        }

        /// <summary>
        /// At Dispose, we want to do a Begin-Commit automatically if need be
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // The flag is set before anything else because the manager's disposal handler removes
            // the transaction, and removal disposes it again. That nested call must return at
            // once.
            _disposed = true;
            // An open transaction is committed on dispose, so a using block ends in a commit
            // unless it was rolled back first.
            if (this.State == ETransactionState.Begin)
            {
                this.Commit();
            }

            if (this.OnDisposed != null)
            {
                this.OnDisposed(this, EventArgs.Empty);
            }
        }
    }
}
