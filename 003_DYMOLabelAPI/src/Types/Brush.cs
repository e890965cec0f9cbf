using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI
{
    public interface IDYMOBrush : IDYMOXMLSerializable
    {
    }

    /// <summary> Base of the brushes that fill shapes, text and backgrounds. </summary>
    public abstract class DYMOBrush : IDYMOBrush
    {
        public abstract void Serialize(XmlWriter writer);

        public abstract void Deserialize(XmlReader reader);
    }
}
