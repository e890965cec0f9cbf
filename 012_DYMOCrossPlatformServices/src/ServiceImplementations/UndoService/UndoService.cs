/*
 * Undo and redo for a set of registered values, each described by an UndoCommand. A snapshot
 * (Memento) holds one Token per command with a clone of its value. TransactionManager drives
 * recording: New caches a snapshot, Commit takes another that UndoStack reduces to its difference
 * from the cache, and Rollback writes the cached snapshot back. The bottom undo entry is the
 * snapshot from InitializeStack, so undo needs at least two entries. Undo rebuilds older values
 * from the entries beneath the popped one; Redo re-applies the popped difference. Changes go out
 * as UndoServiceStateChangedEvent and UndoServiceObjectChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.UndoService
{
	[DYMOServiceExport(typeof (IUndoService))]
	public class UndoService:IUndoService
	{
		#region properties

		/// <summary>
		/// Asks the locator on every access; ObjectChangedEvent keeps the event it gets back.
		/// </summary>
		protected Lazy<IDYMOEventService> EventService
		{
		    get { return ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>(); }
		}

		protected UndoServiceObjectChangedEvent ObjectChangedEvent
		{ 
			get
			{
				if(_objectChangedEvent == null )
					_objectChangedEvent = EventService.Value.GetEvent<UndoServiceObjectChangedEvent>();
				return _objectChangedEvent;
			}
		}

		UndoServiceObjectChangedEvent _objectChangedEvent = null;

		#endregion


		#region implementation

		private Dictionary<string, UndoCommand> _undoCommands;
		/// <summary>
		/// Transactions stored under caller-chosen keys by CacheTransaction.
		/// </summary>
		Dictionary<string, ITransaction> _cachedTransactions = new Dictionary<string, ITransaction>();


		public UndoService()
		{
			TransactionManager = new TransactionManager();
			// New, Commit and Rollback notifications from the manager are routed to
			// TransactionManager_ManagerOperation.
			TransactionManager.ManagerOperation += TransactionManager_ManagerOperation;
			Stack = new UndoStack();
		}

		/// <summary>
		/// Replaces the whole command set. A later command with the same Identifier overwrites an
		/// earlier one, a null Identifier throws ArgumentNullException, and a null array leaves the
		/// set empty. The history is then rebuilt from the current values.
		/// </summary>
		public void InitializeService(UndoCommand[] commands)
		{
			_undoCommands = new Dictionary<string, UndoCommand>();
			if (commands != null)
			{
				foreach (var undoCommand in commands)
				{
					_undoCommands[undoCommand.Identifier] = undoCommand;
				}
			}
			InitializeStack();
		}
		#endregion

		public ITransaction CreateTransaction(bool startInBeginState = false,
															 [CallerFilePath] string sourceFile = null,
															 [CallerMemberName] string callingMethod = null,
															 [CallerLineNumber] int lineNumber = 0)
		{
			Transaction transaction = TransactionManager.CreateTransaction<Transaction>();

			if (startInBeginState)
				transaction.Begin(sourceFile, callingMethod, lineNumber);

			return transaction;
		}

		public IGroupTransaction CreateGroupTransaction(bool startInBeginState = false,
																			[CallerFilePath] string sourceFile = null,
																			[CallerMemberName] string callingMethod = null,
																			[CallerLineNumber] int lineNumber = 0)
		{
			GroupTransaction groupTransaction = TransactionManager.CreateTransaction<GroupTransaction>();
			// Gives the group a factory that creates ChainedTransaction instances through the same
			// manager.
			groupTransaction.TransactionFactory = TransactionManager.CreateTransaction<ChainedTransaction>;
			if (startInBeginState)
				groupTransaction.Begin(sourceFile, callingMethod, lineNumber);

			return groupTransaction;
		}

		private UndoStack Stack { get; set; }

		public bool UndoAvailable
		{
			get { return Stack.UndoAvailable; }
		}

		public bool RedoAvailable
		{
			get { return Stack.RedoAvailable; }
		}

		//marks the stack as having all changes applies to
		//all undo tokens saved to this point
		public void InitializeStack()
		{
			// Order matters: the cache is nulled before pushing, so Stack.Push diffs the full
			// snapshot against an empty memento, and the result becomes the base entry beneath all
			// undo steps.
			TransactionManager.CleanTransactions();
			Stack.Clear();
			Stack.CachedMemento = null;
			var mem = CreateCurrentMemento();
			Stack.Push(mem);
			EventService.Value.GetEvent<UndoServiceStateChangedEvent>()
													.Publish(EUndoServiceState.InitializeStack, null, null);

			DYMOLog.Info("The stack has been initialized");
		}

		public void Undo()
		{
			try
			{
				// Both the pop and the write-back run suspended, and Unsuspend in finally releases
				// the suspension even when something throws; ApplyMemento suspends again, so the
				// calls nest. Nothing here checks UndoAvailable, and popping an empty Stack<T>
				// throws InvalidOperationException.
				TransactionManager.Suspend();
				var mem = Stack.Pop();
				ApplyMemento(mem);

				ObjectChangedEvent.Publish(mem.ObjectChangedPayload, null, null);
				DYMOLog.Info("Undo has been completed");
			}
			finally
			{
				TransactionManager.Unsuspend();
			}
		}

		public void Redo()
		{
			try
			{
				TransactionManager.Suspend();
				// Redo returns the popped difference itself, which already holds the newer values.
				var mem = Stack.Redo();
				ApplyMemento(mem);

				ObjectChangedEvent.Publish(mem.ObjectChangedPayload, null, null);
				DYMOLog.Info("Redo has been completed");
			}
			finally
			{
				TransactionManager.Unsuspend();
			}
		}

		private Memento CreateCurrentMemento()
		{
			Memento mem = new Memento();

			// Without registered commands the memento stays empty.
			if (_undoCommands != null)
			{
				foreach (UndoCommand com in _undoCommands.Values)
				{
					Token token = new Token();
					token.Value = com.CloneOfCurrentValue;
					token.CommandIdentifier = com.Identifier;
					mem.Add(token);
				}
			}
			return mem;
		}

		private void ApplyMemento(Memento mem)
		{
			try
			{
				TransactionManager.Suspend();
				foreach (Token token in mem)
				{
					// Each token's identifier must be registered, otherwise the indexer throws
					// KeyNotFoundException.
					_undoCommands[token.CommandIdentifier].SetCurrentValue(token.Value);
				}
			}
			finally
			{
				TransactionManager.Unsuspend();
			}
		}

		public TransactionManager TransactionManager { get; set; }

		private void TransactionManager_ManagerOperation(object sender, EMementoOperation e)
		{
			switch (e)
			{
				case EMementoOperation.New:
					// Without commands no snapshot is taken, and CachedMemento keeps whatever it
					// held before.
					if (_undoCommands != null)
						Stack.CachedMemento = CreateCurrentMemento();
					break;
				case EMementoOperation.Commit:
					OnTransactionCommit();
					break;
				case EMementoOperation.Rollback:
					// Writes back the snapshot cached at New, undoing the transaction's edits
					// without touching either stack.
					ApplyMemento(Stack.CachedMemento);
					break;
				default:
					break;
			}
		}

		protected virtual void OnTransactionCommit()
		{
			// UndoStack.Push reduces this full snapshot to its difference from the cached one.
			var newMemento = CreateCurrentMemento();
			Stack.Push(newMemento);
		}


		public int Count
		{
			// Counts the base entry too, so one undoable step reads as 2.
			get { return Stack.UndoCount; }
		}

		public void CacheTransaction(string key, ITransaction trans)
		{
			// Adds the transaction or replaces the one under key; a null key throws
			// ArgumentNullException.
			if (_cachedTransactions.Keys.Contains(key))
			{
				_cachedTransactions[key] = trans;
			}
			else
			{
				_cachedTransactions.Add(key, trans);
			}
		}

		public ITransaction GetCachedTransaction(string key)
		{
			// Null when nothing is cached under key.
			if (_cachedTransactions.Keys.Contains(key))
			{
				return _cachedTransactions[key];
			}
			return null;
		}
	}

	//owned by UndoService
	class UndoStack
	{
		/// <summary>
		/// Undo entries are differences, except the bottom one pushed by InitializeStack; redo
		/// entries are clones of popped differences.
		/// </summary>
		Stack<Memento> _undoStack = new Stack<Memento>();
		Stack<Memento> _redoStack = new Stack<Memento>();

		#region properties

		private Lazy<IDYMOEventService> EventService
		{
			get { return ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>(); }
		}

		protected UndoServiceStateChangedEvent StateChangedEvent
		{
			get
			{
				if (_stateChangedEvent == null)
					_stateChangedEvent = EventService.Value.GetEvent<UndoServiceStateChangedEvent>();
				return _stateChangedEvent;
			}
		}

		UndoServiceStateChangedEvent _stateChangedEvent = null;


		#endregion

		public bool UndoAvailable
		{
			// The bottom entry is the base snapshot, so a single entry means nothing to undo.
			get { return _undoStack.Count > 1; }
		}

		public bool RedoAvailable
		{
			get { return _redoStack.Count > 0; }
		}

		public void Clear()
		{
			_undoStack.Clear();
			_redoStack.Clear();

			// All three flags are raised because clearing can change each of them.
			var stateToPublish = EUndoServiceState.Count | EUndoServiceState.UndoAvailable | EUndoServiceState.RedoAvailable;

			StateChangedEvent.Publish(stateToPublish, null, null);
		}

		/// <summary>
		/// Snapshot taken when a transaction starts; Push diffs against it and then clears it in
		/// place.
		/// </summary>
		public Memento CachedMemento { get; set; }


		private void InternalPush(Memento mem)
		{
			_undoStack.Push(mem);
			_redoStack.Clear();
		}

		//compares the differences in the mementos
		//and adds the differences to the stack
		public void Push(Memento currentValues)
		{
			Memento firstMemento = CachedMemento;
			if (firstMemento == null)
				firstMemento = new Memento();

			Memento difference = currentValues.Differences(firstMemento);
			// An empty difference records nothing and leaves the redo stack intact.
			if (difference.Count > 0)
			{
				InternalPush(difference);

				EUndoServiceState stateToPublish = EUndoServiceState.Count;

				// InternalPush has just emptied the redo stack, so RedoAvailable is always flagged
				// here; UndoAvailable is flagged when the count reaches 2, the first step above
				// the base entry.
				if (RedoCount == 0)
					stateToPublish |= EUndoServiceState.RedoAvailable;

				if (UndoCount == 2)
					stateToPublish |= EUndoServiceState.UndoAvailable;

				StateChangedEvent.Publish(stateToPublish, null, null);
			}

			if (CachedMemento != null)
				CachedMemento.Clear();

			DYMOCommandManager.Instance.InvalidateRequerySuggested();
		}

		public Memento Pop()
		{
			var mem = _undoStack.Pop();
			if (mem.Count > 0)
				_redoStack.Push(mem.Clone() as Memento);

			//we need to return a new memento from the undoStack that has
			//all the changes in all previous mementoes
			var finalMemento = new Memento();
			// Stack<T> enumerates from top to bottom, so for each identifier in the popped
			// difference the newest older token wins. Example: with entries [{A:1,B:1}, {A:2},
			// {A:3}] from bottom to top, popping {A:3} finds A in {A:2} and returns {A:2}. An
			// identifier found in no remaining entry is left out.
			foreach (var token in mem)
			{
				foreach (var memToSearch in _undoStack)
				{
					Token tokenFound = memToSearch.TokenFromIdentifier(token.CommandIdentifier);
					if (tokenFound != null)
					{
						finalMemento.Add((Token) tokenFound.Clone());
						break;
					}
				}
			}

			EUndoServiceState stateToPublish = EUndoServiceState.Count;

			// Flags mark a change in availability: the first redo entry, or only the base entry
			// left.
			if (_redoStack.Count == 1)
			{
				stateToPublish |= EUndoServiceState.RedoAvailable;
			}

			if (_undoStack.Count == 1)
			{
				stateToPublish |= EUndoServiceState.UndoAvailable;
			}

			StateChangedEvent.Publish(stateToPublish, null, null);

			DYMOCommandManager.Instance.InvalidateRequerySuggested();
			return finalMemento;
		}

		public Memento Redo()
		{
			// Popping an empty redo stack throws InvalidOperationException.
			var mem = _redoStack.Pop();
			if (mem.Count > 0)
				_undoStack.Push(mem.Clone() as Memento);

			EUndoServiceState stateToPublish = EUndoServiceState.Count;

			//if there are no more redos available
			if (_redoStack.Count == 0)
			{
				stateToPublish |= EUndoServiceState.RedoAvailable;
			}

			//if there is an undo available already
			if (_undoStack.Count == 2)
			{
				stateToPublish |= EUndoServiceState.UndoAvailable;
			}
			StateChangedEvent.Publish(stateToPublish, null, null);

			return mem;
		}

		public int UndoCount
		{
			get { return _undoStack.Count; }
		}


		public int RedoCount
		{
			get { return _redoStack.Count; }
		}
	}
}
