/*
 * Mirrors a PasswordBox's SecurePassword into a bound source property, and clears the box when the
 * bound value becomes null. The PasswordChanged handler is hooked while the box is loaded and
 * unhooked on unload or detach. On each change, the handler finds the binding on Password, looks
 * up the source property by reflection and writes SecurePassword there directly instead of through
 * the binding. When Password changes to null, the handler is hooked briefly, the box is cleared
 * and the handler is unhooked again.
 */
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using System.Reflection;
using System.Security;

namespace DYMO.WPFCommon.AttachedCommands
{
    public class PasswordBoxBehaviorBinding : Behavior<PasswordBox>
    {
        /// <summary>
        /// The change callback acts only when the new value is null; the write toward the source
        /// goes through reflection, not through this property.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
                          DependencyProperty.Register("Password",
                          typeof(SecureString),
                          typeof(PasswordBoxBehaviorBinding),
                          new PropertyMetadata(OnSourcePropertyChanged));

        public SecureString Password
        {
            get { return (SecureString)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        private void AttachPasswordChangedHandler()
        {
            AssociatedObject.PasswordChanged += OnPasswordBoxValueChanged;
        }

        private void DettachPasswordChangedHandler()
        {
            AssociatedObject.PasswordChanged -= OnPasswordBoxValueChanged;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // The PasswordChanged handler is hooked only once the box is loaded; if it is already
            // loaded, hook it now since Loaded will not fire until the box is reloaded.
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            if (AssociatedObject.IsLoaded)
            {
                Init();
            }

            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            Init();
        }

        void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            Cleanup();
        }

        private void Init()
        {
            AttachPasswordChangedHandler();
        }

        private void Cleanup()
        {
            DettachPasswordChangedHandler();
        }

        protected override void OnDetaching()
        {
            Cleanup();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            base.OnDetaching();
        }

        private void OnPasswordBoxValueChanged(object sender, RoutedEventArgs e)
        {
            //if we are binding then set the binding
            BindingExpression bindingExpression = BindingOperations.GetBindingExpression(this, PasswordProperty);
            if (bindingExpression != null)
            {
                // Path.Path is used as a single property name on DataItem: with Path=Password the
                // view model's Password property gets the SecureString, while a dotted path finds
                // no property and nothing is written.
                PropertyInfo property = bindingExpression.DataItem.GetType().GetProperty(bindingExpression.ParentBinding.Path.Path);
                if (property != null)
                    property.SetValue(bindingExpression.DataItem, AssociatedObject.SecurePassword, null);
            }
        }

        private static void OnSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //if the source is set to null then clear the password box
            if (e.NewValue == null)
            {
                PasswordBoxBehaviorBinding _this = (PasswordBoxBehaviorBinding)d;
                // Clear raises PasswordChanged, so with the handler hooked the now empty
                // SecurePassword is written back to the source; if the box is loaded the handler
                // is already hooked, and the extra add and remove leave one subscription in place.
                _this.AttachPasswordChangedHandler();
                _this.AssociatedObject.Clear();
                _this.DettachPasswordChangedHandler();
            }
        }
    }
}
