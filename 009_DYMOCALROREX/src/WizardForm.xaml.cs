using System;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.CALROREX
{
    /// <summary>
    /// The window a Wizard shows its pages in (ClientFrame) with Back, Next, Cancel and Help.
    /// </summary>
    public partial class WizardForm : Window, IWizardForm
    {
        public event EventHandler Help;

        public WizardForm()
        {
            InitializeComponent();
        }

        public Window Window
        {
            get { return this; }
        }

        public Button BackButton
        {
            get { return BackButtonElement; }
        }

        public Button NextButton
        {
            get { return NextButtonElement; }
        }

        public Button CancelButton
        {
            get { return CancelButtonElement; }
        }

        public Panel NextButtonContainer
        {
            get { return NextButtonContainerElement; }
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = Help;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
