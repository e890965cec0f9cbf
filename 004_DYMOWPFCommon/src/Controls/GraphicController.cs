/*
 * An abstract templated control that hosts a list box of library items and exposes the chosen item
 * through the SelectedItem dependency property. All instances share a ControlTemplate that is read
 * once from a resource dictionary. On the first Loaded, it finds the template part named
 * SymbolListBox and lets the subclass fill it through OnLoad. It then groups and sorts the list's
 * default collection view. Subclasses react to a selection in OnSelectedItemChanged;
 * ItemSelectedCommand copies SelectedFocusedItem into SelectedItem, which triggers that hook.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using DYMO.WPFCommon.HelperClasses;
using System.Windows.Input;
using System.Windows.Data;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.Resources;

namespace DYMO.WPFCommon.Controls
{
    public abstract class GraphicController : Control
    {
        public static readonly DependencyProperty SelectedItemProperty =
                                    DependencyProperty.Register("SelectedItem",
                                    typeof(object), typeof(GraphicController),
                                    new FrameworkPropertyMetadata(null,
                                        new PropertyChangedCallback(graphicController_SelectedItemChanged)));

        /// <summary>
        /// The item currently under focus in the list; it becomes SelectedItem only when
        /// ItemSelectedCommand runs.
        /// </summary>
        public static readonly DependencyProperty SelectedFocusedItemProperty =
                                    DependencyProperty.Register("SelectedFocusedItem",
                                    typeof(object), typeof(GraphicController),
                                    new FrameworkPropertyMetadata(null, null));

        public object SelectedItem
        {
            get
            {
                return GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        private static void graphicController_SelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Forwards the change to the virtual hook of the instance whose value changed.
            GraphicController _symbolController = obj as GraphicController;
            _symbolController.OnSelectedItemChanged(obj, args);
        }

        public object SelectedFocusedItem
        {
            get
            {
                return GetValue(SelectedFocusedItemProperty);
            }
            set
            {
                SetValue(SelectedFocusedItemProperty, value);
            }
        }

        private const string TEMPLATE_URL = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/SymbolTemplate.xaml";

        /// <summary>
        /// Shared by all instances: the first constructor loads it, and later ones reuse it.
        /// </summary>
        private static ControlTemplate _controlTemplate = null;
        /// <summary>
        /// Set on the first Loaded; once it is non-null, later Loaded events return at once.
        /// </summary>
        protected ListBox symbolListBox; 

        public GraphicController()
        {
            if (_controlTemplate == null)
            {
                ResourceDictionary themeDictionary = new ResourceDictionary()
                {
                    //use this for control template from external resource file
                    Source = new Uri(TEMPLATE_URL)
                };

                _controlTemplate = themeDictionary["SymbolControllerTemplate"] as ControlTemplate;
            }
            this.Template = _controlTemplate;

            Loaded += new RoutedEventHandler(SymbolController_Loaded);
        }

        protected FrameworkElement GetContentViewer(string controllerName, FrameworkElement uControl)
        {
            FrameworkElement contentviewer = null;
            // Resolves the name in this control's template, with uControl as the templated parent;
            // returns null when no part matches.
            var controller = this.Template.FindName(controllerName, uControl);
            if (controller != null)
            {
                contentviewer = controller as FrameworkElement;
            }
            return contentviewer;
        }

        protected virtual void OnLoad(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnSelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
        }

        private void SymbolController_Loaded(object sender, RoutedEventArgs e)
        {
            // Setup runs only once; without this guard, each reload would append more sort
            // descriptions to the same view.
            if (this.symbolListBox != null)
                return;
            FrameworkElement contentViewer = GetContentViewer("SymbolListBox", this);

            if (contentViewer is ListBox)
            {
                symbolListBox = contentViewer as ListBox;
                // The view below is taken from ItemsSource, so subclasses must assign ItemsSource
                // in OnLoad for the grouping to apply.
                OnLoad(sender, e);
            }
               
            
            // Sorting/Grouping the items in the Symbol listbox
            if (symbolListBox != null)
            {
                // The default view is shared by everything bound to the same collection, so this
                // grouping and sorting show wherever that collection's default view is used.
                ListCollectionView itemView = CollectionViewSource.GetDefaultView(symbolListBox.ItemsSource) as ListCollectionView;
                if (itemView.CanGroup)
                {

                    //symbolcontroller
                    if (sender is SymbolController)
                    {
                        itemView.GroupDescriptions.Clear();//clear the grouping
                        itemView.SortDescriptions.Add(new SortDescription("CategoryId", ListSortDirection.Ascending));//add sorting to maintain original order from xml in the grouping
                        itemView.SortDescriptions.Add(new SortDescription("SortBy", ListSortDirection.Ascending));//add sorting to maintain original order from xml in the grouping
                        itemView.GroupDescriptions.Add(new PropertyGroupDescription("CategoryName"));//do the grouping (this is alphabetically sorted (so "categoryId" is used to do the sortby in category level(favorites first, symbols item, then text)
                    }
                    else
                    {
                        // Other controllers group by CategoryName, then order groups by CatgSortBy
                        // and items within a group by SortBy.
                        itemView.GroupDescriptions.Clear();
                        itemView.GroupDescriptions.Add(new PropertyGroupDescription("CategoryName"));

                        //catg sort by is the sort by value at the category level                        
                        itemView.SortDescriptions.Add(new SortDescription("CatgSortBy", ListSortDirection.Ascending));

                        //sortby is the sortby value at the category item level
                        itemView.SortDescriptions.Add(new SortDescription("SortBy", ListSortDirection.Ascending));

                    }
                }
            }
        }

        DelegateCommand<object> _itemSelectedCommand;
        public ICommand ItemSelectedCommand
        {
            get
            {
                if (_itemSelectedCommand == null)
                {
                    _itemSelectedCommand = new DelegateCommand<object>(ItemSelected);
                }
                return _itemSelectedCommand;
            }
        }

        /// <summary>
        /// The command parameter is ignored and SelectedFocusedItem is used instead.
        /// OnSelectedItemChanged fires only when this differs from the current SelectedItem.
        /// </summary>
        void ItemSelected(object obj)
        {
            this.SelectedItem = this.SelectedFocusedItem;
        }
    }
}
