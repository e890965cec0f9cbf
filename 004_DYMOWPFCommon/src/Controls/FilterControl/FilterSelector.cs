/*
 * Filters or searches a collection view supplied through TemplateData by installing its own
 * predicate as that view's Filter. When SearchString is empty, an item must match every active
 * filter criterion; otherwise an item is kept when its search property contains the search text,
 * ignoring case. Active criteria are gathered from the combo boxes in the template's filterList
 * ListView when the control loads and whenever a filter's current criterion changes, and each
 * rebuild ends with a Refresh of the view. A search and the drop-down filters exclude each other:
 * a non-empty search resets the combo boxes, and rebuilding the filters clears the search.
 * Property paths into the data may use dots and a [key] lookup into a string dictionary.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using DYMO.WPFCommon.HelperClasses;
using System.Windows.Input;

namespace DYMO.WPFCommon.Controls.FilterControl
{
    public class FilterSelector : Control
    {
        #region Constructor
        private const string STYLE_URI = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/FilterSelectorTemplates.xaml";
        /// <summary>
        /// Maps each filter to its active criterion. Only selections other than the "*" entry are
        /// stored, and an empty map lets every item through Filter.
        /// </summary>
        private Dictionary<IFilter, IFilterCriteria> _filterCriteria = new Dictionary<IFilter, IFilterCriteria>();

        public FilterSelector()
        {
            // Merged separately by each instance, so every control loads the dictionary itself
            // before it looks up the template by key.
            ResourceDictionary dict = new ResourceDictionary();
            dict.Source = new Uri(STYLE_URI);
            Resources.MergedDictionaries.Add(dict);

            Template = Resources["FilterSelectorTemplate"] as ControlTemplate;

            // Filters are collected on Loaded because the combo boxes exist only after the
            // template has been applied.
            this.Loaded += new RoutedEventHandler((a, b) => UpdateFilters());
        }
        #endregion

        #region SelectedItemChanged
        /// <summary>
        /// Raised from the SelectedItem change callback, with the control as sender and empty event
        /// args.
        /// </summary>
        public event EventHandler SelectedItemChanged;
        #endregion

        #region dependency properties
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius",
                                        typeof(CornerRadius),
                                        typeof(FilterSelector));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty TemplateDataProperty =
            DependencyProperty.Register("TemplateData",
                                        typeof(IFilterData),
                                        typeof(FilterSelector),
                                        new FrameworkPropertyMetadata(OnTemplateDataChanged));

        public IFilterData TemplateData
        {
            get { return GetValue(TemplateDataProperty) as IFilterData; }
            set { SetValue(TemplateDataProperty, value); }
        }

        /// <summary>
        /// Runs on each change of TemplateData: the old criteria are dropped, the new view gets
        /// Reduce as its filter, and criterion-change subscriptions move from the old filter set to
        /// the new one.
        /// </summary>
        static void OnTemplateDataChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FilterSelector controller = obj as FilterSelector;

            //create and assign the version of the predicate that knows whether
            //to use a search or a filter
            if (controller.TemplateData != null)
            {
                controller._filterCriteria.Clear();
                // The predicate is bound to this instance, so on every refresh the view consults
                // this control's current criteria and search text.
                controller.TemplateData.Data.Filter = new Predicate<object>(controller.Reduce);
                
                //add the hooks for the criteria
                controller.HookEvents();
            }

            // A null new value skips the hook step, but the old data is still unhooked here.
            if (args.OldValue != null)
            {
                controller.UnhookEvents(args.OldValue as IFilterData);
            }
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty DisplayTemplateProperty =
            DependencyProperty.Register("DisplayTemplate",
                                        typeof(DataTemplate),
                                        typeof(FilterSelector));

        public DataTemplate DisplayTemplate
        {
            get { return GetValue(DisplayTemplateProperty) as DataTemplate; }
            private set { SetValue(DisplayTemplateProperty, value); }
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty SearchStringProperty =
            DependencyProperty.Register("SearchString",
                                        typeof(string),
                                        typeof(FilterSelector),
                                        new FrameworkPropertyMetadata(string.Empty,
                                                                      FrameworkPropertyMetadataOptions.NotDataBindable,
                                                                      new PropertyChangedCallback(OnSearchStringChanged),
                                                                      new CoerceValueCallback(CoerceSearchString)));

        /// <summary>
        /// Defaults to the empty string and is marked NotDataBindable in its metadata. Every value
        /// passes through CoerceSearchString before it is stored, and null is allowed.
        /// </summary>
        public string SearchString
        {
            get { return (string)GetValue(SearchStringProperty); }
            set { SetValue(SearchStringProperty, value); }
        }

        static void OnSearchStringChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FilterSelector controller = obj as FilterSelector;

            //if a search is being done, clear all the dropdowns
            if (args.NewValue != null && !string.IsNullOrEmpty(args.NewValue.ToString()))
            {
                // Collects every ComboBox below this control, not only those in the filter list,
                // and selects the first entry of each.
                List<ComboBox> boxes = VisualTreeHelpers.GetVisualChildCollection<ComboBox>(controller);
                foreach (ComboBox box in boxes)
                {
                    box.SelectedIndex = 0;
                }
            }

            // IsFiltering goes false on any change of the search and returns to true only in
            // UpdateFilters. TemplateData must already be set here, because Refresh is called on
            // its view.
            controller.IsFiltering = false;
            controller.TemplateData.Data.Refresh();
        }

        private static object CoerceSearchString(DependencyObject d, object value)
        {
            if (value == null)
            {
                return null;
            }
            
            // TrimStart with an empty character array strips only leading white space, so "  box"
            // is stored as "box" and trailing spaces stay part of the search.
            return value.ToString().TrimStart(new char[]{});
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty SearchBalloonTextProperty =
            DependencyProperty.Register("SearchBalloonText",
                                        typeof(string),
                                        typeof(FilterSelector),
                                        new FrameworkPropertyMetadata(null,
                                                                     new PropertyChangedCallback(OnSearchBalloonTextChanged)));

        public string SearchBalloonText
        {
            get { return (string)GetValue(SearchBalloonTextProperty); }
            set { SetValue(SearchBalloonTextProperty, value); }
        }

        static void OnSearchBalloonTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FilterSelector controller = obj as FilterSelector;
            // The balloon shows exactly when the new text is non-empty; null or "" hides it.
            controller.ShowSearchHelpBalloon = 
                (!string.IsNullOrEmpty(controller.SearchBalloonText))? true : false;
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty ShowSearchHelpBalloonProperty =
            DependencyProperty.Register("ShowSearchHelpBalloon",
                                        typeof(bool),
                                        typeof(FilterSelector));
        
        public bool ShowSearchHelpBalloon
        {
            get { return (bool)GetValue(ShowSearchHelpBalloonProperty); }
            set { SetValue(ShowSearchHelpBalloonProperty, value); }
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty SearchTextChangedCommandProperty =
            DependencyProperty.Register("SearchTextChangedCommand",
                                        typeof(ICommand),
                                        typeof(FilterSelector));
        
        public ICommand SearchTextChangedCommand
        {
            get { return (ICommand)GetValue(SearchTextChangedCommandProperty); }
            set { SetValue(SearchTextChangedCommandProperty, value); }
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem",
                                        typeof(object),
                                        typeof(FilterSelector),
                                        new FrameworkPropertyMetadata(new PropertyChangedCallback(OnSelectedItemChanged)));
        public object SelectedItem
        {
            get { return (object)GetValue(SelectedItemProperty); }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        static void OnSelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            using (new WaitCursor())
            {
                //call the parent so they can hook the aggregated event
                FilterSelector controller = obj as FilterSelector;
                
                // Handlers run inside the WaitCursor using block, which is disposed once they
                // return or throw.
                if (controller.SelectedItemChanged != null)
                {
                    controller.SelectedItemChanged(controller, new EventArgs());
                }
            }
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty IsFilteringProperty =
            DependencyProperty.Register("IsFiltering",
                                        typeof(bool),
                                        typeof(FilterSelector));
        
        public bool IsFiltering
        {
            get { return (bool)GetValue(IsFilteringProperty); }
            set { SetValue(IsFilteringProperty, value); }
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty ValidationPredicateProperty =
            DependencyProperty.Register("ValidationPredicate",
                                        typeof(Predicate<object>),
                                        typeof(FilterSelector));
        
        public Predicate<object> ValidationPredicate 
        {
            get { return GetValue(ValidationPredicateProperty) as Predicate<object>; }
            set { SetValue(ValidationPredicateProperty, value); }
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty SearchOrderProperty =
            DependencyProperty.Register("SearchOrder",
                                        typeof(ESearchOrder),
                                        typeof(FilterSelector),
                                        new FrameworkPropertyMetadata(ESearchOrder.FilterThenSearch));
        
        public ESearchOrder SearchOrder
        {
            get { return (ESearchOrder)GetValue(SearchOrderProperty); }
            set { SetValue(SearchOrderProperty, value); }
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty ListViewStyleProperty =
            DependencyProperty.Register("ListViewStyle",
                                        typeof(Style),
                                        typeof(FilterSelector));

        public Style ListViewStyle
        {
            get { return (Style)GetValue(ListViewStyleProperty); }
            set { SetValue(ListViewStyleProperty, value); }
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty NoResultsMessageProperty =
            DependencyProperty.Register("NoResultsMessage",
                                        typeof(string),
                                        typeof(FilterSelector));

        public string NoResultsMessage
        {
            get { return (string)GetValue(NoResultsMessageProperty); }
            set { SetValue(NoResultsMessageProperty, value); }
        }
        //---------------------------------------------------------------------------------
        public static readonly DependencyProperty ListHeaderProperty =
            DependencyProperty.Register("ListHeader",
                                        typeof(string),
                                        typeof(FilterSelector),
                                        new FrameworkPropertyMetadata(null));

        public string ListHeader
        {
            get { return (string)GetValue(ListHeaderProperty); }
            set { SetValue(ListHeaderProperty, value); }
        }
        #endregion

        #region methods
        //---------------------------------------------------------------------------------
        public T GetSelectedItem<T>()
        {
            // Returns default(T) when nothing is selected or the selection is of another type, for
            // example null for a reference type and 0 for int.
            return (SelectedItem is T) ? (T)SelectedItem : default(T);
        }

        //---------------------------------------------------------------------------------
        private bool Reduce(object o)
        {
            // The choice is made per item on every refresh: a null or empty SearchString means the
            // drop-down criteria apply, and any other text means only the search applies.
            return ((string.IsNullOrEmpty(SearchString)) ? Filter(o) : Search(o));
        }

        //---------------------------------------------------------------------------------
        private bool Search(object o)
        {
            // Matching ignores case and looks for a substring anywhere in the value. A missing
            // property throws here; a null value does not match.
            string searchPropertyValue = Convert.ToString(GetDotPathValue(TemplateData.SearchFilterPropertyName, o));
            // Both sides are lowered before Contains, so "Tape" matches a search for "ap".
            // SearchString is non-empty here because Reduce calls Search only in that case.
            return searchPropertyValue.ToLower().Contains(SearchString.ToLower());
        }

        //---------------------------------------------------------------------------------
        /// <summary>
        /// Loops through the filter/criteria collection and checks
        /// it against the object being evaluated.
        /// </summary>
        private bool Filter(object o)
        {
            // Starts true so an empty criteria map keeps every item; the loop leaves on the first
            // failing filter, so the filters combine with AND.
            bool includeResult = true;

            foreach (IFilter filter in _filterCriteria.Keys)
            {
                object val = GetDotPathValue(filter.PropertyName, o);
                // The filter's AreEqual decides the main match between the item's value and the
                // criterion's PropertyValue.
                if (!filter.AreEqual(val, _filterCriteria[filter].PropertyValue))
                {
                    includeResult = false;
                    break;
                }
                else
                {
                    // When the criterion also carries a SelectedOption, the item's value must
                    // additionally equal that option through the value's own Equals.
                    if(_filterCriteria[filter].SelectedOption != null)
                    {
                        if(!val.Equals(_filterCriteria[filter].SelectedOption))
                        {
                            includeResult = false;
                            break;
                        }
                    }
                }
            }

            return includeResult;
        }
        #endregion

        #region helper methods
        //---------------------------------------------------------------------------------
        private object GetDotPathValue(string dotPath, object data)
        {
            object result = null;

            // A path such as "Info.Tags[Color]" splits into "Info" and "Tags[Color]", and each
            // step reads a public property by reflection from the previous result.
            string[] properties = dotPath.Split('.');
            object temp = data;

            foreach (string prop in properties)
            {
                string cleansedProp = string.Empty;
                bool IsIndexerReq = false;
                // A segment ending in ']' has its name cut at '[' and is marked for a key lookup
                // after the property is read.
                if (prop.EndsWith("]"))
                {
                    cleansedProp = prop.Substring(0, prop.IndexOf('['));
                    IsIndexerReq = true;
                }
                else
                {
                    cleansedProp = prop;
                }

                // The property must exist on the runtime type, and every value along the path
                // except the last must be non-null, or this line throws.
                temp = temp.GetType().GetProperty(cleansedProp).GetValue(temp, null);
                if (IsIndexerReq)
                {
                    // The indexed property must hold a Dictionary<string, string>. Splitting
                    // "Tags[Color]" on both brackets gives "Tags", "Color" and "", and element 1
                    // is the key.
                    Dictionary<string, string> subtemp = temp as Dictionary<string, string>;
                    string[] eles = prop.Split(new char[] { '[', ']' });
                    temp = subtemp[eles[1]];
                }
            }

            result = temp;
            return result;
        }

        //---------------------------------------------------------------------------------
        private void UpdateFilters()
        {
            // Does nothing until the template has produced the ListView named filterList, or while
            // TemplateData is null.
            ListView lv = VisualTreeHelpers.FindVisualChild<ListView>(this, "filterList");
            if (lv != null && TemplateData != null)
            {
                //clear out the old RenderSettings
                _filterCriteria.Clear();

                //loop through all the filters and grab their selected criteria (if is not "All")
                foreach (IFilter filter in lv.Items)
                {
                    // Each filter row's combo box is found inside the container generated for that
                    // filter item; a row without a selected item adds no criterion.
                    DymoComboBox combo = VisualTreeHelpers.FindVisualChild<DymoComboBox>(lv.ItemContainerGenerator.ContainerFromItem(filter));
                    if (combo != null && combo.SelectedItem != null)
                    {
                        IFilterCriteria criteria = combo.SelectedItem as IFilterCriteria;
                        // A criterion whose PropertyValue prints as "*" stands for no restriction
                        // on that filter, so it is left out of the map.
                        if (!criteria.PropertyValue.ToString().Equals("*"))
                        {
                            // Removing before adding keeps exactly one subscription per criterion,
                            // however often the filters are rebuilt.
                            criteria.PropertyChanged -= new PropertyChangedEventHandler(c_PropertyChanged);
                            criteria.PropertyChanged += new PropertyChangedEventHandler(c_PropertyChanged);
                            _filterCriteria.Add(filter, combo.SelectedItem as IFilterCriteria);
                        }
                    }
                }

                // Order matters here: clearing SearchString runs its change callback, which sets
                // IsFiltering to false, so IsFiltering is set to true only afterwards.
                SearchString = null;
                IsFiltering = true;
                TemplateData.Data.Refresh();
            }
        }

        void c_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of SelectedOption re-runs the view filter; changes to other criterion
            // properties are ignored.
            if(e.PropertyName == "SelectedOption")
            {
                TemplateData.Data.Refresh();
            }
        }

        //---------------------------------------------------------------------------------
        private void HookEvents()
        {
            if (TemplateData != null)
            {
                // Each filter's Criteria view reports a new current item through CurrentChanged,
                // which rebuilds the active criteria.
                foreach (IFilter filter in TemplateData.Filters)
                {
                    filter.Criteria.CurrentChanged += new EventHandler(Criteria_CurrentChanged);
                }
            }
        }
        
        private void UnhookEvents(IFilterData data)
        {
            if (data != null)
            {
                foreach (IFilter filter in data.Filters)
                {
                    // Removing a newly created delegate works because delegates for the same
                    // method on the same instance compare equal.
                    filter.Criteria.CurrentChanged -= new EventHandler(Criteria_CurrentChanged);
                }
            }
        }

        void Criteria_CurrentChanged(object sender, EventArgs e)
        {
            UpdateFilters();
            try
            {
                // After the rebuild, the list named lstData is scrolled to the top. Any exception
                // while finding that list or its ScrollViewer is swallowed and leaves the scroll
                // position unchanged.
                ListView ltView = VisualTreeHelpers.FindVisualChild<ListView>(this, "lstData");
                ScrollViewer sv = VisualTreeHelpers.FindVisualChild<ScrollViewer>(ltView);
                sv.ScrollToTop();
            }
            catch
            {
            }
        }
        #endregion

    }
}
