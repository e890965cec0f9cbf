
namespace DYMO.LabelAPI.Public.Interfaces
{
    /// <summary>
    /// for encapsulating roll selection for printers with multiple rolls installed
    /// </summary>
    public interface IRollSelection
    {
        /// <summary>
        /// Currently selected roll; change it with SetRollSelection.
        /// </summary>
        ERollSelection RollSelection { get; }

        void SetRollSelection(ERollSelection roll);
    }
}
