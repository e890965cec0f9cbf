using System.Windows;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Base of the program's dialogs (the XAML root of FontDialog, PreferencesForm, ObjectPropertiesDlg...).
    /// </summary>
    public class CalrorexDialog : Window
    {
    }
}
