namespace DYMO.LabelAPI.Printers
{
    using DYMO.CrossPlatform.Common.Interfaces;
    using DYMO.LabelAPI.Public.Interfaces;
    using System;

    /// <summary>
    /// Does nothing on activate, deactivate or dispose.
    /// </summary>
    public class DummyPrinterCommunication : IPrinterCommunication
    {
        public void Activate(bool setQueueFromNewLPS = false)
        {
        }

        public void Deactivate()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The roll is fixed at construction; the setter works, but SetRollSelection always throws
    /// NotSupportedException.
    /// </summary>
    public class DummyTwinTurboPrinterCommunication : DummyPrinterCommunication, IRollSelection
    {
        public DummyTwinTurboPrinterCommunication(ERollSelection selection)
        {
            RollSelection = selection;
        }

        public ERollSelection RollSelection { get; set; }

        public void SetRollSelection(ERollSelection roll)
        {
            throw new NotSupportedException();
        }
    }
}
