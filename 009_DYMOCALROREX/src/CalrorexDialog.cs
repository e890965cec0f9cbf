using System;
using System.Windows;
using System.Windows.Input;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Base of the program's dialogs (the XAML root of FontDialog, PreferencesForm, ObjectPropertiesDlg...).
    /// </summary>
    public class CalrorexDialog : Window
    {
        // F1 (ApplicationCommands.Help) reaches the dialog's OnHelp override.
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, (s, a) => OnHelp(EventArgs.Empty)));
        }

        protected virtual void OnHelp(EventArgs e)
        {
        }

        // The dialog opens centred on its owner and reads in the owner's direction.
        public void SetupLayout(Window owner)
        {
            FlowDirection = owner.FlowDirection;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
