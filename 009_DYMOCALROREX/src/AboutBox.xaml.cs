using System.Reflection;
using System.Windows;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Shows the product name and version: the program's major version followed by Build.
    /// </summary>
    public partial class AboutBox : Window
    {
        private string _build;

        public AboutBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The version after the major number, starting with a dot (".1.2.3").
        /// </summary>
        public string Build
        {
            get { return _build; }
            set
            {
                _build = value;
                VersionTextBlock.Text = Assembly.GetExecutingAssembly().GetName().Version.Major + _build;
            }
        }
    }
}
