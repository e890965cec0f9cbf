/*
 * Supplies the page's parameterless constructor, which only loads its XAML components.
 */
using System.Windows;

namespace DYMO.AddressFixer
{
    public partial class NonChangedStatePage
    {
        public NonChangedStatePage()
        {
            InitializeComponent();
        }
    }
}
