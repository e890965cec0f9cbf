/*
 * Transaction kinds and states. default(ETransactionState) is None and default(ETransactionType)
 * is Normal.
 */
using System.Runtime.CompilerServices;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    public enum ETransactionType
    {
        Normal,
        Group,
        Chained
    }

    public enum ETransactionState
    {
        None,
        Begin,
        Commit,
        Rollback
    }

}
