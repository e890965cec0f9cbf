using System.Windows;

namespace DYMO.WPFCommon.WeakEvent
{
    /// <summary>
    /// Base of the typed weak event managers: one manager per TManager, listening on TSource.
    /// </summary>
    public abstract class WeakEventManagerBase<TManager, TSource> : WeakEventManager
        where TManager : WeakEventManagerBase<TManager, TSource>, new()
        where TSource : class
    {
        public static void AddListener(TSource source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(TSource source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        protected sealed override void StartListening(object source)
        {
            StartListening((TSource)source);
        }

        protected sealed override void StopListening(object source)
        {
            StopListening((TSource)source);
        }

        protected abstract void StartListening(TSource source);

        protected abstract void StopListening(TSource source);

        private static TManager CurrentManager
        {
            get
            {
                TManager manager = (TManager)GetCurrentManager(typeof(TManager));
                if (manager == null)
                {
                    manager = new TManager();
                    SetCurrentManager(typeof(TManager), manager);
                }
                return manager;
            }
        }
    }
}
