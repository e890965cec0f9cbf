/*
 * An upgrade step that returns its input document unchanged.
 */
using System.Xml;

namespace DYMO.LabelAPI.Shared.LabelStuff.Upgrades;

internal class VersionCheck : LabelFileUpgrade
{
    public override XmlDocument UpgradeLabelFile(XmlDocument doc)
    {
        return doc;
    }
}
