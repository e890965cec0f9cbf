/*
 * A WPF user control that shows label previews in an inner list box and can hide items by label
 * category. Items may be TemplateInfo, SavedLabelInfo or PrintedLabelInfo objects. Assigning
 * Printers rebuilds one static LabelTypes table that every instance shares, and the category
 * filter looks up each template's label type in that table, so Printers should be set before a
 * filter is applied. Double clicks are forwarded only when they start inside a label visual.
 * GetSelectedLabel turns the selected item, whatever its kind, into a label, a file name, a URI
 * flag and a display name.
 */
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace DYMO.CALROREX
{
    public partial class LabelPreviewListbox : UserControl
    {
        /// <summary>
        /// This is static, so the label types built from the most recently assigned Printers are
        /// shared by every instance and by CALROREXLabelTypes.
        /// </summary>
        static LabelTypes _labelTypes;
        Printers _printers;
        /// <summary>
        /// Stored even when no view exists to filter, so the getter still returns the last
        /// requested category.
        /// </summary>
        LabelCategoryInfo _filterByCategory;

        public LabelPreviewListbox()
        {
            InitializeComponent();
            // The handler is attached to the whole list box, so listboxItem_DoubleClick has to
            // decide whether the click actually landed on a label.
            _listbox.MouseDoubleClick += new MouseButtonEventHandler(listboxItem_DoubleClick);
        }

        void listboxItem_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (isListBoxItem(e.OriginalSource) && this.ListBoxItemMouseDoubleClick != null)
            {
                this.ListBoxItemMouseDoubleClick(sender, e);
            }
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element and returns true at the first ancestor
        /// named "LabelBd" or of type SimpleLabelTemplateElement. The walk stops when a parent is
        /// missing or is not a FrameworkElement.
        /// </summary>
        bool isListBoxItem(object source)
        {
            FrameworkElement feParent = source as FrameworkElement;
            while (feParent != null)
            {
                if (feParent != null)
                {
                    if (feParent.Name == "LabelBd" || feParent is SimpleLabelTemplateElement)
                    {
                        return true;
                    }
                }
                feParent = VisualTreeHelper.GetParent(feParent) as FrameworkElement;
            }
            return false;
        }

        public static LabelTypes CALROREXLabelTypes
        {
            get => _labelTypes;
        }

        public Printers Printers
        {
            get => _printers;
            set
            {
                _printers = value;
                // Assigning null keeps the previous shared label types rather than clearing them.
                if (value != null)
                {
                    _labelTypes = new LabelTypes(value);
                }
            }
        }

        public System.Collections.IEnumerable Labels
        {
            get => _listbox.ItemsSource;
            // A new collection gets its own default view, so any category filter must be applied
            // again after this setter runs.
            set => _listbox.ItemsSource = value;
        }

        void FilterBy(LabelCategoryInfo catInfo)
        {
            _filterByCategory = catInfo;
            // With a null ItemsSource there is no view, so only the field changes; otherwise the
            // filter lands on the collection's default view and affects every binding that uses
            // that view.
            ICollectionView view = CollectionViewSource.GetDefaultView(_listbox.ItemsSource);
            if (view != null)
            {
                if (catInfo == null)
                {
                    view.Filter = null;
                }
                else
                {
                    // The lambda reads _labelTypes when each item is tested. Saved and printed
                    // labels, templates with no loaded label, and templates whose label id is not
                    // in the table all return false and are hidden. A template is shown only if
                    // its label type's categories contain catInfo.CategoryId.
                    view.Filter = ((obj) =>
                    {
                        if (catInfo != null && _labelTypes != null)
                        {
                            TemplateInfo ti = obj as TemplateInfo;
                            if (ti != null && ti.LabelTemplate != null)
                            {
                                LabelType labelType = _labelTypes.LabelTypeById(ti.LabelTemplate.Info.Id);
                                if (labelType != null)
                                {
                                    return labelType.LabelInfo.Categories.Contains(catInfo.CategoryId);
                                }
                            }
                        }
                        return false;
                    });
                }
            }
        }

        public LabelCategoryInfo FilterByCategory
        {
            get => _filterByCategory;
            set => FilterBy(value);
        }

        /// <summary>
        /// Returns null, empty strings and false when nothing is selected or the item is of another
        /// type. isUri is true only for built-in templates, whose file name is a resource path. For
        /// a saved label the name comes from its path, so "C:\Labels\Shipping.label" yields
        /// "Shipping".
        /// </summary>
        public DYMO.CALROREX.Runtime.Label GetSelectedLabel(out string fileName, out bool isUri, out string templateName)
        {
            DYMO.CALROREX.Runtime.Label result = null;
            fileName = "";
            isUri = false;
            templateName = "";
            object item = _listbox.SelectedItem;
            TemplateInfo tItem = item as TemplateInfo;
            SavedLabelInfo sItem = item as SavedLabelInfo;
            PrintedLabelInfo pItem = item as PrintedLabelInfo;
            if (tItem != null)
            {
                // Reading LabelTemplate may load the file at this point, and it can return null if
                // that load fails.
                result = tItem.LabelTemplate;
                fileName = tItem.FileName;
                isUri = tItem.IsBuiltIn;
                templateName = tItem.TemplateName;
            }
            else if (sItem != null)
            {
                result = sItem.Label;
                fileName = sItem.FileName;
                isUri = false;
                templateName = Path.GetFileNameWithoutExtension(sItem.FileName);
            }
            else if (pItem != null)
            {
                result = pItem.LabelTemplate;
                fileName = pItem.FileName;
                isUri = false;
                templateName = pItem.TemplateName;
            }
            return result;
        }

        public ListBox PreviewListBox
        {
            get => _listbox;
        }

        /// <summary>
        /// Raised with the inner list box as sender.
        /// </summary>
        public event MouseButtonEventHandler ListBoxItemMouseDoubleClick;
    }
}
