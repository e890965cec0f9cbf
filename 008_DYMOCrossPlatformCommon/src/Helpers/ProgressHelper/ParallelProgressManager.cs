using System;
using System.Linq;

namespace DYMO.CrossPlatform.Common.Helpers.ProgressHelper
{
    /// <summary>
    /// Progress manager for parallel async operations with a shared progress
    /// indicator.
    /// </summary>
    public class ParallelProgressManager
    {
        private readonly IProgress<int> _rootProgress;
        private readonly int[] _cache;
        private readonly int _totalTaskCount;

        /// <summary>
        /// Manager constructor
        /// </summary>
        /// <param name="progress">A indicator instance that need to manage</param>
        /// <param name="totalTaskCount">Quantity of parallel tasks</param>
        public ParallelProgressManager(IProgress<int> progress, int totalTaskCount)
        {
            _rootProgress = progress;
            // Each slot holds the last percent reported by one part, and the overall value is the
            // average of all slots.
            _cache = new int[totalTaskCount]; // New tasks start with 0 percents
            _totalTaskCount = totalTaskCount;
        }

        /// <summary>
        /// Get a progress part that could be passed to an async method.
        /// </summary>
        /// <param name="index">Part position</param>
        /// <returns>Progress indicator for async method</returns>
        public IProgress<int> GetProgressPart(int index)
        {
            // Progress<int> captures the SynchronizationContext when this method is called, so
            // callbacks run on that context or else on the thread pool.
            return new Progress<int>(value =>
            {
                _cache[index] = value;
                // The average uses integer division. Example: parts at 50 and 25 with two tasks
                // give 75/2 = 37. A totalTaskCount of zero would divide by zero.
                _rootProgress.Report(Math.Max(0, Math.Min(_cache.Sum() / _totalTaskCount, 100)));
            });
        }
    }
}
