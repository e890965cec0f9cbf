/*
 * Base view model for wizard pages. By default Next is enabled and CancelGoForward returns false,
 * and derived pages override either member to change that.
 */
using DYMO.WPFCommon.MVVM.ViewModels;
using DYMO.WPFCommon.MVVM;
using DYMO.CALROREX.LM500TS.Resources;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
    public class TSWizardPageBaseViewModel : BaseViewModel, IWizardViewModel
    {
        public virtual bool NextCanExecute
        {
            get
            {
                return true;
            }
        }

        public virtual bool CancelGoForward()
        {
            return false;
        }
    }
}
