using System;
using DYMO.CrossPlatform.Common.Interfaces;
using System.Xml;

namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>
    /// A label design; T is covariant, so an ILabel of a derived layout manager can be used where
    /// ILabel&lt;ILayoutManager&gt; is expected.
    /// </summary>
    public interface ILabel<out T> : IDYMOCloneable, ISupportsBorder, IDYMOXMLSerializable, IComparable where T:  ILayoutManager
    {
		#region Properties

        /// <summary>
        /// The label's layout manager.
        /// </summary>
		T LayoutManager { get; }

        /// <summary>
        /// A simple description of the Label.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// The complete label size in inches.
        /// </summary>
		DYMOSize LabelSize { get; }

        /// <summary>
        /// Bounding rectangle for overall label layout.
        /// </summary>
        DYMORect LayoutBounds { get; }

        /// <summary>
        /// The label orientation.
        /// </summary>
        ELabelOrientation Orientation { get; set; }

        /// <summary>
        /// The PaperInfo of the loaded label. This can tell you about the Material and length and such
        /// </summary>
        IPaperInfo PaperInfo { get; }

        /// <summary>
        /// This provides an interface for checking and setting label information on the fly.
        /// </summary>
        ILabelInfo<IPaperInfo> LabelInfo { get; set; }

		#endregion

		/// <summary>
		/// Event to be raised when a label changes.
		/// </summary>
		event EventHandler<LabelChangedEventArgs> LabelChanged;

		/// <summary>
		/// Save the label to an XmlWriter
		/// </summary>
		bool Save(XmlWriter SaveTo);

		/// <summary>
		/// Save it to a path
		/// </summary>
		bool Save(string SavePath);
    }
}
