/*
 * WPF user control whose content is defined entirely in its paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DYMO.WPFCommon.Controls
{
    public partial class DataGridValidationControl : UserControl
    {
        public DataGridValidationControl()
        {
            // Builds that XAML content before the control is used.
            InitializeComponent();
        }
    }
}
