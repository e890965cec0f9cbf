/*
 * Builds label descriptions either from an XML element or from explicit values. The XML
 * constructor reads required attributes, resolves the paper through PaperInfoFactory, turns
 * resource keys into localized strings through four shared ResourceManagers, and looks up a named
 * color matrix by reflection. The static constructor creates those managers once per closed
 * generic type, before any instance is built. Cloning does not copy fields: it fetches the
 * factory's label by name and driver and carries over only the measurement type.
 */
namespace DYMO.LabelAPI
{
	using System;
	using System.Reflection;
	using System.Resources;
	using System.Xml.Linq;

	using DYMO.CrossPlatform.Common.Interfaces;
	using DYMO.LabelAPI.Interfaces;

	public class BaseLabelInfo<T> : BaseBaseLabelInfo<T>, ILabelInfo<T>, IDYMOCloneable where T : IPaperInfo
	{
		/// <summary>
		/// Shared by every instance of the same T and filled by the static constructor, so the XML
		/// constructor can read through them without setup.
		/// </summary>
		private static ResourceManager _materialsLoc = null;
		private static ResourceManager _englishNameLoc = null;
		private static ResourceManager _skusLoc = null;
		private static ResourceManager _translatedSkusLoc = null;

		private bool InDeserialize { get; set; }

		public object Clone()
		{
			return this.CloneHelper();
		}

		protected virtual object CloneHelper()
		{
			// The clone is a fresh lookup keyed on Name and DriverName, so every field except
			// MeasurementType comes from the factory's instance, not from this one.
			ILabelInfo<IPaperInfo> retLI = LabelInfoFactory.GetLabelInfoByNameForPrinter(this.Name, this.DriverName);
			retLI.MeasurementType = this.MeasurementType;

			return retLI;
		}

		static BaseLabelInfo()
		{
			Assembly thisAssembly = typeof(BaseLabelInfo<T>).Assembly;
			_materialsLoc = new ResourceManager("DYMO.LabelAPI.Resources.Localization.MaterialsLoc", thisAssembly);
			_englishNameLoc = new ResourceManager("DYMO.LabelAPI.Resources.Localization.EnglishNameLoc", thisAssembly);
			_skusLoc = new ResourceManager("DYMO.LabelAPI.Resources.Localization.SKUsLoc", thisAssembly);
			_translatedSkusLoc = new ResourceManager("DYMO.LabelAPI.Resources.Localization.TranslatedSKUsLoc", thisAssembly);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseLabelInfo&lt;T&gt;" /> class.
		/// </summary>
		/// <param name="element">The element.</param>
		public BaseLabelInfo(XElement element)
		{
			// Name, PaperName, BackgroundColor, ForegroundColor, SKU, Material and Region are read
			// with .Value directly, so a missing one throws NullReferenceException.
			this.Name = element.Attribute("Name").Value;
			string paperName = element.Attribute("PaperName").Value;
			// The cast throws InvalidCastException when the named paper is not a T, such as
			// die-cut paper named on a continuous label.
			this.PaperInfo = (T)PaperInfoFactory.GetPaperInfoByName(paperName);
			this.BackgroundColor = DYMOColor.FromHex(element.Attribute("BackgroundColor").Value);
			this.ForegroundColor = DYMOColor.FromHex(element.Attribute("ForegroundColor").Value);
			this.SKU = element.Attribute("SKU").Value;
			string Material = element.Attribute("Material").Value;
			// The Material attribute is a resource key; the localized text from it is what gets
			// stored.
			this.Material = _materialsLoc.GetString(Material);

			// Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
			// not an EDYMO_Region member.
			this.Region = (EDYMO_Region)Enum.Parse(typeof(EDYMO_Region), element.Attribute("Region").Value);

			if (element.Attribute("SearchTerms") != null)
			{
				this.SearchTerms = element.Attribute("SearchTerms").Value;
			}

			// Optional attributes leave their property null when absent. Both EnglishName and
			// MetricName resolve through the same English-name resource table.
			if (element.Attribute("EnglishName") != null)
			{
				string nameID = element.Attribute("EnglishName").Value;
				this.EnglishName = _englishNameLoc.GetString(nameID);
			}

			if (element.Attribute("MetricName") != null)
			{
				string nameID = element.Attribute("MetricName").Value;
				this.MetricName = _englishNameLoc.GetString(nameID);
			}

			if (element.Attribute("LongName") != null)
			{
				string longNameID = element.Attribute("LongName").Value;
				this.LongName = _skusLoc.GetString(longNameID);
			}

			if (element.Attribute("BackgroundImage") != null)
			{
				this.BackgroundImage = element.Attribute("BackgroundImage").Value;
			}

			if (element.Attribute("GroupName") != null)
			{
				string groupNameID = element.Attribute("GroupName").Value;
				this.GroupName = _skusLoc.GetString(groupNameID);
			}

			if (element.Attribute("GroupNameMetric") != null)
			{
				string GroupNameMetricID = element.Attribute("GroupNameMetric").Value;
				this.GroupNameMetric = _skusLoc.GetString(GroupNameMetricID);
			}

			if (element.Attribute("D1Width") != null)
			{
				string D1WidthID = element.Attribute("D1Width").Value;
				this.D1Width = _translatedSkusLoc.GetString(D1WidthID);
			}

			if (element.Attribute("D1WidthMetric") != null)
			{
				string D1WidthMetricID = element.Attribute("D1WidthMetric").Value;
				this.D1WidthMetric = _translatedSkusLoc.GetString(D1WidthMetricID);
			}

			if (element.Attribute("ColorMatrix") != null)
			{
				string cmRaw = element.Attribute("ColorMatrix").Value;

				// The attribute names a field declared on DYMOColorFilters; the name must match
				// exactly, and GetValue(null) reads it as a static field. When the attribute is
				// absent, ColorMatrix stays null, because this constructor does not chain to the
				// parameterless one.
				FieldInfo clrMtx = typeof(DYMOColorFilters).GetTypeInfo().GetDeclaredField(cmRaw);

				if (clrMtx != null)
				{
					this.ColorMatrix = (float[])clrMtx.GetValue(null);
				}
				else
				{
					throw new ArgumentException(string.Format("ColorMatrix must be set on all labels in skus.xml. Please set for label with name {0}", this.Name));
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseLabelInfo&lt;T&gt;" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="paperInfo">The paper.</param>
		public BaseLabelInfo(string name, T paperInfo)
			: this(name, paperInfo, DYMOColor.White, DYMOColor.Black)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseLabelInfo&lt;T&gt;" /> class.
		/// </summary>
		public BaseLabelInfo()
		{
			// Only constructors that reach this one start with the identity matrix; the XML
			// constructor does not.
			this.ColorMatrix = DYMOColorFilters.IDENTITY;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseLabelInfo&lt;T&gt;" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="paperInfo">The paper.</param>
		/// <param name="backgroundColor">Color of the background.</param>
		/// <param name="foregroundColor">Color of the foreground.</param>
		public BaseLabelInfo(string name, T paperInfo, DYMOColor backgroundColor, DYMOColor foregroundColor)
			: this()
		{
			// The identity ColorMatrix is already set by this(), so only these four values differ
			// per label.
			this.Name = name;
			this.PaperInfo = paperInfo;
			this.BackgroundColor = backgroundColor;
			this.ForegroundColor = foregroundColor;
		}
	}
}
