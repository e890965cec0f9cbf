/*
 * Helpers to get the current consumable and to refresh the printer status.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface ISDKHelperMethods
    {
        ILabelInfo<IPaperInfo> GetCurrentConsumable();
        void RefreshPrinterStatus();
    }
}
