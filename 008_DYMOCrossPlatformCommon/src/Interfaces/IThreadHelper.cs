/*
 * Abstracts threading so that shared code can run work on the main thread, a new thread, a task or
 * the work queue. It also provides sleep, join and abort, and an ID string.
 */
using System;
using System.Runtime.CompilerServices;

namespace DYMO.CrossPlatform.Common.Interfaces
{
    public interface IThreadHelper
    {
        void InvokeOnMainThread(Action action);

        void StartThread(Action threadStart, int threadPriority = 2);
        void Sleep(TimeSpan timeSpan);
        void Join();
        void Abort();

        void QueueUserWorkItem(Action<object> workerMethod, object payload);

        string ID { get; }

        void StartTask(Action taskToStart);
        void StopTask();
    }
}
