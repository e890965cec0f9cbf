using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Events
{
    /// <summary>
    /// Event that occurs when RollStatusUpdate event is received from printer and
    /// there is mismatch between label in printer and CALROREX selected consumable
    /// </summary>
    public class ConsumableInPrinterChangedEvent : ServiceImplementations.EventService.DYMOEvent<ConsumableInPrinterChangedArgs>
    {
    }

    /// <summary>
    /// A struct, so default leaves all three fields null. Each by-value pass copies the fields, so
    /// edits to a copy stay local.
    /// </summary>
    public struct ConsumableInPrinterChangedArgs
    {
        public ILabelInfo<IPaperInfo> NewConsumable;
        public ILabelInfo<IPaperInfo> LastKnownConsumable;
        public string SkuNumber;

        public ConsumableInPrinterChangedArgs(ILabelInfo<IPaperInfo> newConsumable, ILabelInfo<IPaperInfo> lastKnown, string skuNumber)
        {
            this.NewConsumable = newConsumable;
            this.LastKnownConsumable = lastKnown;
            this.SkuNumber = skuNumber;
        }
    }
}
