/*
 * Code-behind for a WPF user control whose visual content is defined in its XAML.
 */
using System.Windows.Controls;
using System.Windows.Threading;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Interaction logic for LoadingAnimationControl.xaml
    /// </summary>
    public partial class LoadingAnimationControl : UserControl
    {

        public LoadingAnimationControl ()
        {
            // Loads the element tree from the XAML; without this call the control shows nothing.
            InitializeComponent ();
        }
    }
}
