/*
 * An upgrade step that passes the document through unchanged.
 */
using System.Xml;

namespace DYMO.LabelAPI.Shared.LabelStuff.Upgrades;

internal class v1Tov2 : LabelFileUpgrade
{
    public override XmlDocument UpgradeLabelFile(XmlDocument doc)
    {
        return doc;
    }
}
