/*
 * Backs the wizard's getting-started page, storing a do-not-show-again choice in the application
 * settings; the static DontShowThisPage lets callers check that choice without an instance.
 */
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime.TS;

namespace DYMO.CALROREX.LM500TS.Models
{
    public class TSGettingStartedPageModel : WizardPageBaseModel
    {
        #region Constructors

        public TSGettingStartedPageModel()
        {
        }

        #endregion

        #region Public Properties

        public bool DontShowAgain
        {
            // Reads come from the stored setting rather than a local field.
            get { return DontShowThisPage; }
            set
            { 
                Settings.Default.DontShowTSGettingStartedPage = value;
                OnPropertyChanged("DontShowAgain");
            }
        }
		
		public static bool DontShowThisPage
		{
			get { return Settings.Default.DontShowTSGettingStartedPage; }
		}

		public new static int HelpPageID
		{
			get
			{
				return 1066;
			}
		}

        #endregion
    }
}
