using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System;

namespace DYMO.CrossPlatform.Common.Helpers
{
    public static class RetryHelper
    {
        /// <summary>
        /// Performs the specified action. If some exception will occure during the execution
        /// this exception will be ignored and the action will be repeated after sleeping "sleepPeriod".
        /// The action will be executed "tryCount" times and after the last try
        /// if there is still an exception - it will be thrown
        /// </summary>
        /// <param name="action">Action to perform</param>
        /// <param name="sleepPeriod">Time to sleep between repeats in case of exception</param>
        /// <param name="tryCount"></param>
        public static void DoWithRetry(Action action, TimeSpan sleepPeriod, int tryCount = 3)
        {
            // With tryCount zero or negative the loop body never runs, so the action is never
            // called.
            for (int retry = 1; retry <= tryCount; retry++)
            {
                try
                {
                    action();
                }
                // If exception occured
                // do not throw it, just continue until we perform "tryCount retries" and then throw exception finally
                catch
                {
                    // Last try - throw the actual exception
                    if (retry == tryCount)
                        throw;

                    // Otherwise sleep and make one more retry
                    ServiceLocator.ServiceLocator.Instance
                        .CreateTypeFromInterface<IThreadHelper>()
                        .Sleep(sleepPeriod);

                    continue;
                }
                // Leaves after the first try that finishes without throwing; the sleep happens
                // only between tries, never after the last.
                break;
            }
        }
    }
}
