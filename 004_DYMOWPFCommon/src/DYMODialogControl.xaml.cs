/*
 * DYMODialogControl is a message-box body hosted in a Window. It shows one icon chosen by
 * DYMODialogType and a set of buttons chosen from the type and the MessageBoxButton value. Every
 * button goes through ButtonCommand with a string parameter, which sets Result and then closes the
 * enclosing Window. Whoever shows the window reads Result after it closes; Cancel is the default
 * when no recognised button was pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon
{
    /// <summary>
    /// DYMO Dialog control
    /// </summary>
    public partial class DYMODialogControl : UserControl
    {
        /// <summary>
        /// Dependency property for control message
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(DYMODialogControl));

        /// <summary>
        /// Built lazily by ButtonCommand and shared by all buttons, which tell themselves apart by
        /// their command parameter.
        /// </summary>
        private DelegateCommand<string> _buttonCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="DYMODialogControl"/> class.
        /// </summary>
        /// <param name="type">Icon type</param>
        /// <param name="buttons">Buttons combination</param>
        /// <param name="message">Message</param>
        public DYMODialogControl(DYMODialogType type, MessageBoxButton buttons, string message)
        {
            // InitializeComponent must run first, because InitType and InitButtons touch the named
            // images and buttons it creates.
            InitializeComponent();

            // Preset so that closing the window without pressing any button still reports Cancel.
            Result = MessageBoxResult.Cancel;
            Message = message;
            InitType(type);
            InitButtons(type, buttons);
        }

        /// <summary>
        /// Gets or sets control message
        /// </summary>
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// Gets dialog message box result
        /// </summary>
        public MessageBoxResult Result { get; private set; }

        /// <summary>
        /// Gets Button Command
        /// </summary>
        public System.Windows.Input.ICommand ButtonCommand
        {
            get
            {
                if (_buttonCommand == null)
                {
                    _buttonCommand = new DelegateCommand<string>(HandleButtonPress);
                }

                return _buttonCommand;
            }
        }

        /// <summary>
        /// Inits dialog message box type
        /// </summary>
        /// <param name="type">Type</param>
        private void InitType(DYMODialogType type)
        {
            // Each image is shown only when its type matches, so at most one icon is visible; a
            // type outside these five shows none.
            errorImg.Visibility = GetVisibilityFromBool(type == DYMODialogType.Error);
            questionImg.Visibility = GetVisibilityFromBool(type == DYMODialogType.Question);
            warningImg.Visibility = GetVisibilityFromBool(type == DYMODialogType.Warning);
            infoImg.Visibility = GetVisibilityFromBool(type == DYMODialogType.Info);
            errorInfoImg.Visibility = GetVisibilityFromBool(type == DYMODialogType.ErrorInfo);
        }

        /// <summary>
        /// Inits dialog message box buttons
        /// </summary>
        /// <param name="type">Type</param>
        /// <param name="buttons">Buttons</param>
        private void InitButtons(DYMODialogType type, MessageBoxButton buttons)
        {
            // Examples: Question with YesNoCancel shows Yes, No and Cancel. Error with OK shows
            // only Close. ErrorInfo with OK shows only errorOkBtn. Error with OKCancel shows only
            // Cancel, because okBtn is hidden for both error types.
            yesBtn.Visibility = GetVisibilityFromBool(buttons == MessageBoxButton.YesNo ||
                                                      buttons == MessageBoxButton.YesNoCancel);
            noBtn.Visibility = GetVisibilityFromBool(buttons == MessageBoxButton.YesNo ||
                                                     buttons == MessageBoxButton.YesNoCancel);
            cancelBtn.Visibility = GetVisibilityFromBool(buttons == MessageBoxButton.YesNoCancel ||
                                                         buttons == MessageBoxButton.OKCancel);
            closeBtn.Visibility = GetVisibilityFromBool(type == DYMODialogType.Error &&
                                                        buttons == MessageBoxButton.OK);
            okBtn.Visibility = GetVisibilityFromBool(type != DYMODialogType.Error &&
                                                     type != DYMODialogType.ErrorInfo &&
                                                     (buttons == MessageBoxButton.OK ||
                                                      buttons == MessageBoxButton.OKCancel));
            errorOkBtn.Visibility = GetVisibilityFromBool(type == DYMODialogType.ErrorInfo &&
                                                          buttons == MessageBoxButton.OK);

            // set focus on available buttons
            if (yesBtn.Visibility == Visibility.Visible)
            {
                yesBtn.Focus();
            }
            else if (okBtn.Visibility == Visibility.Visible)
            {
                okBtn.Focus();
            }
        }

        /// <summary>
        /// Gets visibility by bool value
        /// </summary>
        /// <param name="value">Bool value</param>
        /// <returns>Visibility enum value</returns>
        private Visibility GetVisibilityFromBool(bool value)
        {
            return value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Handle dynamic button commands
        /// </summary>
        /// <param name="parameter"> Button parameter </param>
        private void HandleButtonPress(string parameter)
        {
            // The parameter strings must match these cases exactly; any other value, including
            // null or "Cancel", maps to Cancel.
            switch (parameter)
            {
                case "Yes":
                    Result = MessageBoxResult.Yes;
                    break;
                case "No":
                    Result = MessageBoxResult.No;
                    break;
                case "OK":
                    Result = MessageBoxResult.OK;
                    break;
                default:
                    Result = MessageBoxResult.Cancel;
                    break;
            }

            // Result is set before Close, so the window's closing handlers and the caller both see
            // it. The control must sit inside a Window, or parentWindow is null.
            Window parentWindow = VisualTreeHelpers.FindVisualParent<Window>(this);
            parentWindow.Close();
        }
    }
}
