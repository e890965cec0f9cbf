using System.Windows;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
    /// <summary>
    /// View model of a 500TS dialog or wizard page that knows the window showing it (owner of the
    /// dialogs it opens, closed by its commands).
    /// </summary>
    public class BaseViewModel : DYMO.CrossPlatform.Common.MVVM.BaseViewModel
    {
        public Window ParentWindow { get; set; }
    }
}
