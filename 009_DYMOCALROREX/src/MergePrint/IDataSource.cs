using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.MergePrint
{
    /// <summary>
    /// A merge print data source: the data source with the label it prints.
    /// </summary>
    public interface IDataSource : DYMO.CALROREX.IDataSource
    {
        string LabelFileName { get; }
        Label Label { get; }
        string LabelLayoutName { get; }
    }
}
