using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.CrossPlatform.Common.Helpers
{
    /// <summary>
    /// Helper class used to set values returned from a task.
    /// </summary>
    /// <typeparam name="T">The key type</typeparam>
    /// <typeparam name="U">The value type</typeparam>
    public class TaskCompletionSourceHelper<T, U>
    {
        /// <summary>
        /// Asynchronously gets the value for the
        /// specified key.
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Task for acquiring the value</returns>
        public async Task<U> GetValueAsync(T key)
        {
            // A timeout of -1 is Task.Delay's infinite value, so this overload waits until
            // SetValue is called.
            return await this.GetValueAsync(key, -1);
        }

        /// <summary>
        /// Asynchronously gets the value for the
        /// specified key.
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="timeoutMs">Timeout, in milliseconds</param>
        /// <returns>Task for acquiring the value</returns>
        public async Task<U> GetValueAsync(T key, int timeoutMs)
        {
            // The lock covers the check-and-add and the lookup of the source used below.
            TaskCompletionSource<U> source;
            lock (_sources)
            {
                if (!_sources.ContainsKey(key))
                {
                    _sources.Add(key, new TaskCompletionSource<U>());
                }

                source = _sources[key];
            }

            // Any negative value other than -1 makes Task.Delay throw ArgumentOutOfRangeException.
            var timeoutTask = Task.Delay(timeoutMs);

            var completedTask = await Task.WhenAny(source.Task, timeoutTask);
            if (completedTask == timeoutTask)
            {
                // When a timeout occurs, the pending source stays in the dictionary, so a later
                // SetValue can still complete it.
                throw new System.TimeoutException();
            }

            // Entries are never removed, so each key resolves once and later calls get that first
            // value immediately.
            return await source.Task;
        }

        /// <summary>
        /// Sets the value returned from the GetValueAsync call.
        /// If a GetValueAsync call has not been made yet for
        /// the specified key, the value is cached for future
        /// use and is supplied when GetValueAsync is called.
        /// </summary>
        /// <param name="key">The key</param>
        /// <param name="value">The value to set</param>
        public void SetValue(T key, U value)
        {
            TaskCompletionSource<U> source;
            lock (_sources)
            {
                if (!_sources.ContainsKey(key))
                {
                    _sources.Add(key, new TaskCompletionSource<U>());
                }

                source = _sources[key];
            }

            // TrySetResult ignores every value after the first for a key, so a later SetValue
            // cannot replace the first value.
            source.TrySetResult(value);
        }

        private readonly Dictionary<T, TaskCompletionSource<U>> _sources = new Dictionary<T, TaskCompletionSource<U>>();
    }
}
