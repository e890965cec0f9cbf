/*
 * Contract for a shape-based label object whose look is chosen by a line type.
 */
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    public interface ILineObject : IBaseShapeObject
    {
        #region Properties

        ELineType LineType { get; set; }

        #endregion
    }
}
