/*
 * Defines three memento operations matching a transaction's lifecycle, and an internal strategy
 * with one action per ITransaction Begin, Commit and Rollback.
 */
namespace DYMO.CrossPlatform.Services.ServiceImplementations.UndoService
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::DYMO.CrossPlatform.Services.Interfaces;
    public enum EMementoOperation
    {
        New = 0,
        Commit = 1,
        Rollback = 2,
    }
    internal interface ITransactionManagerStrategy
    {
        void BeginAction(ITransaction trans);
        void CommitAction(ITransaction trans);
        void RollbackAction(ITransaction trans);
    }
}
