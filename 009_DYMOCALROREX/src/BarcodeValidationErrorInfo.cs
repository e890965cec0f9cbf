using System.ComponentModel;
using DYMO.Common;
using System.Windows;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Class is used to provide erroe info for UI layer
    /// </summary>
    public class BarcodeValidationErrorInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Validate writes text and type onto the object returned by Clone, never onto the source
        /// passed in.
        /// </summary>
        private BarcodeObject _testBarcode;

        private BarcodeError _error;

        public event PropertyChangedEventHandler PropertyChanged;

        public BarcodeValidationErrorInfo(BarcodeObject source)
        {
            _testBarcode = source.Clone() as BarcodeObject;
            _error = BarcodeError.None;
        }

        /// <summary>
        /// Validates barcode data and notifies if the error changed
        /// </summary>
        /// <param name="data">barcode text for validation</param>
        /// <param name="type">type of barcode to be validated</param>
        public BarcodeError Validate(string data, BarcodeType type)
        {
            _testBarcode.BarcodeText = data;
            _testBarcode.BarcodeType = type;
            BarcodeError currError = _testBarcode.Validate();
            // The change is raised only when the result differs from the last one, so repeated
            // input with the same outcome stays quiet.
            if (currError != _error)
            {
                _error = currError;
                OnPropertyChanged("Error");
            }
            return _error;
        }
        
        /// <summary>
        /// Clears the error 
        /// </summary>
        public void ClearError()
        {
            // Raises the change even when the error was already NoError.
            _error = BarcodeError.None;
            OnPropertyChanged("Error");         
        }

        /// <summary>
        /// Notifies that error changed     
        /// </summary>
        public void RaiseErrorPropertyChangedEvent()
        {
            OnPropertyChanged("Error");         
        }

        /// <summary>
        /// The setter raises no change; call RaiseErrorPropertyChangedEvent after setting it so
        /// bindings update.
        /// </summary>
        public BarcodeError Error
        {
            get { return _error; }
            set { _error = value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }        
    }
}
