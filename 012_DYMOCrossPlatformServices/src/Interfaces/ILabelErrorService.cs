using System.Collections.Generic;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    /// <summary>
    /// Callers need not track whether scanning is running, because a repeated Start or Stop has no
    /// effect.
    /// </summary>
    public interface ILabelErrorService : IDYMOService
    {
        /// <summary>
        /// A collection of errors held by the label error service
        /// </summary>
        List<LabelObjectError> LastErrorSet { get; }

        /// <summary>
        /// Start scanning for errors. Starting the scan while scanning already has no effect.
        /// </summary>
        void StartScanning();

        /// <summary>
        /// Stop scanning for errors. Stopping while not scanning has no effect.
        /// </summary>
        void StopScanning();
    }
}
