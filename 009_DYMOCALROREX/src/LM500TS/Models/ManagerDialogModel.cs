/*
 * Exposes the printer held by the shared model mediator singleton to a dialog, forwarding reads
 * and writes straight to it and raising change notices for the printer and its derived image and
 * name so bound views refresh together.
 */
using System.Windows.Media;
using DYMO.CALROREX.Neptune;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.MVVM.Models;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.CALROREX.LM500TS.Models
{
    public class ManagerDialogModel : BaseModel
    {
        #region Constructors

        public ManagerDialogModel()
        {
            // Writing through the setter stores the mediator's own printer back into it, so
            // construction simply raises the three change notices once.
            CurrentPrinter = ModelMediator.Instance.Printer;
        }
        #endregion

            #region Public Properties

        public CalrorexPrinter CurrentPrinter
        {
            get
            {
                return ModelMediator.Instance.Printer;
            }
            set
            {
                ModelMediator.Instance.Printer = value;

                OnPropertyChanged("CurrentPrinter");
                OnPropertyChanged("Image");
                OnPropertyChanged("PrinterName");

            }
        }

        public void ReleaseNeptuneDevice() { ModelMediator.Instance.ReleaseNeptuneDevice(); }

        public ImageSource Image
        {
            get { return CurrentPrinter.PrinterImage; }
        }

        public string PrinterName
        {
            get { return CurrentPrinter.PrinterName; }
        }


        #endregion
    }
}
