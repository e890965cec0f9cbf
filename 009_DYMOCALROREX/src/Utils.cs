/*
 * Collects helpers for a WPF label-printing app: giving command shortcuts display text,
 * translating label terms and country names read from embedded XML, choosing which label to open
 * for a printer, drawing a text strip over a control, and a dialog that picks a layout for merge
 * printing. LabelDictionary and Locations each read their XML once, when their static Default
 * instance is built, and resolve names for a culture through Tools.GetCultureSpecificName.
 * LabelSelection walks a fixed chain of fallbacks, from the last used file through templates to
 * empty label types, and throws only when the chain is exhausted. The dialog keeps its OK button
 * in step with the chosen tab through UpdateButtons, which its selection, load and radio-click
 * handlers call.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using Microsoft.Win32;
using DYMO.Common;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime;
using Label = DYMO.CALROREX.Runtime.Label;
namespace DYMO.CALROREX
{
	public static class KeyGestureUtils
	{
		/// <summary>
		/// One shared converter, used only to turn a gesture into its text form.
		/// </summary>
		private static readonly TypeConverter _keyGestureConverter = new KeyGestureConverter();

		/// <summary>
		/// A gesture that already has display text is added as is; otherwise a copy is added whose
		/// display text the converter builds from the key and modifiers, so UI that shows the
		/// command's shortcut has text to show.
		/// </summary>
		public static void AddKeyGesture(this RoutedUICommand self, KeyGesture keyGesture)
		{
			if (!string.IsNullOrEmpty(keyGesture.DisplayString))
			{
				self.InputGestures.Add(keyGesture);
			}
			else
			{
				// A KeyGesture's display string is set only through its constructor, so a new
				// gesture is built instead of changing the one passed in.
				self.InputGestures.Add(new KeyGesture(keyGesture.Key, keyGesture.Modifiers, (string)KeyGestureUtils._keyGestureConverter.ConvertTo(null, null, keyGesture, typeof(string))));
			}
		}
	}
}
namespace DYMO.CALROREX
{
	/// <summary>
	/// Each entry maps culture codes to text and has an "en" key; entries are kept sorted by their
	/// English text so the indexer can binary search them.
	/// </summary>
	public class LabelDictionary : IEnumerable<ImmutableDictionary<string, string>>, IEnumerable
	{
		private class EntryComparer : IComparer<ImmutableDictionary<string, string>>
		{
			/// <summary>
			/// Sorting and BinarySearch must both use this comparer, because it reads only the "en"
			/// value; any other ordering would make the search results meaningless.
			/// </summary>
			public int Compare(ImmutableDictionary<string, string> x, ImmutableDictionary<string, string> y)
			{
				return x["en"].CompareTo(y["en"]);
			}
		}

		/// <summary>
		/// Built the first time the class is used, which loads and sorts the whole resource.
		/// </summary>
		public static readonly LabelDictionary Default = new LabelDictionary();

		private readonly List<ImmutableDictionary<string, string>> _sortedEntries;

		/// <summary>
		/// First binary searches by English text and, on a hit, returns that entry's name for the
		/// current culture. If that fails and assumeTextIsEnglish is false, every value in every
		/// language is scanned, so a term already shown in another language still maps to the
		/// current culture. Otherwise the text is returned unchanged, with a warning when it isn't
		/// empty.
		/// </summary>
		public string this[string text, bool assumeTextIsEnglish]
		{
			get
			{
				// The probe entry carries only an "en" key, which is all the comparer reads.
				int index = this._sortedEntries.BinarySearch(new ImmutableDictionary<string, string>(new KeyValuePair<string, string>[]
				{
					new KeyValuePair<string, string>("en", text)
				}), new LabelDictionary.EntryComparer());
				if (index >= 0)
				{
					return Tools.GetCultureSpecificName(this._sortedEntries[index], Settings.Default.CurrentCulture);
				}
				if (!assumeTextIsEnglish)
				{
					// The scan costs entries times languages and returns the first match in
					// English sort order.
					foreach (ImmutableDictionary<string, string> entry in this._sortedEntries)
					{
						foreach (string value in entry.Values)
						{
							if (value == text)
							{
								return Tools.GetCultureSpecificName(entry, Settings.Default.CurrentCulture);
							}
						}
					}
				}
				if (!string.IsNullOrEmpty(text))
				{
					Trace.TraceWarning("LabelDictionary: the term '{0}' is not found in the dict", new object[]
					{
						text
					});
				}
				// Callers always get a string back; unknown or empty text passes through as is.
				return text;
			}
		}

		/// <summary>
		/// Setting XmlResolver to null stops external resources from being resolved while loading;
		/// PreserveWhitespace keeps whitespace nodes in the loaded tree.
		/// </summary>
		internal LabelDictionary()
		{
			this._sortedEntries = new List<ImmutableDictionary<string, string>>();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.PreserveWhitespace = true;
			xmlDocument.Load(App.GetResourceStream("LabelTemplates/LabelDictionary.xml").Stream);
			this.LoadFromXml(xmlDocument);
		}

		/// <summary>
		/// Every /Dictionary/Entry element becomes one entry. The single sort after loading is what
		/// the indexer's BinarySearch depends on; entries sharing English text are all kept, and
		/// the search may land on any of them.
		/// </summary>
		private void LoadFromXml(XmlNode doc)
		{
			foreach (XmlElement xmlElement in doc.SelectNodes("/Dictionary/Entry"))
			{
				this._sortedEntries.Add(LabelInfo.GetNames(xmlElement));
			}
			this._sortedEntries.Sort(new LabelDictionary.EntryComparer());
		}

		public IEnumerator<ImmutableDictionary<string, string>> GetEnumerator()
		{
			return this._sortedEntries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
namespace DYMO.CALROREX
{
	internal static class LabelTypeUtils
	{
		/// <summary>
		/// Returns the first label type whose Id equals labelId, or null when none does.
		/// </summary>
		public static LabelType LabelTypeById(this IEnumerable<LabelType> labelTypes, string labelId)
		{
			return labelTypes.FirstOrDefault((LabelType lt) => lt.LabelInfo.Info.Id == labelId);
		}
	}
	internal class LabelSelection
	{
		/// <summary>
		/// Holds the outcome of Select. LabelFileName is filled only when a saved label file was
		/// reopened, and LabelLayoutName carries a layout, template or type name otherwise; Select
		/// passes "" rather than null for the unused one.
		/// </summary>
		internal class Result
		{
			private readonly Label _label;

			private readonly string _labelFileName;

			private readonly string _labelLayoutName;

			private readonly bool _isLabelFile;

			internal bool IsLabelFile
			{
				get
				{
					return this._isLabelFile;
				}
			}

			internal Label Label
			{
				get
				{
					return this._label;
				}
			}

			internal string LabelFileName
			{
				get
				{
					return this._labelFileName;
				}
			}

			internal string LabelLayoutName
			{
				get
				{
					return this._labelLayoutName;
				}
			}

			internal Result(Label label, string labelFileName, string labelLayoutName, bool isLabelFile)
			{
				this._label = label;
				this._labelFileName = labelFileName;
				this._labelLayoutName = labelLayoutName;
				this._isLabelFile = isLabelFile;
			}
		}

		private readonly ICalrorexPrinter _printer;

		private readonly IEnumerable<TemplateInfo> _recentTemplates;

		private readonly IEnumerable<TemplateInfo> _allTemplates;

		private readonly IEnumerable<LabelType> _labelTypes;

		/// <summary>
		/// All four arguments are required; the sequences are stored as given, so each Select
		/// enumerates them again.
		/// </summary>
		internal LabelSelection(ICalrorexPrinter printer, IEnumerable<TemplateInfo> recentTemplates, IEnumerable<TemplateInfo> allTemplates, IEnumerable<LabelType> labelTypes)
		{
			if (printer == null)
			{
				throw new ArgumentNullException("printer");
			}
			if (recentTemplates == null)
			{
				throw new ArgumentNullException("recentTemplates");
			}
			if (allTemplates == null)
			{
				throw new ArgumentNullException("allTemplates");
			}
			if (labelTypes == null)
			{
				throw new ArgumentNullException("labelTypes");
			}
			this._printer = printer;
			this._allTemplates = allTemplates;
			this._recentTemplates = recentTemplates;
			this._labelTypes = labelTypes;
		}

		/// <summary>
		/// Reads the saved file name or the layout file name, depending on IsLastUsedLabelSaved.
		/// Returns None when there is no name, the file is missing, loading throws, or the printer
		/// doesn't support the label's type; each case is traced, so Select can move on to its
		/// fallbacks.
		/// </summary>
		private Option<Label> OpenLastUsedLabel()
		{
			string text = this._printer.IsLastUsedLabelSaved ? this._printer.LastUsedSavedFileName : this._printer.LastUsedLayoutFileName;
			if (string.IsNullOrEmpty(text))
			{
				Trace.TraceInformation("LabelSelection.OpenLastUsedLabel: there is no information about last used file");
				return Option.None<Label>();
			}
			if (!File.Exists(text))
			{
				Trace.TraceWarning("LabelSelection.OpenLastUsedLabel: last used file '{0}' does not exist", new object[]
				{
					text
				});
				return Option.None<Label>();
			}
			try
			{
				Label label = Label.Load(text);
				if (!this._printer.IsLabelTypeSupported(label.Info))
				{
					Trace.TraceWarning("LabelSelection.OpenLastUsedLabel: last used file '{0}' has been loaded but it is '{1}' label that does not supported by '{2}' printer", new object[]
					{
						text,
						label.Info.Id,
						this._printer.Name
					});
					return Option.None<Label>();
				}
				return Option.Some<Label>(label);
			}
			catch (Exception arg)
			{
				Trace.TraceWarning("LabelSelection.OpenLastUsedLabel: unable to load last used file '{0}': {1}", new object[]
				{
					text,
					ExceptionUtils.GetExceptionTraceInfo(arg)
				});
			}
			return Option.None<Label>();
		}

		/// <summary>
		/// Tries in order: the last used label; a template with the wanted label id, recent ones
		/// first; an empty label of that type; any template the printer supports; an empty label of
		/// the first supported type. Throws when none of these yields a label.
		/// </summary>
		internal LabelSelection.Result Select()
		{
			Option<Label> option = this.OpenLastUsedLabel();
			// The id starts as the printer's stored InsertedLabelInfoId and is replaced when the
			// printer reports a label as inserted. Example: stored "A", inserted "B" gives id "B",
			// so a last-used label of type "A" is then passed over.
			string id = this._printer.InsertedLabelInfoId;
			InsertedLabelInfo insertedLabelInfo = this._printer.GetInsertedLabelInfo();
			if (insertedLabelInfo.InsertedKind == InsertedLabelInfo.Kind.Some)
			{
				id = insertedLabelInfo.LabelInfo.Id;
			}
			// Put simply, the last used label is kept unless a label is reported inserted and its
			// id differs.
			if (option.HasValue && ((insertedLabelInfo.InsertedKind == InsertedLabelInfo.Kind.Some && option.Value.Info.Id == id) || insertedLabelInfo.InsertedKind != InsertedLabelInfo.Kind.Some))
			{
				// Depending on the saved flag, either the file name or the layout name is filled;
				// the other is "".
				return new LabelSelection.Result(option.Value, this._printer.IsLastUsedLabelSaved ? this._printer.LastUsedSavedFileName : "", this._printer.IsLastUsedLabelSaved ? "" : this._printer.LastUsedLayoutFileName, this._printer.IsLastUsedLabelSaved);
			}
			if (!string.IsNullOrEmpty(id))
			{
				// Recent templates come before all templates in the concatenation, so a matching
				// recent one wins; templates whose market region L10n.IsIncluded rejects are
				// skipped.
				TemplateInfo templateInfo = (from ti in this._recentTemplates.Concat(this._allTemplates)
				where L10n.IsIncluded(ti.MarketRegion) && ti.LabelTemplate != null && ti.LabelTemplate.Info.Id == id
				select ti).FirstOrDefault<TemplateInfo>();
				if (templateInfo != null)
				{
					// Clone is called on the template, so the result is not the template object
					// held in the template lists.
					return new LabelSelection.Result(templateInfo.LabelTemplate.Clone(), "", templateInfo.TemplateName, false);
				}
				LabelType labelType = this._labelTypes.LabelTypeById(id);
				if (labelType != null)
				{
					return new LabelSelection.Result(LabelTemplateManager.CreateEmptyLabelTemplate(labelType), "", labelType.UserFriendlyName, false);
				}
			}
			TemplateInfo templateInfo2 = (from ti in this._recentTemplates.Concat(this._allTemplates)
			where L10n.IsIncluded(ti.MarketRegion) && ti.LabelTemplate != null && this._printer.IsLabelTypeSupported(ti.LabelTemplate.Info)
			select ti).FirstOrDefault<TemplateInfo>();
			if (templateInfo2 != null)
			{
				return new LabelSelection.Result(templateInfo2.LabelTemplate.Clone(), "", templateInfo2.TemplateName, false);
			}
			LabelType labelType2 = (from lt in this._labelTypes
			where this._printer.IsLabelTypeSupported(lt.LabelInfo.Info)
			select lt).FirstOrDefault<LabelType>();
			if (labelType2 != null)
			{
				return new LabelSelection.Result(LabelTemplateManager.CreateEmptyLabelTemplate(labelType2), "", labelType2.UserFriendlyName, false);
			}
			// Reached only when no template and no label type passes the printer's support check.
			throw new CalrorexException(string.Format("LabelSelection.Select: unable to find any label type supported by the printer '{0}'", this._printer.Name), null);
		}
	}
	/// <summary>
	/// Name is resolved from Names on every read, so it follows the current value of
	/// Settings.Default.CurrentCulture.
	/// </summary>
	public class LocationInfo
	{
		private readonly string _iso3166Code;

		private readonly MarketRegion _marketRegion;

		private readonly ImmutableDictionary<string, string> _names;

		public string Iso3166Code
		{
			get
			{
				return this._iso3166Code;
			}
		}

		public MarketRegion MarketRegion
		{
			get
			{
				return this._marketRegion;
			}
		}

		public ImmutableDictionary<string, string> Names
		{
			get
			{
				return this._names;
			}
		}

		public string Name
		{
			get
			{
				return Tools.GetCultureSpecificName(this._names, Settings.Default.CurrentCulture);
			}
		}

		public LocationInfo(string iso3166Code, MarketRegion marketRegion, ImmutableDictionary<string, string> names)
		{
			this._iso3166Code = iso3166Code;
			this._marketRegion = marketRegion;
			this._names = names;
		}
	}
	/// <summary>
	/// Locations from the embedded resource, keyed by ISO 3166 code.
	/// </summary>
	public class Locations : IEnumerable<LocationInfo>, IEnumerable
	{
		public static Locations Default = new Locations();

		private readonly Dictionary<string, LocationInfo> _locations;

		/// <summary>
		/// An unknown code throws KeyNotFoundException; call Contains first when the code may be
		/// absent.
		/// </summary>
		public LocationInfo this[string isoCode]
		{
			get
			{
				return this._locations[isoCode];
			}
		}

		public bool Contains(string isoCode)
		{
			return this._locations.ContainsKey(isoCode);
		}

		/// <summary>
		/// Sorts a new list of the values by their name in the given culture, using that culture's
		/// CompareInfo, so the order follows that language's collation; the dictionary itself is
		/// left as is.
		/// </summary>
		public IEnumerable<LocationInfo> GetSortedLocations(CultureInfo culture)
		{
			List<LocationInfo> list = new List<LocationInfo>(this._locations.Values);
			list.Sort(delegate(LocationInfo li1, LocationInfo li2)
			{
				return culture.CompareInfo.Compare(Tools.GetCultureSpecificName(li1.Names, culture), Tools.GetCultureSpecificName(li2.Names, culture));
			});
			return list;
		}

		private Locations()
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(App.GetResourceStream("Resources\\Locations.xml").Stream);
			this._locations = Locations.LoadFromXml(xmlDocument);
		}

		/// <summary>
		/// Each Location element must have Iso3166Code, MarketRegion and Names children; a missing
		/// one makes the InnerText read fail. MarketRegion is matched to enum names ignoring case
		/// and an unknown name throws. A repeated code makes Dictionary.Add throw, which fails the
		/// whole load.
		/// </summary>
		private static Dictionary<string, LocationInfo> LoadFromXml(XmlNode doc)
		{
			Dictionary<string, LocationInfo> dictionary = new Dictionary<string, LocationInfo>();
			foreach (XmlElement xmlElement in doc.SelectNodes("/Locations/Location"))
			{
				string text = xmlElement["Iso3166Code"].InnerText;
				MarketRegion marketRegion = (MarketRegion)Enum.Parse(typeof(MarketRegion), xmlElement["MarketRegion"].InnerText, true);
				ImmutableDictionary<string, string> names = LabelInfo.GetNames(xmlElement["Names"]);
				dictionary.Add(text, new LocationInfo(text, marketRegion, names));
			}
			return dictionary;
		}

		public IEnumerator<LocationInfo> GetEnumerator()
		{
			return this._locations.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
	/// <summary>
	/// Draws a text strip along the bottom edge of the element it adorns.
	/// </summary>
	public class LoadingAdorner : Adorner
	{
		/// <summary>
		/// The defaults are built once, when the type is initialized, by parsing hex color strings.
		/// </summary>
		public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Brush), typeof(LoadingAdorner), new PropertyMetadata(new BrushConverter().ConvertFromString("#FFC6E7FF")));

		public static readonly DependencyProperty BorderProperty = DependencyProperty.Register("Border", typeof(Pen), typeof(LoadingAdorner), new UIPropertyMetadata(new Pen(new BrushConverter().ConvertFromString("#FF3275B4") as Brush, 1.0)));

		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(LoadingAdorner), new UIPropertyMetadata(""));

		public static readonly DependencyProperty TextColorProperty = DependencyProperty.Register("TextColor", typeof(Brush), typeof(LoadingAdorner), new UIPropertyMetadata(new BrushConverter().ConvertFromString("#FF208FE7") as Brush));

		public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(LoadingAdorner), new UIPropertyMetadata(10.0));

		public static readonly DependencyProperty TypefaceProperty = DependencyProperty.Register("Typeface", typeof(Typeface), typeof(LoadingAdorner), new UIPropertyMetadata(new Typeface("Verdana")));

		private const string LoadingAdornerBackgroundColor = "#FFC6E7FF";

		private const string LoadingAdornerTextColor = "#FF208FE7";

		private const string LoadingAdornerBorderColor = "#FF3275B4";

		private UIElement _adornedCtrl;

		public Brush Color
		{
			get
			{
				return (Brush)base.GetValue(LoadingAdorner.ColorProperty);
			}
			set
			{
				base.SetValue(LoadingAdorner.ColorProperty, value);
			}
		}

		public Pen Border
		{
			get
			{
				return (Pen)base.GetValue(LoadingAdorner.BorderProperty);
			}
			set
			{
				base.SetValue(LoadingAdorner.BorderProperty, value);
			}
		}

		public string Text
		{
			get
			{
				return (string)base.GetValue(LoadingAdorner.TextProperty);
			}
			set
			{
				base.SetValue(LoadingAdorner.TextProperty, value);
			}
		}

		public Brush TextColor
		{
			get
			{
				return (Brush)base.GetValue(LoadingAdorner.TextColorProperty);
			}
			set
			{
				base.SetValue(LoadingAdorner.TextColorProperty, value);
			}
		}

		public double FontSize
		{
			get
			{
				return (double)base.GetValue(LoadingAdorner.FontSizeProperty);
			}
			set
			{
				base.SetValue(LoadingAdorner.FontSizeProperty, value);
			}
		}

		public Typeface Typeface
		{
			get
			{
				return (Typeface)base.GetValue(LoadingAdorner.TypefaceProperty);
			}
			set
			{
				base.SetValue(LoadingAdorner.TypefaceProperty, value);
			}
		}

		public LoadingAdorner(UIElement adornerElement) : base(adornerElement)
		{
			this._adornedCtrl = adornerElement;
		}

		/// <summary>
		/// Draws nothing unless the element is wider than the text plus 12 and taller than the text
		/// plus 4. Example: element 200x50 and text 80x14 give a strip at (0,32) of 200x18, shrunk
		/// to (1,33) 198x16, with text drawn at (7,35).
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			if (this._adornedCtrl != null)
			{
				FormattedText formattedText = new FormattedText(this.Text, Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, this.Typeface, this.FontSize, this.TextColor);
				if (this._adornedCtrl.RenderSize.Width > formattedText.Width + 12.0 && this._adornedCtrl.RenderSize.Height > formattedText.Height + 4.0)
				{
					Rect rectangle = new Rect(0.0, this._adornedCtrl.RenderSize.Height - (formattedText.Height + 4.0), this._adornedCtrl.RenderSize.Width, formattedText.Height + 4.0);
					rectangle.Inflate(-1.0, -1.0);
					drawingContext.DrawRectangle(this.Color, this.Border, rectangle);
					drawingContext.DrawText(formattedText, new Point(rectangle.Location.X + 6.0, rectangle.Location.Y + 2.0));
				}
			}
			// The base call comes after the strip is drawn.
			base.OnRender(drawingContext);
		}
	}
}
namespace DYMO.CALROREX.MergePrint
{
	public partial class MergePrintChangeLayoutForm : CalrorexDialog, IComponentConnector
	{
		/// <summary>
		/// Filled in by the code that opens the dialog; OKButton_Click and UpdateButtons read the
		/// labels and layout names, and BrowseButton_Click reads Printers.
		/// </summary>
		public static DependencyProperty PrintersProperty = DependencyProperty.Register("Printers", typeof(Printers), typeof(MergePrintChangeLayoutForm), new FrameworkPropertyMetadata());

		public static DependencyProperty SavedLabelsProperty = DependencyProperty.Register("SavedLabels", typeof(IEnumerable<SavedLabelInfo>), typeof(MergePrintChangeLayoutForm), new FrameworkPropertyMetadata());

		public static DependencyProperty RecentTemplatesProperty = DependencyProperty.Register("RecentTemplates", typeof(IEnumerable<TemplateInfo>), typeof(MergePrintChangeLayoutForm), new FrameworkPropertyMetadata());

		public static DependencyProperty AllTemplatesProperty = DependencyProperty.Register("AllTemplates", typeof(IEnumerable<TemplateInfo>), typeof(MergePrintChangeLayoutForm), new FrameworkPropertyMetadata());

		public static DependencyProperty WorkspaceLabelProperty = DependencyProperty.Register("WorkspaceLabel", typeof(Label), typeof(MergePrintChangeLayoutForm), new FrameworkPropertyMetadata());

		public static DependencyProperty WorkspaceLabelLayoutNameProperty = DependencyProperty.Register("WorkspaceLabelLayoutName", typeof(string), typeof(MergePrintChangeLayoutForm), new FrameworkPropertyMetadata());

		public Printers Printers
		{
			get
			{
				return (Printers)base.GetValue(MergePrintChangeLayoutForm.PrintersProperty);
			}
			set
			{
				base.SetValue(MergePrintChangeLayoutForm.PrintersProperty, value);
			}
		}

		public IEnumerable<SavedLabelInfo> SavedLabels
		{
			get
			{
				return (IEnumerable<SavedLabelInfo>)base.GetValue(MergePrintChangeLayoutForm.SavedLabelsProperty);
			}
			set
			{
				base.SetValue(MergePrintChangeLayoutForm.SavedLabelsProperty, value);
			}
		}

		public IEnumerable<TemplateInfo> RecentTemplates
		{
			get
			{
				return (IEnumerable<TemplateInfo>)base.GetValue(MergePrintChangeLayoutForm.RecentTemplatesProperty);
			}
			set
			{
				base.SetValue(MergePrintChangeLayoutForm.RecentTemplatesProperty, value);
			}
		}

		public IEnumerable<TemplateInfo> AllTemplates
		{
			get
			{
				return (IEnumerable<TemplateInfo>)base.GetValue(MergePrintChangeLayoutForm.AllTemplatesProperty);
			}
			set
			{
				base.SetValue(MergePrintChangeLayoutForm.AllTemplatesProperty, value);
			}
		}

		public Label WorkspaceLabel
		{
			get
			{
				return (Label)base.GetValue(MergePrintChangeLayoutForm.WorkspaceLabelProperty);
			}
			set
			{
				base.SetValue(MergePrintChangeLayoutForm.WorkspaceLabelProperty, value);
			}
		}

		public string WorkspaceLabelLayoutName
		{
			get
			{
				return (string)base.GetValue(MergePrintChangeLayoutForm.WorkspaceLabelLayoutNameProperty);
			}
			set
			{
				base.SetValue(MergePrintChangeLayoutForm.WorkspaceLabelLayoutNameProperty, value);
			}
		}

		public MergePrintChangeLayoutForm()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Maps the tab index to a source: 0 is the workspace label, 1 all layouts, 2 recent
		/// layouts, 3 saved labels, 4 a file path. A label with no text, address or barcode object
		/// makes this throw, so the dialog stays open without a result; otherwise both results are
		/// set before DialogResult closes it.
		/// </summary>
		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			Label label = null;
			string selectedLabelLayoutName = "";
			if (this.TabControl.SelectedIndex >= 0)
			{
				switch (this.TabControl.SelectedIndex)
				{
				case 0:
					label = this.WorkspaceLabel;
					selectedLabelLayoutName = this.WorkspaceLabelLayoutName;
				        break;
				case 1:
				{
					TemplateInfo templateInfo = this.AllLayoutsListBox.SelectedItem as TemplateInfo;
					label = templateInfo.LabelTemplate;
					selectedLabelLayoutName = templateInfo.TemplateName;
				        break;
				}
				case 2:
				{
					TemplateInfo templateInfo2 = this.RecentLayoutsListBox.SelectedItem as TemplateInfo;
					label = templateInfo2.LabelTemplate;
					selectedLabelLayoutName = templateInfo2.TemplateName;
				        break;
				}
				case 3:
				{
					SavedLabelInfo savedLabelInfo = this.SavedLabelsListBox.SelectedItem as SavedLabelInfo;
					label = savedLabelInfo.Label;
					// Saved labels and files take their layout name from the file name without
					// extension, so "Shipping.label" gives "Shipping".
					selectedLabelLayoutName = Path.GetFileNameWithoutExtension(savedLabelInfo.FileName);
				        break;
				}
				case 4:
				{
					string labelFilePath = this.LabelFileNameTextBox.Text;
					// The file is loaded again from the text box path, which may have been typed
					// rather than browsed.
					label = Label.Load(labelFilePath);
					selectedLabelLayoutName = Path.GetFileNameWithoutExtension(labelFilePath);
				        break;
				}
				}
			}
			// This check applies to the label from every tab.
			if (MergePrintWizard.GetAvailableObjects(label).Count == 0)
			{
				throw new CalrorexException("Choose a label with Text, Address, or Barcode object", null);
			}
			this.SelectedLabel = label;
			this.SelectedLabelLayoutName = selectedLabelLayoutName;
			this.DialogResult = true;
			this.Close();
		}

		internal Label SelectedLabel
		{
			get;
			set;
		}

		internal string SelectedLabelLayoutName { get; set; }

		/// <summary>
		/// Cancelling the file dialog leaves everything unchanged. A file is shown in the text box
		/// only after it has loaded, contains a usable object and has a label type the printers
		/// support; an unsupported type shows a message and returns.
		/// </summary>
		private void BrowseButton_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog
			{
				AddExtension = true,
				CheckFileExists = true,
				CheckPathExists = true,
				DereferenceLinks = true,
				Multiselect = false,
				Filter = DYMO.CALROREX.Properties.Resources.OpenLabelDialogFilter,
				InitialDirectory = App.LabelsFolder
			};
			if (!openFileDialog.ShowDialog().Value)
			{
				return;
			}
			Label selectedLabel = Label.Load(openFileDialog.FileName);
			if (MergePrintWizard.GetAvailableObjects(selectedLabel).Count == 0)
			{
				throw new CalrorexException(MergePrintLoc.InvalidLabel_NoTextAddressBarcodeObject, null);
			}
			if (!this.Printers.IsLabelTypeSupported(selectedLabel.Info))
			{
				MessageBox.Show(string.Format(Strings.MainWindow_UnableToOpenLabelUnsupportedPrinter, openFileDialog.FileName), "DYMO Label", MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}
			this.LabelFileNameTextBox.Text = openFileDialog.FileName;
			this.UpdateButtons();
		}

		/// <summary>
		/// OK is enabled only when the current tab has something to use: a workspace label, a
		/// selected list item or a non-empty path.
		/// </summary>
		private void UpdateButtons()
		{
			bool isEnabled = false;
			if (this.TabControl.SelectedIndex >= 0)
			{
				switch (this.TabControl.SelectedIndex)
				{
				case 0:
					isEnabled = (this.WorkspaceLabel != null);
				        break;
				case 1:
					isEnabled = !(this.AllLayoutsListBox.SelectedItem == null);
				        break;
				case 2:
					isEnabled = !(this.RecentLayoutsListBox.SelectedItem == null);
				        break;
				case 3:
					isEnabled = !(this.SavedLabelsListBox.SelectedItem == null);
				        break;
				case 4:
				    isEnabled = !string.IsNullOrEmpty(this.LabelFileNameTextBox.Text);
				        break;
				}
			}
			this.OKButton.IsEnabled = isEnabled;
		}

		/// <summary>
		/// Any selection change in the tab control or lists can change what OK may use, so the
		/// button state is rebuilt.
		/// </summary>
		private void SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.UpdateButtons();
		}

		/// <summary>
		/// Sets the initial OK state once the window has loaded.
		/// </summary>
		private void MergePrintSelectLayoutForm_Loaded(object sender, RoutedEventArgs e)
		{
			this.UpdateButtons();
		}

		private void RadioButtonClick(object sender, RoutedEventArgs e)
		{
			this.UpdateButtons();
		}
	}
}
