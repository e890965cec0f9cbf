using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using DYMO.Common;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime.PrinterSupport;

namespace DYMO.CALROREX
{
    /// <summary>
    /// A collection of LabelType objects. 
    /// </summary>
    public class LabelTypes
    {
		#region Accessors
        /// <summary>
        /// Returns the collection of LabelTypes
        /// </summary>
        public IEnumerable<LabelType> Types
        {
            get { return _labelTypes; }
        }

        /// <summary>
        /// Returns the collection of categories
        /// </summary>
        public IEnumerable<LabelCategoryInfo> Categories
        {
            get { return _categories; }
        }

        #endregion

        private readonly ObservableCollection<LabelType> _labelTypes;
        private readonly List<LabelCategoryInfo> _categories;
        private readonly Printers _printers;
        private LabelInfos _labelInfos;


        #region LabelType Creation
        /// <summary>
        /// Constructs a new collection of LabelTypes
        /// </summary>
        /// <param name="printers">Printers object</param>
        public LabelTypes(Printers printers)
        {
            _printers = printers;
            // Custom labels are loaded from this path along with the built-in ones, and the same
            // LabelInfos are reused by Reload and CultureUpdated.
            _labelInfos = new LabelInfos(App.CustomLabelsXmlPath);
            _labelTypes = CreateLabelTypes(_labelInfos.Infos, _printers);
            _categories = new List<LabelCategoryInfo>(_labelInfos.Categories);
        }

        /// <summary>
        /// A label is dropped when no installed printer supports it. A built-in label is also
        /// dropped when none of its variations belongs to the current market region. Custom labels
        /// skip the region check. Each kept label starts in its default orientation.
        /// </summary>
        static private ObservableCollection<LabelType> CreateLabelTypes(IEnumerable<LabelInfo> labelInfos, Printers printers)
        {
            ObservableCollection<LabelType> result = new ObservableCollection<LabelType>();
            foreach (LabelInfo labelInfo in labelInfos)
            {
                if (!printers.IsLabelTypeSupported(labelInfo.Info))
                {
                    Trace.TraceInformation("Label info with Id '{0}' is removed from label types list because it is not supported by any installed printers", labelInfo.Info.Id);
                    continue;
                }
				if (!labelInfo.IsCustom)
				{
					bool isLabelInfoPresent = FP.Exists(labelInfo.Variations, lv => L10n.IsIncluded(lv.MarketRegion));
					if (!isLabelInfoPresent)
					{
						Trace.TraceInformation("Label info with Id '{0}' is removed from label types list because it is for different marketing region", labelInfo.Info.Id);
						continue;
					}
				}
			    result.Add(new LabelType(labelInfo, labelInfo.DefaultOrientation));
            }
            return result;
        }

        /// <summary>
        /// Returns the LabelType corresponding to the requestedId.
        /// </summary>
        /// <param name="id">Id of the LabelInfo</param>
        /// <returns>The LabelType matching with specified parameter</returns>
        public LabelType LabelTypeById(string id)
        {
            return FP.Find(_labelTypes, lt => { return lt.LabelInfo.Info.Id == id; }).First;
        }

        /// <summary>
        /// Returns the LabelCategoryInfo corresponding to the categoryId.
        /// </summary>
        /// <param name="id">Id of the label category</param>
        /// <returns>Pair id/category from "Types.Categories.xml" file</returns>
        public LabelCategoryInfo LabelCategoryById(string id)
        {
            return _categories.Find(c => c.CategoryId == id);
        }

        /// <summary>
        /// Returns culture specific name of label category by category id
        /// </summary>
        /// <param name="categoryId">Id of the label category</param>
        /// <returns>Name of label category matching with UICulture setting</returns>
        public string GetCultureNameById(string categoryId)
        {
            return Tools.GetCultureSpecificName(LabelCategoryById(categoryId).Names, Settings.Default.CurrentCulture);
        }
        #endregion

        #region Single Instance Management

        /// <summary>
        /// Callback when the current UI culture changes
        /// </summary>
        internal void CultureUpdated()
        {
            // The same collection instance is cleared and refilled, so bound views stay attached
            // and receive the change notifications. Fresh LabelType objects also drop their cached
            // drawings.
            _labelTypes.Clear();
            foreach (LabelType labelType in CreateLabelTypes(_labelInfos.Infos, _printers))
            {
                // Refreshes each new label's variations for the new culture before it enters the
                // collection.
                labelType.CultureUpdated();
                _labelTypes.Add(labelType);
            }
        }

        /// <summary>
        /// Re-checks printer support and market region against the current state without rereading
        /// the label infos.
        /// </summary>
        internal void Reload()
        {
            _labelTypes.Clear();
            foreach (LabelType labelType in CreateLabelTypes(_labelInfos.Infos, _printers))
            {
                _labelTypes.Add(labelType);
            }
        }
        #endregion          
    }
}
