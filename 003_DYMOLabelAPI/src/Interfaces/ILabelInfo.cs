using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
	/// <summary>
	/// Interface for Label Information which is meant to serve as an easily accessible reference for
	/// the various attributes of a label. This efficiently serves as a lookup table when it comes to
	/// collecting information about a label
	/// </summary>
    public interface ILabelInfo<out T> : IDYMOCloneable where T : IPaperInfo
    {
		#region Properties

		/// <summary>
		/// Unique label name
		/// </summary>
		string Name { get; }

        /// <summary>
        /// the logical length of this consumable for use with legacy PCs
        /// </summary>
        string D1Width { get; }

        /// <summary>
        /// the logical length of this consumable for use with legacy PCs in metric
        /// </summary>
        string D1WidthMetric { get; }

		/// <summary>
		/// the name in the base resource file to use for a label menu
		/// </summary>
		string GroupName { get; }

        /// <summary>
        /// the name in the base resource file to use for a label menu for the metric version.
        /// </summary>
        string GroupNameMetric { get; }

		/// <summary>
		/// a sanitized form of the Name for use in resources
		/// </summary>
		string DisplayName { get; }

        /// <summary>
        /// A long string naming the consumable including type, dimensions and color
        /// </summary>
        string LongName { get; }

        /// <summary>
        /// Which measurement type this object is reporting its size in
        /// </summary>
        EMeasurementType MeasurementType { get; set; }
        
        /// <summary>
		/// contains paper specific information
		/// </summary>
		T PaperInfo { get; }

		/// <summary>
		/// the background color for the label
		/// </summary>
		DYMOColor BackgroundColor { get; }

		/// <summary>
		/// the background image for the label
		/// </summary>
		string BackgroundImage { get; }

		/// <summary>
		/// the foreground color for the label
		/// </summary>
		DYMOColor ForegroundColor { get; }

        /// <summary>
        /// Assert whether this label can be a drop-in replacement for another label.
        /// </summary>
        /// <returns>
        /// True if this material can be dropped into printers expecting the other material.
        /// For example, polyester may be dropped in for paper because the print head temperatures and speeds are the same
        /// 
        /// It should not be possible to assert that a material is compatible will itself.
        /// </returns>
        bool IsCompatibleWith(ILabelInfo<IPaperInfo> other);

        /// <summary>
        /// The type of material (Polyester, Paper, etc.)
        /// </summary>
        string Material { get; }

        /// <summary>
        /// The SKU number of this label as listed on the dymo globalsearch web page
        /// </summary>
        string SKU { get; }

        /// <summary>
        /// The region for which the label is designed.
        /// </summary>
        EDYMO_Region Region { get; }

        /// <summary>
        /// Search terms that could be passed to a search engine which should be
        /// satisfied by this label.
        /// </summary>
        string SearchTerms { get; }

        /// <summary>
        /// Converts a label from RGB to grayscale.
        /// </summary>
        float[] ColorMatrix { get; }

        /// <summary>
        /// The driver within the printer that should be used to print this label
        /// </summary>
        string DriverName { get; }

		#endregion
	}
}
