/*
 * Base for label-file upgrade steps, each taking an XmlDocument and returning the upgraded one;
 * FileHelper is fetched from the ServiceLocator on first use and cached.
 */
using System.Xml;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.LabelAPI.Shared.LabelStuff.Upgrades;

internal abstract class LabelFileUpgrade
{
    private IFileHelper _fileHelper;

    protected IFileHelper FileHelper => _fileHelper ??= ServiceLocator.Instance.CreateTypeFromInterface<IFileHelper>();

    public abstract XmlDocument UpgradeLabelFile(XmlDocument doc);
}
