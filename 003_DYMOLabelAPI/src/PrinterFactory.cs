/*
 * Keeps one shared list of printers gathered from the discovery agents that the service locator
 * supplies, and can add virtual printers to that list when it is read. Initialize disposes and
 * clears the current list, then starts each agent. It collects the agent's virtual printers,
 * replays the printers the agent has already found, and subscribes to later finds. It also hooks
 * BLE discovery when that can be created. OnPrinterFound is the one place where printers are
 * accepted and PrinterFound is raised. RefreshPrinters polls the agents again, adds printers with
 * new names, and removes and disposes those that no agent reports any more.
 */
using System;
using System.Collections.Generic;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System.Linq;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.CrossPlatform.Common;

namespace DYMO.LabelAPI
{
	// Instantiates printers defined by registration
	public class PrinterFactory
	{
		private static PrinterFactory _instance;
		private DYMO.CrossPlatform.Common.EnumerableCollection<IPrinter> _printers = new DYMO.CrossPlatform.Common.EnumerableCollection<IPrinter>();
		private DYMO.CrossPlatform.Common.EnumerableCollection<IPrinter> _virtualPrinters = new DYMO.CrossPlatform.Common.EnumerableCollection<IPrinter>();
		private bool _includeVirtualPrinters;

		public event EventHandler<IPrinter> PrinterFound;

		public static PrinterFactory Instance
		{
			get
			{
				if (_instance == null)
					_instance = new PrinterFactory();

				return _instance;
			}
		}

		public bool IncludeVirtualPrinters
		{
			get { return _includeVirtualPrinters; }
			set
			{
				if (value != _includeVirtualPrinters)
				{
					_includeVirtualPrinters = value;
				}
			}
		}
		public DYMO.CrossPlatform.Common.EnumerableCollection<IPrinter> Printers
		{
			get
			{
				if (IncludeVirtualPrinters)
				{
					// Builds a new collection on each read, so callers get a copy here but the
					// live list when virtual printers are excluded.
					var withvirtual = new DYMO.CrossPlatform.Common.EnumerableCollection<IPrinter>(_printers);

					foreach (var vp in _virtualPrinters)
					{
						// A virtual printer is added only if no real printer shares its family, so
						// a found device of family X hides the virtual X printer.
						if (_printers.FirstOrDefault(p => p.PrinterFamily == vp.PrinterFamily) == null)
							withvirtual.Add(vp);
					}
					return withvirtual;
				}
				return _printers;
			}
		}

		// Create printer for given deviceName
		public static IPrinter CreatePrinter(string deviceName, string driverName, IPrinterCommunication printerCommunication, int printerDPI = 300)
		{
			return new Printer(deviceName, driverName, printerCommunication, printerDPI);
		}

		// Populate Printers list using printer Finders defined by registration
		public void Initialize()
		{
			_virtualPrinters.Clear();

            // Printers from an earlier Initialize are disposed before the list is emptied, which
            // releases them as well as forgetting them.
            _printers.ToList().ForEach(p => p.Dispose());
            _printers.Clear();

			foreach (var agent in ServiceLocator.Instance.CreateMany<IDeviceDiscoveryAgent>())
			{
				if (agent.Value != null)
					agent.Value.Start();

				foreach (var vp in agent.Value.VirtualPrinters)
				{
					_virtualPrinters.Add(vp);
				}

				foreach (var fp in agent.Value.FoundPrinters)
				{
					// Replays printers the agent found before this subscription, so none are
					// missed.
					OnPrinterFound(this, fp);
				}

				// Removing the handler first keeps one subscription per agent instance across
				// repeated calls.
				agent.Value.PrinterFound -= OnPrinterFound;
				agent.Value.PrinterFound += OnPrinterFound;
			}

            IBLEDiscovery bleDiscovery = null;

            try
            {
                // An InvalidOperationException is read as no BLE discovery being available, and
                // bleDiscovery stays null.
                bleDiscovery = ServiceLocator.Instance.CreateTypeFromInterface<IBLEDiscovery>();
            }
            catch (InvalidOperationException) { }

            if (bleDiscovery != null)
            {
                bleDiscovery.PrinterFound += (o, p) =>
                {
                    OnPrinterFound(this, p);
                };
            }
        }

        void OnPrinterFound(object sender, IPrinter e)
		{
			// Any existing printer with the same driver name whose communication is not IPrint
			// blocks the new printer outright.
			if (_printers.Where(p => p.DriverName == e.DriverName && !(p.PrinterCommunication is IPrint)).Count() == 0)
			{
				if (_printers.FirstOrDefault(p => p.Name == e.Name) == null)
				{
					_printers.Add(e);

					if (PrinterFound != null)
						PrinterFound(this, e);
				}
				else
				{
					// A second printer with the same name is kept only if it supports roll
					// selection and no same-named printer has the same RollSelection. For example,
					// one device's two rolls give two entries.
					var newTwinTurboPrinter = e.PrinterCommunication as IRollSelection;

					if (newTwinTurboPrinter != null)
					{
						if (_printers.Where(w => w.Name == e.Name)
								   .Select(s => s.PrinterCommunication as IRollSelection)
								   .ToList()
								   .FirstOrDefault(f => f != null && f.RollSelection == newTwinTurboPrinter.RollSelection) == null)
						{
							_printers.Add(e);

							if (PrinterFound != null)
								PrinterFound(this, e);
						}
					}
				}

				// A printer that passed the driver check but was not added is disposed, so the
				// list owns every printer it holds.
				if (!_printers.Contains(e))
					e.Dispose();
			}
		}
        public void RefreshPrinters()
        {            
            var previousprinters = _printers.Select(p => p.Name).ToList();
            var foundPrinters = new List<string>();

            foreach (var agent in ServiceLocator.Instance.CreateMany<IDeviceDiscoveryAgent>())
            {
                if (agent.Value != null)
                    agent.Value.Start();

                // Recomputed for each agent, so printers added by an earlier agent in this loop
                // are not offered again.
                var currentprinters = _printers.Select(p => p.Name).ToList();

                foreach (var fp in agent.Value.FoundPrinters.Where(w => !currentprinters.Contains(w.Name)))
                {
                    OnPrinterFound(this, fp);
                }

                // Every name an agent reports counts as present, even if OnPrinterFound rejected
                // that printer.
                foundPrinters.AddRange(agent.Value.FoundPrinters.Select(s => s.Name));

                agent.Value.PrinterFound -= OnPrinterFound;
                agent.Value.PrinterFound += OnPrinterFound;
                if (agent.Value != null)
                    agent.Value.Stop();
            }

            // With previous names [A, B] and found names [A], B is removed and disposed. Only the
            // first printer with that name is removed.
            foreach (var item in previousprinters.Where(s => !foundPrinters.Contains(s)).ToList())
            {
                var printer = _printers.FirstOrDefault(f => f.Name == item);
                if (printer != null)
                {
                    _printers.Remove(printer);
                    printer.Dispose();
                }
            }
        }
    }
}
