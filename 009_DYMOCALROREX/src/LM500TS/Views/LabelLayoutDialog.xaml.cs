using System.Windows;
using DYMO.CALROREX.LM500TS.ViewModels;

namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Chooses the layout of the wizard's label; closes when its view model sets a dialog result.
    /// </summary>
    public partial class LabelLayoutDialog : Window
    {
        public LabelLayoutDialog()
        {
            InitializeComponent();
            var viewModel = (LabelLayoutViewModel)DataContext;
            viewModel.ParentWindow = this;
            viewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "DialogResult")
                    Close();
            };
        }
    }
}
