namespace DYMO.LabelAPI
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using DYMO.CrossPlatform.Common;
	using DYMO.CrossPlatform.Common.Enums;
	using DYMO.CrossPlatform.Common.Interfaces;
	using DYMO.LabelAPI.Interfaces;
	using DYMO.LabelAPI.Public.Interfaces;
	using DYMO.LabelAPI.Printers;

	/// <summary>
	/// Turns a Bluetooth discovery result into one or more printer objects.
	/// </summary>
	public class BaseBLEScan
    {
		#region Protected

		protected List<IPrinter> CreateDiscoveredPrinter(string printerName, string driverName, IBLECommunicationsProtocol commProt, object deviceHandle)
		{
			List<IPrinter> printerList = new List<IPrinter>();

			IPrinter firstPrinter = CreatePrinterInternal(printerName, driverName, commProt, deviceHandle);
			printerList.Add(firstPrinter);

			/*
			 * Add Special Code to define a second printer here.
			 * This is to handle devices with multiple roll support
			 * like Twin Turbo and Twin Turbo Pro!
			 */
			if (driverName == "DYMO LabelWriter 550 Twin Pro")
			{
				((IRollSelection)printerList[0].PrinterCommunication).SetRollSelection(ERollSelection.Left);

				IPrinter secondPrinter = CreatePrinterInternal(printerName, driverName, commProt, deviceHandle);
				printerList.Add(secondPrinter);
				((IRollSelection)printerList[1].PrinterCommunication).SetRollSelection(ERollSelection.Right);
			}

			return printerList;
		}

		private IPrinter CreatePrinterInternal(string printerName, string driverName, IBLECommunicationsProtocol commProt, object deviceHandle)
		{
			// Bluetooth printers are always created at 300 DPI here.
			int printerDPI = 300;
			IPrinterCommunication printerCommunication = PrinterCommunicationFactory.GetBLEPrinterCommunication(printerName, driverName, commProt);

			IPrinter discoveredPrinter = PrinterFactory.CreatePrinter(printerName, driverName, printerCommunication, printerDPI);
			((IBLEInRange)discoveredPrinter.PrinterCommunication).DeviceHandle = deviceHandle;

			return discoveredPrinter;
		}
		#endregion
	}

	/// <summary>
	/// Common base for discovery agents; it keeps a list of unique found printers and supplies one
	/// virtual printer.
	/// </summary>
	public abstract class BaseDeviceDiscoveryAgent : IDeviceDiscoveryAgent
	{
		private List<IPrinter> _virtualPrinters = null;
		/// <summary>
		/// Gets the type of the discovery.
		/// </summary>
		/// <value>The type of the discovery.</value>
		public abstract EDiscoveryType DiscoveryType { get; }
		/// <summary>
		/// Gets the name of the virtual printer.
		/// </summary>
		protected abstract string VirtualPrinterName { get; }

		/// <summary>
		/// Gets the name of the driver.
		/// </summary>
		public abstract string DriverName { get; }

		/// <summary>
		/// Starts the discovery.
		/// </summary>
		public abstract void StartDiscovery();

		/// <summary>
		/// Ends the discovery.
		/// </summary>
		public abstract void EndDiscovery();

		private EnumerableCollection<IPrinter> _foundPrinters = new EnumerableCollection<IPrinter>();

		/// <summary>
		/// Gets the found printers.
		/// </summary>
		public IEnumerable<IPrinter> FoundPrinters { get { return this._foundPrinters; } }

		public virtual List<IPrinter> VirtualPrinters
		{
			get
			{
				// The virtual printer is created once, on first read, and the same list is
				// returned afterwards.
				if (this._virtualPrinters == null)
				{
					this._virtualPrinters = new List<IPrinter>();
					this._virtualPrinters.Add(PrinterFactory.CreatePrinter(this.VirtualPrinterName, this.DriverName, new DummyPrinterCommunication(), 300));
				}

				return this._virtualPrinters;
			}
		}

		public void Start()
		{
			this.StartDiscovery();
		}

		public void Stop()
		{
			this.EndDiscovery();
		}

		/// <summary>
		/// Occurs when [printer found].
		/// </summary>
		public event EventHandler<IPrinter> PrinterFound;

		/// <summary>
		/// Called when [printer found].
		/// </summary>
		/// <param name="printer">The printer.</param>
		protected virtual void OnPrinterFound(IPrinter printer)
		{
			// Printers are unique by name; a second report with the same name is dropped and
			// raises no event.
			if (this._foundPrinters.Where(p => p.Name.Equals(printer.Name)).Count() == 0)
			{
				this._foundPrinters.Add(printer);
				this.FirePrinterFound(printer);
			}
		}

        protected void FirePrinterFound(IPrinter printer)
        {
			this.PrinterFound?.Invoke(this, printer);
        }

	}

	public sealed class DummyDeviceDiscoveryAgent : IDeviceDiscoveryAgent
	{
		/// <summary>
		/// Gets the type of the discovery.
		/// </summary>
		/// <value>The type of the discovery.</value>
		public EDiscoveryType DiscoveryType { get { return EDiscoveryType.All; } }

		/// <summary>
		/// Gets the found printers.
		/// </summary>
		public IEnumerable<IPrinter> FoundPrinters { get { return null; } }

		public List<IPrinter> VirtualPrinters
		{
			get
			{
				return null;
			}
		}


		public List<Tuple<string, string>> GetListOfDeviceNames()
		{
			List<Tuple<string, string>> returnList = new List<Tuple<string, string>>();

			returnList.Add(new Tuple<string, string>("DYMO LabelWriter 4XL Test 1", "DYMO LabelWriter 4XL"));
			returnList.Add(new Tuple<string, string>("DYMO LabelWriter MLS Test 2", "DYMO MLS"));

			return returnList;
		}

		public ICommunicationsProtocol GetNewCommunicationsProtocolInstance()
		{
			return new DummyCommunications();
		}

		/// <summary>
		/// Occurs when [printer found].
		/// </summary>
		public event EventHandler<IPrinter> PrinterFound;

		public void Start()
		{
			throw new NotImplementedException();
		}

		public void Stop()
		{
			throw new NotImplementedException();
		}
	}
}
