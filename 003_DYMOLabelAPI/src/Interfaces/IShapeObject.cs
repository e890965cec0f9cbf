/*
 * Contract for a shape-based label object whose outline is picked by a shape type.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.Enums;

namespace DYMO.LabelAPI.Interfaces
{
    public interface IShapeObject : IBaseShapeObject
    {
        #region Properties

        EShapeType ShapeType { get; set; }

        #endregion
    }
}
