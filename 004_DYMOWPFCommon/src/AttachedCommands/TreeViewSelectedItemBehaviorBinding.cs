/*
 * Keeps a bindable SelectedItem in step with a TreeView in both directions. When the tree is
 * loaded, a source change unselects the old item and expands and selects the new one; otherwise
 * the value is parked in _valueToSetOnLoad and applied on the next Loaded. The tree's
 * SelectedItemChanged writes back into SelectedItem, which runs the change callback again with the
 * same item.
 */
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.AttachedCommands
{
    /// <summary>
    /// Exposes an attached SelectedItem behavior for TreeView controls.
    /// </summary>
    public class TreeViewSelectedItemBehaviorBinding : Behavior<TreeView>
    {
        /// <summary>
        /// Two-way by default, so a binding that gives no Mode still receives the tree's selection.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(TreeViewSelectedItemBehaviorBinding),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OnSelectedItemChanged));

        /// <summary>
        /// Latest value set while the tree was not loaded; cleared after Loaded applies it.
        /// </summary>
        private object _valueToSetOnLoad;

        public object SelectedItem
        {
            get
            {
                return GetValue(SelectedItemProperty);
            }

            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TreeViewSelectedItemBehaviorBinding behavior = (TreeViewSelectedItemBehaviorBinding)sender;
            var oldValue = e.OldValue;
            var newValue = e.NewValue;

            if (behavior.AssociatedObject != null && behavior.AssociatedObject.IsLoaded == true)
            {
                ApplySelectedItem(behavior.AssociatedObject, oldValue, newValue);
                return;
            }

            // Later values overwrite earlier ones and the old value is dropped, so on load only
            // the newest item is selected and nothing is unselected.
            behavior._valueToSetOnLoad = newValue;
        }

        private static void ApplySelectedItem(TreeView tv, object oldValue, object newValue)
        {
            if(oldValue != null)
            {
                tv.UnselectItem(oldValue);
            }

            if(newValue != null)
            {
                tv.ExpandAndSelectItem(newValue);
            }
        }

        /// <summary>
        /// Loaded is hooked in both branches so the selection handler is hooked again after each
        /// unload and reload.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            if (AssociatedObject.IsLoaded == false)
            {
                AssociatedObject.Loaded += AssociatedObject_Loaded;
            }
            else
            {
                Init();
                AssociatedObject.Loaded += AssociatedObject_Loaded;
            }

            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        /// <summary>
        /// Passes null as the old value; when nothing is pending, ApplySelectedItem does nothing.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            Init();
            TreeView tv = (TreeView)sender;
            ApplySelectedItem(tv, null, _valueToSetOnLoad);
            _valueToSetOnLoad = null;
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            Cleanup();
        }

        /// <summary>
        /// Removing before adding keeps a single subscription when Init runs both from OnAttached
        /// on a loaded tree and from a later Loaded.
        /// </summary>
        private void Init()
        {
            AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
            AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
        }

        private void Cleanup()
        {
            AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
        }

        protected override void OnDetaching()
        {
            Cleanup();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            base.OnDetaching();
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedItem = e.NewValue;
        }
    }
}
