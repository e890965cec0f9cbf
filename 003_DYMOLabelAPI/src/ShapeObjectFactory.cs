/*
 * Creates ShapeObjects that start as ellipses. Their colors come afterwards from
 * BaseObjectFactory's default SetBaseColors: the stroke and border get the foreground color, and
 * the fill gets foregroundColor.GetTransparent().
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    [DYMOLabelObjectFactoryExport(typeof(ILabelObjectFactory<IShapeObject>))]
    public class ShapeObjectFactory : BaseObjectFactory<IShapeObject>
    {
        protected override IShapeObject GetNewObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            return new ShapeObject(name, layout, EShapeType.Ellipse);
        }
    }
}
