using System.Collections.Generic;
using DYMO.CrossPlatform.Common.Enums;
using System;
using System.Threading.Tasks;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
	/// <summary>
	/// encapsulates a printer type
	/// </summary>
	public interface IPrinter : IComparable, IDisposable
	{
		/// <summary>
		/// The user-friendly name of this printer
		/// </summary>
		string Name { get; }
		
		/// <summary>
		/// This is the print driver name
		/// </summary>
		string DriverName { get; }
		
		/// <summary>
		/// Tells what family this printer belongs to.
		/// </summary>
		EPrinterFamily PrinterFamily { get; }

		/// <summary>
		/// Returns the currently active resolution
		/// </summary>
		IResolution Resolution { get; }

		/// <summary>
		/// The supported resolutions for this printer
		/// </summary>
		IEnumerable<IResolution> SupportedResolutions { get; }

        /// <summary>
        /// Whether this printer is the active one; see ActivateCurrentPrinter and
        /// DeactivateCurrentPrinter.
        /// </summary>
        bool Active { get; set; }

        /// <summary>
        /// Link used for activating and deactivating the device.
        /// </summary>
        IPrinterCommunication PrinterCommunication { get; }

		/// <summary>
		/// Calls the underluing print driver to print the given label
		/// </summary>
		Task Print(ILabel<ILayoutManager> label, PrintParameters param);

        /// <summary>
        /// Calls the underluing print driver to print the given set of labels as a batch
        /// </summary>
        Task Print(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters param);

        /// <summary>
        /// Returns the length of the smallest paper type supported by this printer
        /// </summary>
        float MinimumLabelLength { get; }

        /// <summary>
        /// setQueueFromNewLPS defaults to false; the same flag exists on
        /// IPrinterCommunication.Activate.
        /// </summary>
        void ActivateCurrentPrinter(bool setQueueFromNewLPS = false);

        /// <summary>
        /// Counterpart of ActivateCurrentPrinter.
        /// </summary>
        void DeactivateCurrentPrinter();

		/// <summary>
		/// Returns true if this is a 5 Series printer that has an autocutter mounted
		/// </summary>
		bool IsAutoCutterSupported();
	}
}
