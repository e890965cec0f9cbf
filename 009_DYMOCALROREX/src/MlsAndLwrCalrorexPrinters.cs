/*
 * Two printer wrappers add an options popup and device polling on top of CalrorexPrinter.
 * MlsCalrorexPrinter has UpdatePrinterStatus query the device status and Bluetooth configuration.
 * It keeps each latest result beside the last non-null one, turns battery and charging data into a
 * PnpPrinterStatus, and lets DiscoveryMode write a new discoverability only while the printer is
 * idle. LwrCalrorexPrinter reads its radio mode once when built, for non-IP printers only, and
 * exposes station and access-point flags that are always sent together. For IP printers it polls
 * wireless status instead, and that poll drives IsConnected.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Media;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.MobileLabeler.Views;

namespace DYMO.CALROREX
{
    public class MlsCalrorexPrinter : CalrorexPrinter
    {
        /// <summary>
        /// Shared by all instances; the bitmap is built on the first read of OptionsIcon, not when
        /// the type loads.
        /// </summary>
        static Lazy<ImageSource> _optionsIcon = new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(new Uri("Resources/ButtonImages/settings_blue_34.png", UriKind.Relative)));

        public MlsCalrorexPrinter(Printers printers, Printer printer, RollSelection roll)
            : base(printers, printer, roll)
        {
        }
        
        #region Options
        /// <summary>
        /// Backing field for OptionsEnabled; UpdatePrinterStatus sets it from whether the status
        /// read succeeded, and the DiscoveryMode setter sets it again from the print state.
        /// </summary>
        bool _isAvailable;
        public override bool HasOptions
        {
            get { return true; }
        }
        public override bool OptionsEnabled
        {
            get { return _isAvailable; }
            protected set
            {
                // Skipping equal values keeps repeated polls with the same outcome from raising
                // change notifications.
                if (value == _isAvailable)
                    return;
                _isAvailable = value;
                NotifyPropertyChanged("OptionsEnabled");
            }
        }
        public override ImageSource OptionsIcon
        {
            get { return _optionsIcon.Value; }
        }
        public override string OptionsTooltip
        {
            get { return DYMO.CALROREX.MobileLabeler.Resources.MlsManagerDialogLoc.Form_Title; }
        }
        public override string PrinterImageResource
        {
            get
            {
                // Only a TapePrinter whose IsIP is true gets the first image; every other printer,
                // including one that is not a TapePrinter, gets the second.
                bool isWiFi = _printer is TapePrinter && (_printer as TapePrinter).IsIP;
                return App.ResourcePrefix + (isWiFi 
                                                 ? "Resources\\MobileLabelerBT.PNG" 
                                                 : "Resources\\MobileLabeler.PNG");
            }
        }

        /// <summary>
        /// _lastKnownStatus holds the most recent non-null reading and survives failed queries,
        /// while _lastStatusResult holds the outcome of the latest query, null after a failure or
        /// an empty reply; the two Bluetooth config fields below follow the same pattern.
        /// </summary>
        MlsStatus _lastKnownStatus;
        public MlsStatus LastKnownMlsStatus
        {
            get { return _lastKnownStatus; }
        }
        MlsStatus _lastStatusResult;
        public MlsStatus LastMlsStatusResult
        {
            get { return _lastStatusResult; }
        }
        MlsBluetoothConfig _lastKnownBtConfig;
        MlsBluetoothConfig _lastBtConfigResult;

        public override System.Windows.Controls.Primitives.Popup GetOptionsPopup()
        {
            return new MlsManagerDialog() {DataContext = this};
        }

        /// <summary>
        /// Returns null and leaves both caches alone when the printer is not a TapePrinter; an
        /// exception is logged and clears only the latest result, so the last known status stays
        /// usable by GetMlsPrinterStatus.
        /// </summary>
        MlsStatus GetMlsStatus()
        {
            var p = _printer as TapePrinter;
            if (p == null)
                return null;
            try
            {
                var status = p.IsIP ? p.GetMlsStatusWireless() : p.GetMlsStatus();
                _lastStatusResult = status != null && status.HasValue ? status.Value : null;
                if (_lastStatusResult != null) {
                    _lastKnownStatus = _lastStatusResult;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("GetMlsStatus(): failed to read the status: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
                _lastStatusResult = null;
            }
            return _lastStatusResult;
        }

        /// <summary>
        /// Unlike GetMlsStatus this lets exceptions escape; UpdatePrinterStatus catches them around
        /// its call. Non-local printers get null without a query.
        /// </summary>
        MlsBluetoothConfig GetBluetoothConfig()
        {
            var p = _printer as TapePrinter;
            if (p == null || !p.IsLocal)
            {
                return null;
            }
            var status = p.IsIP ? p.GetMlsBluetoothConfigWireless() : p.GetMlsBluetoothConfig();
            _lastBtConfigResult = status != null && status.HasValue ? status.Value : null;
            if (_lastBtConfigResult != null) {
                _lastKnownBtConfig = _lastBtConfigResult;
            }
            return _lastBtConfigResult;
        }

        /// <summary>
        /// Needs a known config, otherwise it does nothing. The cached config is changed in place
        /// before any await, so the DiscoveryMode getter shows the new value at once, and the write
        /// then runs on the thread pool.
        /// </summary>
        async Task ApplyBluetoothConfigAsync(MlsDiscoverability discoverability)
        {
            var p = _printer as TapePrinter;
            if (p == null || !p.IsLocal || _lastKnownBtConfig == null)
            {
                return;
            }
            _lastKnownBtConfig.Discoverability = discoverability;
            await Task.Run(() =>
            {
                // The IP path takes the object returned by the set call as the new config and
                // keeps the old one when that is empty; the other path reads the config back.
                if (p.IsIP)
                {
                    var cfgRes = p.SetMlsBluetoothConfigWireless(_lastKnownBtConfig);
                    _lastBtConfigResult = cfgRes != null && cfgRes.HasValue ? cfgRes.Value : null;
                    if (_lastBtConfigResult != null) {
                        _lastKnownBtConfig = _lastBtConfigResult;
                    }
                }
                else
                {
                    // workaround: set the configuration, then read it back
                    p.SetMlsBluetoothConfig(_lastKnownBtConfig);
                    GetBluetoothConfig();
                }
            });
        }

        /// <summary>
        /// A cached status is returned as it is, however old, unless forceQuery is set; with no
        /// cached status the device is always queried.
        /// </summary>
        public MlsStatus GetMlsPrinterStatus(bool forceQuery)
        {
            if (_lastKnownStatus != null && !forceQuery)
               return _lastKnownStatus;
            return GetMlsStatus();
        }

        public override void UpdatePrinterStatus()
        {
            var status = GetMlsStatus();
            // Options are enabled whenever the status read succeeds, whatever the print state;
            // DiscoveryMode narrows this to idle printers.
            OptionsEnabled = status != null;
            try
            {
                GetBluetoothConfig();
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("GetBluetoothConfig(): failed to read the config: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
            }
            PnpPrinterStatus newStatus;
            // Cases are checked in order: no status, then battery error (unknown battery status or
            // level 255), then charging failure, and only then the level bands.
            if (status == null)
                newStatus = PnpPrinterStatus.Disconected;
            else if (status.BatteryStatus == MlsStatus.Enums.BatteryStatus.Unknown || status.BatteryLevel == 255)
                newStatus = PnpPrinterStatus.BatteryErrorGeneral;
            else if (status.ChargingStatus == MlsStatus.Enums.ChargingStatus.ChargingFailure)
                newStatus = PnpPrinterStatus.BatteryErrorNoUsbCurrent;
            else {
                bool isCharging = status.ChargingStatus == MlsStatus.Enums.ChargingStatus.Charging
                                  || status.ChargingStatus == MlsStatus.Enums.ChargingStatus.TrickleCharging;
                // Bands are 75 and up, 50–74, 25–49 and below 25; for example level 60 with
                // TrickleCharging gives BatteryChargingHigh, and level 24 while not charging gives
                // BatteryLow.
                if (status.BatteryLevel >= 75)
                    newStatus = isCharging ? PnpPrinterStatus.BatteryChargingFull : PnpPrinterStatus.BatteryFull;
                else if (status.BatteryLevel >= 50)
                    newStatus = isCharging ? PnpPrinterStatus.BatteryChargingHigh : PnpPrinterStatus.BatteryHigh;
                else if (status.BatteryLevel >= 25)
                    newStatus = isCharging ? PnpPrinterStatus.BatteryChargingMid : PnpPrinterStatus.BatteryMid;
                else
                    newStatus = isCharging ? PnpPrinterStatus.BatteryChargingLow : PnpPrinterStatus.BatteryLow;
            }
            PnpPrinterStatus = newStatus;
        }

        /// <summary>
        /// With no known config the getter reports Limited and the setter ignores every value.
        /// </summary>
        public MlsDiscoverability DiscoveryMode
        {
            get { 
                return  _lastKnownBtConfig == null ? MlsDiscoverability.Limited : _lastKnownBtConfig.Discoverability;
            }
            set
            {
                if (_lastKnownBtConfig == null || value == _lastKnownBtConfig.Discoverability)
                    return;

                // This reuses the latest status result without a new query; when it is missing or
                // not Idle the change is dropped and options stay disabled until the next
                // UpdatePrinterStatus.
                OptionsEnabled = _lastStatusResult != null 
                    && _lastStatusResult.PrintStatus == MlsStatus.Enums.PrintStatus.Idle;

                if (!OptionsEnabled)
                    return;

                // The returned task is not awaited, so the setter returns before the device write
                // finishes.
                ApplyBluetoothConfigAsync(value);
            }
        }

        #endregion
    }

    public class LwrCalrorexPrinter : CalrorexPrinter
    {
        static Lazy<ImageSource> _optionsIcon = new Lazy<ImageSource>(() => new System.Windows.Media.Imaging.BitmapImage(new Uri("Resources/ButtonImages/settings_blue_34.png", UriKind.Relative)));

        private bool _isAvailable;
        /// <summary>
        /// Read once at construction; it decides whether options exist and whether IsConnected
        /// comes from polling or from the base class.
        /// </summary>
        private readonly bool _isIP;
        /// <summary>
        /// Flag set read from the printer only for non-IP printers; it falls back to Off when the
        /// read or a later write returns no value.
        /// </summary>
        private WiFiRadioConfig _radioMode;

        public LwrCalrorexPrinter(Printers printers, Printer printer, RollSelection roll)
            : base(printers,printer, roll)
        {
            // IP printers skip the radio query entirely, so their flags are never read from the
            // device.
            _isIP = _printer.IsIP;
            if (_isIP)
                return;
            var rm = _printer.GetLwrRadioConfig();
            _radioMode = rm != null && rm.HasValue ? rm.Value : WiFiRadioConfig.Off;
        }

        public override bool HasOptions
        {
            get { return !_isIP; }
        }

        public override bool OptionsEnabled
        {
            get { return !_isIP; }
        }

        public override ImageSource OptionsIcon
        {
            get { return _optionsIcon.Value; }
        }

        public override string OptionsTooltip
        {
            get { return DYMO.CALROREX.LabelWriter.Resources.LwrManagerDialogLoc.Options_Tooltip; }
        }

        public override string PrinterImageResource
        {
            get { return App.ResourcePrefix + (_isIP 
                                                    ? "Resources\\LabelWriterWiFi.PNG"
                                                    : "Resources\\LabelWriterUSB.PNG"); }
        }

        public override System.Windows.Controls.Primitives.Popup GetOptionsPopup()
        {
            return new LabelWriter.Views.LwrManagerDialog() { DataContext = this };
        }

        /// <summary>
        /// Each flag is tested against the _radioMode bits, and setting either one resends the
        /// whole mode with the other flag's current value.
        /// </summary>
        public bool IsStationEnabled
        {
            get {
                return (_radioMode & WiFiRadioConfig.Station) == WiFiRadioConfig.Station;
            }
            set
            {
                SetRadioConfig(value, IsAPEnabled);
            }
        }

        public bool IsAPEnabled 
        {
            get
            {
                return (_radioMode & WiFiRadioConfig.AccessPoint) == WiFiRadioConfig.AccessPoint;
            }
            set
            {
                SetRadioConfig(IsStationEnabled, value);
            }
        }

        public override bool IsConnected
        {
            get
            {
                // For IP printers this is false until the first UpdatePrinterStatus poll, and
                // afterwards reflects whether the last poll returned a status.
                return _isIP ? _isAvailable : base.IsConnected;
            }
        }


        /// <summary>
        /// Only IP printers are polled; others return at once and keep the base connection state.
        /// </summary>
        public override void UpdatePrinterStatus()
        {
            if (!_isIP)
                return;
            
            var status = GetSnmpStatus();
            _isAvailable = status != null;
        }

        LwrWiFiConfig _lastKnownStatus;
        LwrWiFiConfig _lastStatusResult;
        /// <summary>
        /// Local printers get null without a query. An exception is logged and clears only the
        /// latest result, keeping the last known one.
        /// </summary>
        LwrWiFiConfig GetSnmpStatus() {
            if (_printer.IsLocal)
                return null;
            try {
                var status = _printer.GetLwWirelessStatus();
                _lastStatusResult = status != null && status.HasValue ? status.Value : null;
                if ( _lastStatusResult != null) {
                    _lastKnownStatus = _lastStatusResult;
                }
            }catch( Exception ex) {
                Trace.TraceWarning("GetLwWirelessStatus(): failed to read the status: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
                _lastStatusResult = null;
            }
            return _lastStatusResult;
        }

        /// <summary>
        /// Access point is honoured only together with station: (true, true) gives both bits,
        /// (true, false) gives Station, and (false, anything) gives Off, so clearing station also
        /// clears access point. Both properties are notified because either may change, even when
        /// the printer reports back a mode other than the one requested.
        /// </summary>
        private void SetRadioConfig(bool station, bool ap)
        {
            var mode = WiFiRadioConfig.Off;
            if (station)
            {
                mode = WiFiRadioConfig.Station;
                if (ap)
                    mode = WiFiRadioConfig.AccessPoint | WiFiRadioConfig.Station;
            }
            var cfgRes = _printer.SetLwrRadioConfig(mode);
            _radioMode = cfgRes != null && cfgRes.HasValue ? cfgRes.Value : WiFiRadioConfig.Off;
            NotifyPropertyChanged("IsStationEnabled");
            NotifyPropertyChanged("IsAPEnabled");
        }

    }
}
