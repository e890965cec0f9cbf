using System.Windows;
using System.Windows.Controls;

namespace DYMO.CALROREX
{
    /// <summary>
    /// A page of a Wizard: its element is shown in the wizard form while it is the current page.
    /// </summary>
    public interface IWizardPage
    {
        FrameworkElement PageElement { get; }
        void Activate();
        void Deactivate();
    }

    /// <summary>
    /// The form a Wizard runs in, as its pages see it.
    /// </summary>
    public interface IWizardForm
    {
        Window Window { get; }
        Button NextButton { get; }
        Button CancelButton { get; }
        Panel NextButtonContainer { get; }
    }

    /// <summary>
    /// The steps the wizard form drives.
    /// </summary>
    public interface IWizard
    {
        IWizardForm WizardForm { get; }
        void Back();
        void Next();
        void Cancel();
        void Help();
    }
}
