using System.Collections.Generic;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX
{
    /// <summary>
    /// A table of a database or file with the mappings that turn its rows into label texts.
    /// </summary>
    public interface IDataSource
    {
        string Name { get; }
        string ProviderName { get; }
        string ConnectionString { get; }
        string TableName { get; }
        IEnumerable<IDataMapping> DataMappings { get; }
        IEnumerable<ITextRecord> GetData();
        IEnumerable<ITextRecord> GetData(IEnumerable<ITextRecord> sourceDataSubset);
    }
}
