/*
 * Puts the five QR code kinds (text, phone, email, SMS, web page) behind the barcode strategy
 * interface. InitializeData maps the first data row to text, picks the kind whose check accepts it
 * and makes it current. From then on, the current kind owns the mapping and its edit boxes. Its
 * PropertyChanged, MappingsLoaded and BarcodeDataDropped events flow back here to be copied or
 * relayed, and ApplyData turns the resulting mapping into the barcode's text.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Collections.ObjectModel;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    public class QRCodeStrategy : TwoDBarcodeStrategy
    {
        #region Members

        /// <summary>
        /// Only this kind's events are subscribed; the setter moves the subscription when the kind
        /// changes.
        /// </summary>
        private QRCodeTypeStrategy _currentQRCodeType;
        private ObservableCollection<QRCodeTypeStrategy> _typeStrategies;

        #endregion

        #region Properties

        public QRCodeTypeStrategy CurrentQRCodeType
        {
            get { return _currentQRCodeType; }
            set
            {
                // Unsubscribing the old kind first means a kind's handlers are attached once, even
                // when the same kind is set again.
                if (_currentQRCodeType != null)
                {
                    EndListenToStrategy(_currentQRCodeType);
                }

                BeginListenToStrategy(value);

                // The undo bracket is closed in finally, so an exception from InitializeData still
                // ends it.
                try
                {
                    LabelEditFrameMediator.Instance.LabelEditFrame.UndoBeginInvoke("LEF");
                    _currentQRCodeType = value;
                    // Reinitializing makes the kind set its own DataMapping; its change event, now
                    // subscribed, copies the result back through qrcode_PropertyChanged.
                    _currentQRCodeType.InitializeData(DataMapping);
                    OnPropertyChanged("CurrentQRCodeType");
                }
                finally
                {
                    LabelEditFrameMediator.Instance.LabelEditFrame.UndoEndInvoke("LEF");
                }
            }
        }

        public ObservableCollection<QRCodeTypeStrategy> TypeStrategies
        {
            get { return _typeStrategies; }
            set 
            { 
                _typeStrategies = value;
                OnPropertyChanged("TypeStrategies");
            }
        }


        #endregion

        #region Private Methods

        private void qrcode_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Runs for any property name, copying the kind's mapping whatever changed.
            DataMapping = CurrentQRCodeType.DataMapping;
        }

        private void strategy_MappingsLoaded(MapEditBox box)
        {
            FireMappingsLoaded(box);
        }

        private void strategy_BarcodeDataDropped(StaticElement element)
        {
            FireBarcodeDataDropped(element);
        }

        #endregion

        #region Constructor

        public QRCodeStrategy()
            : base(BarcodeType.QRCode)
        {
            // Order matters: earlier entries win ties in recognition, and entry 0, the text kind,
            // is the fallback in InitializeData.
            this.TypeStrategies = new ObservableCollection<QRCodeTypeStrategy>();
            
            this.TypeStrategies.Add(new QRCodeTextStrategy());
            this.TypeStrategies.Add(new QRCodePhoneStrategy());
            this.TypeStrategies.Add(new QRCodeEmailStrategy());
            this.TypeStrategies.Add(new QRCodeSMSStrategy());
            this.TypeStrategies.Add(new QRCodeWebPageStrategy());
        }
        #endregion
               
        #region Barcodestrategy implementation
        public override void InitializeProperties(BarcodeObject barcode)
        {
            // Nothing to process here, because all the according to QR code settings are set in ApplyProperties
        }

        public override void InitializeData(DataMapping mapping, DataRow row)
        {
            DataMapping = mapping;

            string txt = mapping.Map(row).Text;

            // Kinds with QRCodeType.None are never picked by recognition. When several kinds
            // accept the text, the earlier entry wins, except that the plain text kind is tried last.
            // A kind's pattern must match at the start, so plain text such as "Hotel: ..." stays text.
            var fStrategy = from strategy
                            in this.TypeStrategies.Cast<QRCodeTypeStrategy>()
                            where strategy.QRCodeType != QRCodeType.None && strategy.IsValidData(txt, DataMapping)
                                  && (strategy.ValidationRegex == null || strategy.ValidationRegex.Match(txt).Index == 0)
                            orderby strategy is QRCodeTextStrategy
                            select strategy;

            var item = fStrategy.FirstOrDefault();

            if (item == null)
            {
                // No kind accepted the text, so the first entry, the plain text kind, is used.
                item = TypeStrategies[0];
            }

            if (item != null)
            {
                // The chosen kind is initialized here and again by the CurrentQRCodeType setter,
                // both times from the same mapping.
                item.InitializeData(mapping);
            }

            CurrentQRCodeType = item;
        }

        public override void ApplyProperties(BarcodeObject barcode)
        {
            barcode.BarcodeType = this.BarcodeType;
        }

        public override void ApplyData(DataRow row, BarcodeObject barcode)
        {
            if (DataMapping != null)
            {
                // Data keeps the mapped text and the barcode gets the same string; with no
                // mapping, both stay as they were.
                Data = DataMapping.Map(row).Text;
                barcode.BarcodeText = Data;
            }
        }

        public override void ApplyMappings(List<MapEditBox> mebs)
        {
            // Nothing to do here. MappingItems are connected permanently with the current QRCodetype.
        }
                
        private void BeginListenToStrategy(QRCodeTypeStrategy strategy)
        {
            strategy.PropertyChanged += qrcode_PropertyChanged;
            strategy.MappingsLoaded += strategy_MappingsLoaded;
            strategy.BarcodeDataDropped += strategy_BarcodeDataDropped;
        }

        private void EndListenToStrategy(QRCodeTypeStrategy strategy)
        {
            strategy.PropertyChanged -= qrcode_PropertyChanged;
            strategy.MappingsLoaded -= strategy_MappingsLoaded;
            strategy.BarcodeDataDropped -= strategy_BarcodeDataDropped;
        }
        #endregion
    }
}
