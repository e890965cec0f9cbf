/*
 * Backs the label-editing wizard page, exposing the mediator's current label and the printer's
 * maximum continuous tape length in the user's unit, and re-raising CurrentLabel when the mediator
 * reports a label change.
 */
using System;
using System.ComponentModel;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime.TS;

namespace DYMO.CALROREX.LM500TS.Models
{
    public class TSModifyLabelPageModel : WizardPageBaseModel
    {
        public TsLabel CurrentLabel
        {
            get { return ModelMediator.Instance.CurrentLabel; }
        }
 
        public double MaxTapeLength
        {
            get
            {
                // Dividing by 96 yields inches and 25.4 turns those into millimetres: 960 gives 10
                // inches, or 254 after rounding in metric; inches are left unrounded.
                return Settings.Default.MeasurementUnits == Common.MeasureUnits.Metric ? 
                    Math.Round(((ModelMediator.Instance.Printer.Printer.MaxContinuousLength / 96.0)*25.4), 0) : ModelMediator.Instance.Printer.Printer.MaxContinuousLength / 96.0;
            }
        }

        public TSModifyLabelPageModel()
        {
            PropertyChangedEventManager.AddHandler(ModelMediator.Instance, Mediator_PropertyChanged, string.Empty);
        }

        private void Mediator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ModelMediator.CURRENTLABEL)
            {
                OnPropertyChanged("CurrentLabel");
            }
        }

       
    }
}
