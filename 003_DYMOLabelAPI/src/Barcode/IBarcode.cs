using System.Threading.Tasks;

namespace DYMO.LabelAPI.Barcode
{
    /// <summary>
    /// A managed barcode encoder: validates data, measures and draws the symbol.
    /// </summary>
    public interface IBarcode
    {
        BarcodeError Validate(string data);
        Task Draw(BarcodeDrawingParameters prms);
        Task<DYMOSize> GetDesiredSize(BarcodeDrawingParameters prms);
    }
}
