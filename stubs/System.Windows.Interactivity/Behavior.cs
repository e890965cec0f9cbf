// Stand-in for Behavior<T> of System.Windows.Interactivity (Blend SDK).
namespace System.Windows.Interactivity
{
    /// <summary>
    /// Unlike Blend's, Attach neither rejects a second host nor ignores reattaching the same
    /// object.
    /// </summary>
    public abstract class Behavior<T> : Freezable where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }

        protected override Freezable CreateInstanceCore() { return (Freezable)Activator.CreateInstance(GetType()); }
    }
}
