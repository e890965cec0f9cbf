using System.Windows;

namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// The 500TS file manager: folders and files of the device, shown through a TsFolderViewModel
    /// set on LayoutRoot.
    /// </summary>
    public partial class TsFileManagerDialog : Window
    {
        public TsFileManagerDialog()
        {
            InitializeComponent();
        }
    }
}
