/*
 * Creates horizontal LineObjects. Because SetBaseColors is not overridden, the base version gives
 * the stroke and border the foreground color and the fill a transparent version of it.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    [DYMOLabelObjectFactoryExport(typeof(ILabelObjectFactory<ILineObject>))]
    public class LineObjectFactory : BaseObjectFactory<ILineObject>
    {
        protected override ILineObject GetNewObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            return new LineObject(name, layout, ELineType.Horizontal);
        }
    }
}
