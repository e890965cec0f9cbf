using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Public.Interfaces
{
	/// <summary>
	/// Media types reported by the printer, numbered 0 to 5.
	/// </summary>
	public enum ED1ConsumableIndication
	{
		MediaType0 = 0,
		MediaType1 = 1,
		MediaType2 = 2,
		MediaType3 = 3,
		MediaType4 = 4,
		MediaType5 = 5,
	}

	/// <summary>
	/// Receives the newly detected consumable, the last one that was known and the SKU read from the printer.
	/// </summary>
	public delegate void ConsumableChangedDelegate(ILabelInfo<IPaperInfo> newConsumable, ILabelInfo<IPaperInfo> lastKnown, string skuNumber);

    /// <summary>
    /// Reports the label stock in the printer and raises an event when it changes.
    /// </summary>
    public interface IConsumableDetection
    {
		event ConsumableChangedDelegate ConsumableChanged;
        ILabelInfo<IPaperInfo> CurrentConsumable { get; }
    }
}
