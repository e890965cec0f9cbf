namespace DYMO.CALROREX.MergePrint
{
	using System.Collections.Generic;
    using DYMO.CALROREX.Runtime;
    using DYMO.WPFCommon.DataSourceClasses;

    /// <summary>
    /// Defines extended data source for Merge Print module
    /// </summary>
    public class DataSource : DYMO.CALROREX.DataSource, IDataSource, DYMO.CALROREX.IDataSource
    {
        /// <summary>
        /// These tags are written after the base fields, inside the same parent element.
        /// </summary>
        private const string LabelFileNameTag = "LabelFileName";
        private const string LabelLayoutNameTag = "LabelLayoutName";
        private readonly string _labelFileName;
        /// <summary>
        /// The parsed label is kept in memory only. It is neither saved nor restored, so after
        /// deserialization it is null.
        /// </summary>
        private readonly Label _label;
        private readonly string _labelLayoutName;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="labelFileName">label file name</param>
        /// <param name="labelLayoutName">label layout name</param>
        /// <param name="label">parsed label</param>
        /// <param name="name">data source name</param>
        /// <param name="providerName">provider name</param>
        /// <param name="connectionString">data source connection string</param>
        /// <param name="tableName">choosen table name</param>
        /// <param name="dataMappings">field mappings</param>
        public DataSource(string labelFileName, string labelLayoutName, Label label, string name, string providerName,
            string connectionString, string tableName, IEnumerable<IDataMapping> dataMappings)
            : base(name, providerName, connectionString, tableName, dataMappings)
        {
            _labelFileName = labelFileName;
            _labelLayoutName = labelLayoutName;
            _label = label;
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="retriever"><see cref="XmlRetriever"/></param>
        public DataSource(XmlRetriever retriever)
            : base(retriever)
        {
            // A default of null lets files that were saved without these elements still load.
            _labelFileName = retriever.AsString(LabelFileNameTag, null);
            _labelLayoutName = retriever.AsString(LabelLayoutNameTag, null);
        }

        /// <summary>
        /// Serialization to xml
        /// </summary>
        /// <param name="composer"><see cref="XmlComposer"/></param>
        public new void Save(XmlComposer composer)
        {
            base.Save(composer);
            composer.Add(LabelFileNameTag, _labelFileName);
            composer.Add(LabelLayoutNameTag, _labelLayoutName);
        }

        /// <summary>
        /// Gets the label file name
        /// </summary>
        public string LabelFileName { get { return _labelFileName; } }

        /// <summary>
        /// Gets the parsed label
        /// </summary>
        public Label Label { get { return _label; } }

        /// <summary>
        /// Gets the label layout name
        /// </summary>
        public string LabelLayoutName { get { return _labelLayoutName; } }
    }
}
