/*
 * A disposable transaction that can create chained transactions. The caller-information attributes
 * fill in the source file, member and line from the call site when they are omitted.
 */
using System;
using System.Runtime.CompilerServices;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    public interface IGroupTransaction : ITransaction, IDisposable
    {
        ITransaction CreateChainedTransaction(bool startInBeginState = false,
            [CallerFilePath] string sourceFile = null, [CallerMemberName] string callingMethod = null,
            [CallerLineNumber] int lineNumber = 0);
    }
}
