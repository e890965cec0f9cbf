using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Shared.LabelStuff.Nodes
{
    /// <summary>
    /// A node of a desktop-designer label file that becomes one label object.
    /// </summary>
    internal interface IDLSLabelObjectNode
    {
        ILabelObject CreateLabelObject();
    }
}
