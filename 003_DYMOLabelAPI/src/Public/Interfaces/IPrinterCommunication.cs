using DYMO.LabelAPI.Interfaces;
using System;

namespace DYMO.LabelAPI.Public.Interfaces
{
    /// <summary>
    /// Activates or deactivates the link to the device and is disposable.
    /// </summary>
    public interface IPrinterCommunication : IDisposable
    {
        void Activate(bool setQueueFromNewLPS = false);

        void Deactivate();
    }
}
