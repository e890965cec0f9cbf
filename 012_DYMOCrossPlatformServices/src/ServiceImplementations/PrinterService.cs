/*
 * Keeps track of the detected label printers and the one currently selected, and connects that
 * printer's communication object to application-wide events. A static constructor starts printer
 * detection once, and each instance republishes the printer list whenever a printer is found.
 * SetCurrentPrinter deactivates the old printer, records the new one as last used, activates it
 * and publishes a change event. Activation attaches consumable, roll and connection handlers, and
 * deactivation detaches them. Printing records a start time and an estimated duration, and the
 * sleep handler reads them so that communication is not stopped during a job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    [DYMOServiceExport(typeof(IPrinterService))]
    public class PrinterService : IPrinterService
    {
        /// <summary>
        /// Runs once, before the first instance or static access, so virtual printers are included
        /// and detection has started before any instance reads Printers.
        /// </summary>
        static PrinterService()
        {
            //printer detection
            PrinterFactory.Instance.IncludeVirtualPrinters = true;
            PrinterFactory.Instance.Initialize();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PrinterService()
        {
            ControlPollingWithApplicationState = true;
            // Each constructed instance adds its own handler, so every instance republishes the
            // list on each discovery.
            PrinterFactory.Instance.PrinterFound += Instance_PrinterFound;
        }
       
        /// <summary>
        /// Token returned by the application-state subscription. Null means this service is not
        /// subscribed, which stops activation from subscribing twice and tells deactivation whether
        /// there is anything to remove.
        /// </summary>
        private object _appStatusChangedTicket;
        /// <summary>
        /// Start of the last print job. Because it starts at construction time and the estimate
        /// starts at zero, EstimatedPrintTimeRemaining reads 0 before any print.
        /// </summary>
        private DateTime _printJobStartTime = DateTime.Now;
        /// <summary>
        /// Estimated duration of the last job, compared against elapsed seconds, so it is treated
        /// as seconds.
        /// </summary>
        private double _estimatedPrintTime;

        #region Private members
        private IDefaultTextHelper _defaultTextHelper;
        private IDYMOEventService _eventService;
        private IConsumableService _consumableService;
        private IPrinterServicePreferences _printerServicePreferences;
        private IPreferenceService _prefService;
        private IFirmwareService _firmwareService;
        private IPrinter _currentPrinter;
        private bool _controlPolling;
        /// <summary>
        /// Divisor applied to the label width in the print-time estimate in PrintAsync.
        /// </summary>
        private const double PRINT_SPEED = 0.5;
        #endregion

        #region Private properties

        public IDefaultTextHelper DefaultTextHelper
        {
            // Created on first access; PrintAsync switches its rendering off for the duration of a
            // print.
            get { return _defaultTextHelper ?? (_defaultTextHelper = ServiceLocator.Instance.CreateTypeFromInterface<IDefaultTextHelper>()); }
        }

        private IDYMOEventService EventService
        {
            get
            {
                if (_eventService == null)
                {
                    _eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
                }
                return _eventService;
            }
        }

        private IConsumableService ConsumableService
        {
            get
            {
                if (_consumableService == null)
                {
                    _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<IConsumableService>().Value;
                }
                return _consumableService;
            }
        }

        public IPrinterServicePreferences PrinterServicePreferences
        {
            get
            {
                if (_printerServicePreferences == null)
                {
                    // Falls back to the preference service when no value was assigned through the
                    // setter, so an injected value always takes precedence.
                    _printerServicePreferences = PreferenceService;
                }
                return _printerServicePreferences;
            }
            set { _printerServicePreferences = value; }
        }

        private IPreferenceService PreferenceService
        {
            get
            {
                if (_prefService == null)
                {
                    _prefService = ServiceLocator.Instance.CreateServiceFromInterface<IPreferenceService>().Value;
                    // Also fills PrinterServicePreferences; this branch is reached only from that
                    // property's getter while it is still null.
                    PrinterServicePreferences = _prefService;
                }
                return _prefService;
            }
        }

        private IFirmwareService FirmwareService
        {
            get { return _firmwareService ?? (_firmwareService = ServiceLocator.Instance.CreateServiceFromInterface<IFirmwareService>().Value); }
        }

        #endregion

        #region IPrinterService Members

        public double EstimatedPrintTimeRemaining
        {
            get
            {
               // Example: a 20 s estimate started 5 s ago gives 15. After 25 s the elapsed time
               // exceeds the estimate and 0 is returned instead of a negative value.
               var elapsedPrintTime = (DateTime.Now - _printJobStartTime).TotalSeconds;
               if (elapsedPrintTime > _estimatedPrintTime)
                        return 0;
               return _estimatedPrintTime - elapsedPrintTime;
            }
        }

        /// <summary>
        /// A collection of detected printers
        /// </summary>
        public EnumerableCollection<IPrinter> Printers
        {
            get { return PrinterFactory.Instance.Printers; }
        }

        /// <summary>
        /// A collection of detected printers which are compatible with the chosen label
        /// </summary>
        public EnumerableCollection<IPrinter> CompatiblePrinters
        {
            get
            {
                var compatiblePrinters = new EnumerableCollection<IPrinter>();
                foreach (IPrinter printer in Printers)
                {
                    // For these two driver names, compatibility is decided entirely by the
                    // consumable service, with an empty SKU.
                    if(printer.DriverName == "DYMO LabelWriter 450 DUO Label" || printer.DriverName == "DYMO LabelWriter 450 DUO Tape")
                    {
                        if (ConsumableService.DoesPrinterSupportLabelInfo(ConsumableService.CurrentLabelInfo, printer, ""))
                        {
                            compatiblePrinters.Add(printer);
                        }
                    }
                    else
                    {
                        // Both tests must pass. A die-cut label excludes every non-XXL printer,
                        // and an XXL printer needs an empty D1Width. For example, an LW450 printer
                        // with a non-die-cut label is added, and an XXL printer with a die-cut
                        // label and an empty D1Width is added.
                        if (printer.PrinterFamily == EPrinterFamily.LWXXL ||
                            !(ConsumableService.CurrentLabelInfo is DieCutLabelInfo))
                        {
                            //add all printers from "XXL" family and other printers if the label is not a die cut
                            if (printer.PrinterFamily == EPrinterFamily.LW450 || string.IsNullOrEmpty(ConsumableService.CurrentLabelInfo.D1Width))
                            {
                                //add printers from LW450 family or Professional printers if the label is Desktop/Multipurpose
                                compatiblePrinters.Add(printer);
                            }
                        }
                    }
                }
                // Rebuilt on every read against the consumable service's current label, so callers
                // get a fresh snapshot.
                return compatiblePrinters;
            }
        }

        
        /// <summary>
        /// Returns the current printer
        /// </summary>
        public IPrinter CurrentPrinter
        {
            get { return _currentPrinter; }
        }

        /// <summary>
        /// Retrieves list of compatible printers and returns the first one
        /// </summary>
        public IPrinter GetFirstCompatiblePrinter(ILabelInfo<IPaperInfo> labelInfo)
        {
            // Checks the given label rather than the current one, and returns null when no printer
            // supports it or none are detected.
            return Printers.FirstOrDefault( printer => ConsumableService.DoesPrinterSupportLabelInfo(labelInfo, printer, ""));
        }

        /// <summary>
        /// Sets current printer.
        /// </summary>
        /// <param name="printer">The printer to set as current</param>
        public async Task SetCurrentPrinter(IPrinter printer)
        {
            // Goes through the guarded path, so null or an unchanged printer is ignored.
            await SetCurrentPrinter(printer, true);
        }
        /// <summary>
        /// Sets current printer.
        /// </summary>
        /// <param name="printer">The printer to set as current.</param>
        /// <param name="doNotIgnoreCondition">if set to <c>true</c> [do not ignore condition] - in some cases printer may need to be set as current every time this method is called eg. at startup, therefore this parameter should be false</param>        
        public async Task SetCurrentPrinter(IPrinter printer, bool doNotIgnoreCondition)
        {
            // When false, null or the same printer still runs the full deactivate, activate and
            // publish cycle. For example, the same printer can be re-activated, or passing null
            // clears the current printer and the last-used preference.
            if (doNotIgnoreCondition)
            {
                //do not set current printer if parameter printer is null
                //or if they are the same one
                if (printer == null || printer == _currentPrinter)
                {
                    return;
                }
            }

            // Must run before _currentPrinter is replaced, because deactivation works on
            // CurrentPrinter. Any exception other than DYMOPrinterException propagates from here
            // and leaves the old printer in place.
            await DeactivateCurrentPrinter();

            IPrinter oldPrinter = _currentPrinter;

            _currentPrinter = printer;

            // Stored before activation, so the choice is kept even if activation only logs an
            // error.
            PrinterServicePreferences.LastUsedPrinter = printer;
            await ActivateCurrentPrinter();
            // Published after activation. OldPrinter is null the first time a printer is chosen.
            EventService.GetEvent<PrinterChangedEvent>().Publish(
                        new PrinterChange() { OldPrinter = oldPrinter, NewPrinter = _currentPrinter });
            
        }

        /// <summary>
        /// Prints a single label.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="prms">The Print parameters.</param>
        public Task PrintAsync(ILabel<ILayoutManager> label, PrintParameters prms)
        {
            return PrintAsync(new List<ILabel<ILayoutManager>> { label }, prms);
        }

        public async Task PrintAsync(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters prms)
        {
            if (labels == null)
            {
                return;
            }
            // Materialises lazy sequences once, so Count, First and the printer's own enumeration
            // do not re-run the query.
            if (!(labels is ICollection<ILabel<ILayoutManager>>))
            {
                labels = labels.ToArray();
            }
            var labelsCount = labels.Count();
            if (labelsCount == 0)
            {
                return;
            }
            // A false result skips the job silently, with no estimate, analytics or print.
            if (!await CheckConnectionAsync())
            {
                return;
            }
            var firstLabel = labels.First();
            _printJobStartTime = DateTime.Now;
            // Example: width 2, 3 copies and 2 labels give 2 / 0.5 = 4, then × 1.15 = 4.6, × 3 =
            // 13.8, × 2 = 27.6.
            _estimatedPrintTime = firstLabel.LayoutBounds.Size.Width / PRINT_SPEED * 1.15 * prms.Copies * labelsCount;
            // The total counts every copy of every label. A job is marked as batch only when there
            // is more than one distinct label, whatever the number of copies. CurrentPrinter must
            // be set, because the analytics read its driver name.
            AddAnalytics(firstLabel, prms, labelsCount * prms.Copies, labelsCount > 1);
            DefaultTextHelper.SetIgnoreRender(true);
            try
            {
                await CurrentPrinter.Print(labels, prms);
            }
            finally
            {
                // In finally, so rendering is switched back on even when Print throws.
                DefaultTextHelper.SetIgnoreRender(false);
            }
        }

        /// <summary>
        /// Override point for a connection check before printing; this implementation always allows
        /// printing.
        /// </summary>
        protected virtual Task<bool> CheckConnectionAsync()
        {
            return Task.FromResult(true);
        }

        //Sets the analytics in print parameters
        private void AddAnalytics(ILabel<ILayoutManager> label, PrintParameters prms, int totalNumberOfLabels, bool batch)
        {
            DYMOPrintAnalytics analytics = new DYMOPrintAnalytics
            {
                UniqueUserID = PrinterServicePreferences.UniqueUserID,
                SendData = PrinterServicePreferences.DataCollectionAgreement,
                NumberOfLabelsPrinted = totalNumberOfLabels,
                PaperName = label.PaperInfo.Name,
                PrinterDriverName = CurrentPrinter.DriverName,
                PrintAction = batch ? EPrintAction.Batch : EPrintAction.Normal,
            };
            // Replaces any analytics already present on the parameters.
            prms.PrintAnalytics = analytics;
        }

        /// <summary>
        /// This method will call Activate method on the communication for the current printer
        /// </summary>
        public async Task ActivateCurrentPrinter()
        {
            if (CurrentPrinter != null)
            {
                try
                {
                    var printComm = CurrentPrinter.PrinterCommunication;

                    // Activated before the handlers are attached. If this throws, none of the
                    // handlers below are attached.
                    await printComm.Activate(false);
                    // Subscribes only once while the token is held. Deactivation clears the token,
                    // so the next activation subscribes again.
                    if (_appStatusChangedTicket == null)
                    {
                        _appStatusChangedTicket =
                            EventService.GetEvent<ApplicationStateChangedEvent>().Subscribe((appState) => OnAppStateChanged(appState));
                        
                    }

                    // Each handler added here is removed in DeactivateCurrentPrinter under the
                    // same type check. Calling this twice without deactivating in between attaches
                    // the handlers twice.
                    if (printComm is IConsumableDetection)
                        ((IConsumableDetection)printComm).ConsumableChanged += PrinterService_ConsumableChanged;

                    if (printComm is IRollStatus)
                        ((IRollStatus)printComm).RollStatusChanged += PrinterService_RollStatusChanged;

                    if (printComm is IPrinterInfo)
                    {
                        var communicationPrinterInfo = (IPrinterInfo)printComm;
                        communicationPrinterInfo.IsConnectedChanged += PrinterService_IsConnectedChanged;
                        // Firmware is checked immediately only when already connected; otherwise
                        // the IsConnectedChanged handler runs the check on connection.
                        if (communicationPrinterInfo.IsConnected)
                            await FirmwareService.CheckPrinterUpdates(printComm);
                    }

                }
                catch (DYMOPrinterException ex)
                {
                    // These exceptions are logged and swallowed, so the caller continues as if
                    // activation had succeeded.
                    DYMOLog.Info(ex.ToString());
                }
                catch (DYMOCommunicationException ex)
                {
                    DYMOLog.Info(ex.ToString());
                }
            }
        }

        /// <summary>
        /// In this method we deactivate polling of the printer.
        /// </summary>
        public async Task DeactivateCurrentPrinter()
        {
            if (CurrentPrinter != null)
            {
                try
                {
                    var printComm = CurrentPrinter.PrinterCommunication;

                    // The subscription and handlers are removed first; Deactivate on the
                    // communication is the last step.
                    if (_appStatusChangedTicket != null)
                    {
                        EventService.GetEvent<ApplicationStateChangedEvent>().Unsubscribe(_appStatusChangedTicket);
                        _appStatusChangedTicket = null;
                    }

                    if (printComm is IConsumableDetection)
                        ((IConsumableDetection)printComm).ConsumableChanged -= PrinterService_ConsumableChanged;

                    if (printComm is IRollStatus)
                        ((IRollStatus)printComm).RollStatusChanged -= PrinterService_RollStatusChanged;

                    if (printComm is IPrinterInfo)
                    {
                        var communicationPrinterInfo = (IPrinterInfo)printComm;
                        communicationPrinterInfo.IsConnectedChanged -= PrinterService_IsConnectedChanged;
                    }
                    await printComm.Deactivate();
                }
                catch (DYMOPrinterException ex)
                {
                    // Only this exception type is caught here; any other propagates to the caller.
                    DYMOLog.Error(ex);
                }
            }
        }

        /// <summary>
        /// Checks if the loaded consumable in printer is same as CurrentLabelInfo
        /// and in case they are not the same we raise a consumable changed event so we can update
        /// the UI
        /// </summary>
        public void CheckConsumable()
        {
            // Requires a current printer, because it is dereferenced without a check.
            var pollingComm = CurrentPrinter.PrinterCommunication as IConsumableDetection;
            if (pollingComm == null)
                return;
            ILabelInfo<IPaperInfo> currentLabelInfo = pollingComm.CurrentConsumable;
            // Publishes only when the printer reports a consumable that differs from the current
            // label. No last-known consumable or SKU is available on this path.
            if ( currentLabelInfo != null && !currentLabelInfo.Equals(ConsumableService.CurrentLabelInfo))
            {
                TryPublishConsumableInPrinterChangedEvent(currentLabelInfo, null, "");
            }
        }        

        /// <summary>
        /// Publishes ConsumableInPrinterChangedEvent if newConsumable would be supported by CurrentPrinter
        /// </summary>
        /// <param name="newConsumable"></param>
        /// <param name="lastKnown"></param>
        /// <param name="skuNumber"></param>
        private void TryPublishConsumableInPrinterChangedEvent(ILabelInfo<IPaperInfo> newConsumable, ILabelInfo<IPaperInfo> lastKnown, string skuNumber)
        {
            // Unsupported consumables are dropped without any notice.
            if (!ConsumableService.DoesPrinterSupportLabelInfo(newConsumable, CurrentPrinter, skuNumber))
                return;
            
            EventService.GetEvent<ConsumableInPrinterChangedEvent>().Publish(
                                new ConsumableInPrinterChangedArgs(newConsumable, lastKnown, skuNumber));
        }

        /// <summary>
        /// True if we control the activation of current printer from AppStateChanged event, default is true
        /// </summary>
        public bool ControlPollingWithApplicationState
        {
            get { return _controlPolling; }
            set { _controlPolling = value; }
        }

        #endregion



        #region Private methods
        /// <summary>
        /// Runs only while polling follows the application state. Sleep stops communication only
        /// after the estimated print time has run out, and Resume reactivates it. The handlers and
        /// the subscription stay attached in both cases.
        /// </summary>
        private async void OnAppStateChanged(EApplicationState appState)
        {
            if (!ControlPollingWithApplicationState || _currentPrinter == null)
                return;

            if (appState == EApplicationState.Sleep && EstimatedPrintTimeRemaining == 0)
            {
                //there should be no background data printing
                try
                {
                    await _currentPrinter.PrinterCommunication.Deactivate();
                }
                catch(DYMOPrinterException e)
                {
                    DYMOLog.Error(e);
                }
            }
            else if (appState == EApplicationState.Resume)
            {
                try
                {
                    await _currentPrinter.PrinterCommunication.Activate(false);
                }
                catch (DYMOPrinterException e)
                {
                    DYMOLog.Error(e);
                }
                catch (DYMOCommunicationException e)
                {
                    DYMOLog.Info(e.ToString());
                }

            }
        }

        private void PrinterService_ConsumableChanged(ILabelInfo<IPaperInfo> newConsumable, ILabelInfo<IPaperInfo> lastKnown, string skuNumber)
        {
            TryPublishConsumableInPrinterChangedEvent(newConsumable, lastKnown, skuNumber);        
        }

        private void PrinterService_RollStatusChanged(object sender, EventArgs e)
        {
            IRollStatus rollStatus;
            // The sender itself is the payload, so only senders implementing IRollStatus are
            // forwarded.
            if ((rollStatus = sender as IRollStatus) != null)
                EventService.GetEvent<RollStatusChangedEvent>().Publish(rollStatus);
        }

        private async void PrinterService_IsConnectedChanged(object sender, bool e)
        {
            IPrinterCommunication pComm;
            // Acts only on a transition to connected, and only when the sender is a communication
            // object.
            if (!e || (pComm = sender as IPrinterCommunication) == null)
                return;
            await FirmwareService.CheckPrinterUpdates(pComm);
        }


        private void Instance_PrinterFound(object sender, IPrinter e)
        {
            // Publishes the whole current list rather than just the printer that was found.
            EventService.GetEvent<AvailablePrintersChangedEvent>().Publish(Printers);
        }
        #endregion
    }
}
