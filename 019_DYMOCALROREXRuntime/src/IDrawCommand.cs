/*
 * Contract for one drawable shape: its geometry, whether it can be filled, its dash style, and how
 * it writes itself through an XmlComposer.
 */
using System.Windows.Media;

namespace DYMO.CALROREX.Runtime
{
    public interface IDrawCommand
    {
        Geometry GetGeometry();

        bool IsFillSupported { get; }

        DashStyle DashStyle { get; }

        void Save(XmlComposer composer);
    }
}
