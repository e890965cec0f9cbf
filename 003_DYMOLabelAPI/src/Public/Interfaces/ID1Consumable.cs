/*
 * Contract exposing the current label consumable and an event carrying consumable info.
 */
using DYMO.LabelAPI.Interfaces;
using System;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface ID1Consumable
    {
        ILabelInfo<IPaperInfo> CurrentConsumable { get; }

        /// <summary>
        /// The event payload is the label info itself, not an EventArgs subclass.
        /// </summary>
        event EventHandler<ILabelInfo<IPaperInfo>> ConsumableChanged;
    }
}
