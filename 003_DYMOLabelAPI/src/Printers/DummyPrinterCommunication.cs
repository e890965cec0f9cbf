/*
 * Provides printer communications that do nothing. Activation and deactivation return completed
 * tasks, and Dispose is empty. The twin-turbo variant reports the roll fixed in its constructor
 * and rejects SetRollSelection.
 */
using System.Threading.Tasks;
namespace DYMO.LabelAPI.Printers
{
    using DYMO.CrossPlatform.Common.Interfaces;
    using DYMO.LabelAPI.Public.Interfaces;
    using System;

    public class DummyPrinterCommunication : IPrinterCommunication
    {
        public Task Activate(bool setQueueFromNewLPS = false)
        {
            return Task.CompletedTask;
        }

        public Task Deactivate()
        {
            return Task.CompletedTask;
        }

        public void Dispose()
        {
        }
    }

    public class DummyTwinTurboPrinterCommunication : DummyPrinterCommunication, IRollSelection
    {
        public DummyTwinTurboPrinterCommunication(ERollSelection selection)
        {
            RollSelection = selection;
        }

        public ERollSelection RollSelection { get; set; }

        /// <summary>
        /// Only the RollSelection setter can change the roll, because this method always throws.
        /// </summary>
        public void SetRollSelection(ERollSelection roll)
        {
            throw new NotSupportedException();
        }
    }
}
