/*
 * Watches Windows printers through WMI event queries and raises events that carry the printer
 * name. The constructor builds watchers for one of two modes from the driver name. In XTL mode it
 * watches creation, deletion and WorkOffline transitions of printers whose driver matches, and
 * raises separate connected and disconnected events. Otherwise it watches the same kinds of change
 * for printers whose driver does not match, and folds both offline transitions into one status
 * event. Start subscribes and starts only that mode's watchers, and Stop undoes this in reverse
 * order.
 */
using System;
using System.Management;

namespace DYMO.Common
{
	/// <summary>
	/// The printer device interaction is done using Management object queries, 
	/// which are subscribed on certain system event occurrences. This approach is 
	/// asynchronous and more reliable than a timed query. Also, it enables handling 
	/// printer status change, which allows the system to connect automatically to 
	/// the printer and to show its status in real-time.
	/// 
	/// This particular class is used to define and initialize the management objects 
	/// required for interaction with printers. It has the capability of registering 
	/// printers that use the same driver name, but should not be confused with 
	/// the USBPrinterWatcher, which is designed to fit a pattern over USB device names.
	/// </summary>
	public class PrinterWatcher
	{
		/// <summary>
		/// Event class for the modification queries; its PreviousInstance lets a condition compare
		/// a printer's old and new WorkOffline flag.
		/// </summary>
		private readonly string DEVICE_EVENT_TYPE = "__InstanceModificationEvent";

		/// <summary>
		/// This is condition text only: {0} takes the = or LIKE comparison, and WqlEventQuery
		/// supplies the event class and polling interval.
		/// </summary>
		private readonly string DEVICE_CONNECTED_QUERY =
			"TargetInstance ISA 'Win32_Printer' " +
			"AND TargetInstance.DriverName {0} " +
			"AND TargetInstance.WorkOffline = FALSE " +
			"AND PreviousInstance.WorkOffline = TRUE";
		private readonly string DEVICE_DISCONNECTED_QUERY =
			"TargetInstance ISA 'Win32_Printer' " +
			"AND TargetInstance.DriverName {0} " +
			"AND TargetInstance.WorkOffline = TRUE " +
			"AND PreviousInstance.WorkOffline = FALSE";
		
		/// <summary>
		/// These are complete queries polled every 2 seconds; {0} is empty to match the driver or
		/// NOT to exclude it, and {1} is the comparison.
		/// </summary>
		private readonly string DEVICE_ADDED_QUERY =
			"SELECT * FROM __InstanceCreationEvent " + 
			"WITHIN 2 WHERE TargetInstance ISA 'Win32_Printer' " +
			"AND {0} TargetInstance.DriverName {1}";
		private readonly string DEVICE_DELETED_QUERY =
			"SELECT * FROM __InstanceDeletionEvent " +
			"WITHIN 2 WHERE TargetInstance ISA 'Win32_Printer' " +
			"AND {0} TargetInstance.DriverName {1}";

		/// <summary>
		/// Fires on a change in either direction, for printers whose driver does not match.
		/// </summary>
		private readonly string DEVICE_STATUS_QUERY =
			"TargetInstance ISA 'Win32_Printer' " +
			"AND NOT TargetInstance.DriverName {0} " +
			"AND ((TargetInstance.WorkOffline = FALSE AND PreviousInstance.WorkOffline = TRUE) " +
				 "OR (TargetInstance.WorkOffline = TRUE AND PreviousInstance.WorkOffline = FALSE))";

		private ManagementEventWatcher _deviceAddedWatcher;
		private ManagementEventWatcher _deviceDeletedWatcher;

		private ManagementEventWatcher _deviceConnectedWatcher;
		private ManagementEventWatcher _deviceDisconnectedWatcher;

		private ManagementEventWatcher _deviceStatusWatcher;

		public event PrinterConnectionEventHandler PrinterConnected;
		public event PrinterConnectionEventHandler PrinterDisconnected;
		public event PrinterConnectionEventHandler PrinterAdded;
		public event PrinterConnectionEventHandler PrinterDeleted;
		public event PrinterConnectionEventHandler PrinterStatusChanged;
		
		private string _driverName;
		private bool _useLikeComparison;
		private bool _isXTLPrinter;

		/// <param name="driverName">the printer driver name</param>
		/// <param name="useLikeComparison">true if the comparison should use the LIKE operator instead of =</param>
		/// <param name="isXTLPrinter">true is this is the XTL printer device (it is handled differently)</param>
		public PrinterWatcher(string driverName, bool useLikeComparison, bool isXTLPrinter)
		{
			_driverName = driverName;
			_useLikeComparison = useLikeComparison;
			_isXTLPrinter = isXTLPrinter;
			Initialize();
		}

		/// <summary>
		/// Handlers are attached before each Start so no event arrives unhandled. Because += adds
		/// them again on every call, each Start should be matched by a Stop before the next Start.
		/// </summary>
		public void Start()
		{
			if (_isXTLPrinter)
			{
				_deviceConnectedWatcher.EventArrived += _deviceConnectedWatcher_EventArrived;
				_deviceDisconnectedWatcher.EventArrived += _deviceDisconnectedWatcher_EventArrived;

				_deviceConnectedWatcher.Start();
				_deviceDisconnectedWatcher.Start();
			}
			else
			{
				_deviceStatusWatcher.EventArrived += _deviceStatusWatcher_EventArrived;
				_deviceStatusWatcher.Start();
			}

			_deviceAddedWatcher.EventArrived += _deviceAddedWatcher_EventArrived;
			_deviceDeletedWatcher.EventArrived += _deviceDeletedWatcher_EventArrived;

			_deviceAddedWatcher.Start();
			_deviceDeletedWatcher.Start();
		}

		/// <summary>
		/// Watchers are stopped before their handlers are detached, the reverse of Start. Only the
		/// current mode's watchers are touched, because the others are never created.
		/// </summary>
		public void Stop()
		{
			if (_isXTLPrinter)
			{
				_deviceConnectedWatcher.Stop();
				_deviceDisconnectedWatcher.Stop();

				_deviceConnectedWatcher.EventArrived -= _deviceConnectedWatcher_EventArrived;
				_deviceDisconnectedWatcher.EventArrived -= _deviceDisconnectedWatcher_EventArrived;
			}
			else
			{
				_deviceStatusWatcher.Stop();
				_deviceStatusWatcher.EventArrived -= _deviceStatusWatcher_EventArrived;
			}

			_deviceAddedWatcher.Stop();
			_deviceDeletedWatcher.Stop();

			_deviceAddedWatcher.EventArrived -= _deviceAddedWatcher_EventArrived;
			_deviceDeletedWatcher.EventArrived -= _deviceDeletedWatcher_EventArrived;
		}

		private void Initialize()
		{
			string deviceAddedQuery;
			string deviceDeletedQuery;

			if (_isXTLPrinter)
			{
				deviceAddedQuery = string.Format(DEVICE_ADDED_QUERY, string.Empty, GetComparisonString());
				deviceDeletedQuery = string.Format(DEVICE_DELETED_QUERY, string.Empty, GetComparisonString());

				var deviceConnectedQuery = string.Format(DEVICE_CONNECTED_QUERY, GetComparisonString());
				var deviceDisconnectedQuery = string.Format(DEVICE_DISCONNECTED_QUERY, GetComparisonString());

				// WqlEventQuery polls at this one-second interval, much like WITHIN in the added
				// and deleted queries.
				var timeSpan = new TimeSpan(0, 0, 1);

				var arrivalQueryConnected = new WqlEventQuery(DEVICE_EVENT_TYPE, timeSpan, deviceConnectedQuery);
				_deviceConnectedWatcher = new ManagementEventWatcher(arrivalQueryConnected);

				var arrivalQueryDisconnected = new WqlEventQuery(DEVICE_EVENT_TYPE, timeSpan, deviceDisconnectedQuery);
				_deviceDisconnectedWatcher = new ManagementEventWatcher(arrivalQueryDisconnected);
			}
			else
			{
				var deviceStatusQuery = string.Format(DEVICE_STATUS_QUERY, GetComparisonString());

				var timeSpan = new TimeSpan(0, 0, 1);
				var arrivalQueryStatus = new WqlEventQuery(DEVICE_EVENT_TYPE, timeSpan, deviceStatusQuery);

				_deviceStatusWatcher = new ManagementEventWatcher(arrivalQueryStatus);

				// NOT flips the match, so these queries cover the printers that XTL mode leaves
				// out.
				deviceAddedQuery = string.Format(DEVICE_ADDED_QUERY, "NOT", GetComparisonString());
				deviceDeletedQuery = string.Format(DEVICE_DELETED_QUERY, "NOT", GetComparisonString());
			}

 			_deviceAddedWatcher	= new ManagementEventWatcher(deviceAddedQuery);
			_deviceDeletedWatcher = new ManagementEventWatcher(deviceDeletedQuery);
		}

		private string GetComparisonString()
		{
			// Backslashes and single quotes are escaped for the WQL string literal, so a'b\c
			// becomes 'a\'b\\c'. A null name formats as empty, giving = ''.
			var driverName = _driverName == null ? null : _driverName.Replace("\\", "\\\\").Replace("'", "\\'");
			// LIKE with % on both sides matches the given name anywhere within the driver name.
			if (_useLikeComparison)
				return string.Format("LIKE '%{0}%'", driverName);
			return string.Format("= '{0}'", driverName);
		}

		private string GetPrinterNameFromArgs(EventArrivedEventArgs e)
		{
			// TargetInstance is the printer object embedded in the event; its Name is the printer
			// name passed to listeners.
			return ((e.NewEvent.Properties["TargetInstance"].Value as ManagementBaseObject).Properties["Name"].Value).ToString();
		}

		/// <summary>
		/// Watcher callbacks may arrive on a thread other than the one that called Start, so
		/// listeners of these events run there too.
		/// </summary>
		private void _deviceAddedWatcher_EventArrived(object sender, EventArrivedEventArgs e)
		{
			if (PrinterAdded != null)
				PrinterAdded(GetPrinterNameFromArgs(e));
		}

		private void _deviceDeletedWatcher_EventArrived(object sender, EventArrivedEventArgs e)
		{
			if (PrinterDeleted != null)
				PrinterDeleted(GetPrinterNameFromArgs(e));
		}

		private void _deviceConnectedWatcher_EventArrived(object sender, EventArrivedEventArgs e)
		{
			if (PrinterConnected != null)
				PrinterConnected(GetPrinterNameFromArgs(e));
		}

		private void _deviceDisconnectedWatcher_EventArrived(object sender, EventArrivedEventArgs e)
		{
			if (PrinterDisconnected != null)
				PrinterDisconnected(GetPrinterNameFromArgs(e));
		}

		private void _deviceStatusWatcher_EventArrived(object sender, EventArrivedEventArgs e)
		{
			if (PrinterStatusChanged != null)
				PrinterStatusChanged(GetPrinterNameFromArgs(e));
		}
	}
}
