namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Holds the data for each toolbox item
    /// </summary>
    public class ToolboxData
    {
        /// <summary>
        /// Gets the toolbox item type
        /// </summary>
        public ToolboxItemType Type { get; private set; }
        /// <summary>
        /// Gets the toolbox item type description
        /// </summary>
        public string TypeDescription { get; private set; }
        /// <summary>
        /// Gets the toolbox item additional data
        /// </summary>
        public string AdditionalData { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolboxData"/> class
        /// </summary>
        /// <param name="type">Toolbox item type</param>
        public ToolboxData(ToolboxItemType type) : this(type, null, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolboxData"/> class
        /// </summary>
        /// <param name="type">Toolbox item type</param>
        /// <param name="desc">Toolbox item type description</param>
        /// <param name="additionalData">Toolbox item additional data</param>
        public ToolboxData(ToolboxItemType type, string desc, string additionalData)
        {
            // Values are set only here; the single-argument constructor leaves description and
            // additional data null.
            Type = type;
            TypeDescription = desc;
            AdditionalData = additionalData;
        }
    }
}
