/*
 * Lays out up to three dialog button slots, Action1, Action and Cancel, whose content and commands
 * are supplied through dependency properties. Each slot pairs an object content with an ICommand.
 * DefaultButton picks one slot or None. The code-behind has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Interaction logic for DialogButtons.xaml
    /// </summary>
    public partial class DialogButtons : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// Registered without metadata, so content and command both default to null until set or
        /// bound.
        /// </summary>
        public static readonly DependencyProperty Action1ContentProperty =
            DependencyProperty.Register("Action1Content", typeof(object), typeof(DialogButtons));
        public static readonly DependencyProperty Action1CommandProperty =
            DependencyProperty.Register("Action1Command", typeof(ICommand), typeof(DialogButtons));

        public static readonly DependencyProperty ActionContentProperty =
            DependencyProperty.Register("ActionContent", typeof(object), typeof(DialogButtons));
        public static readonly DependencyProperty ActionCommandProperty =
            DependencyProperty.Register("ActionCommand", typeof(ICommand), typeof(DialogButtons));

        public static readonly DependencyProperty CancelContentProperty =
            DependencyProperty.Register("CancelContent", typeof(object), typeof(DialogButtons));
        public static readonly DependencyProperty CancelCommandProperty =
            DependencyProperty.Register("CancelCommand", typeof(ICommand), typeof(DialogButtons));

        /// <summary>
        /// Defaults to ButtonType.None, meaning no slot is chosen.
        /// </summary>
        public static readonly DependencyProperty DefaultButtonProperty =
            DependencyProperty.Register("DefaultButton", typeof(ButtonType), typeof(DialogButtons), new PropertyMetadata(ButtonType.None));

        #endregion

        /// <summary>
        /// One value for each button slot plus None; the names follow the Action1, Action and
        /// Cancel property prefixes.
        /// </summary>
        public enum ButtonType
        {
            None,
            Cancel,
            Action,
            Action1
        }

        /// <summary>
        /// InitializeComponent builds the markup-defined content. None of the properties has a
        /// change callback, so any effect they have on the buttons comes from the markup.
        /// </summary>
        public DialogButtons()
        {
            InitializeComponent();
        }

        #region Dependency property accessors

        /// <summary>
        /// The accessors are plain wrappers over GetValue and SetValue. WPF bindings and styles set
        /// the dependency properties directly, so logic added here would be bypassed.
        /// </summary>
        public object Action1Content
        {
            get { return (object)GetValue(Action1ContentProperty); }
            set { SetValue(Action1ContentProperty, value); }
        }
        public ICommand Action1Command
        {
            get { return (ICommand)GetValue(Action1CommandProperty); }
            set { SetValue(Action1CommandProperty, value); }
        }

        public object ActionContent
        {
            get { return (object)GetValue(ActionContentProperty); }
            set { SetValue(ActionContentProperty, value); }
        }
        public ICommand ActionCommand
        {
            get { return (ICommand)GetValue(ActionCommandProperty); }
            set { SetValue(ActionCommandProperty, value); }
        }

        public object CancelContent
        {
            get { return (object)GetValue(CancelContentProperty); }
            set { SetValue(CancelContentProperty, value); }
        }
        public ICommand CancelCommand
        {
            get { return (ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }
        /// <summary>
        /// Casts the stored value back to ButtonType and returns None when the property was never
        /// set.
        /// </summary>
        public ButtonType DefaultButton
        {
            get { return (ButtonType)GetValue(DefaultButtonProperty); }
            set { SetValue(DefaultButtonProperty, value); }
        } 
        #endregion
    }
}
