/*
 * Disposable link to a printer, with asynchronous activation and deactivation.
 */
using DYMO.LabelAPI.Interfaces;
using System;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface IPrinterCommunication : IDisposable
    {
        Task Activate(bool setQueueFromNewLPS = false);

        Task Deactivate();
    }
}
