/*
 * Backs a line-weight drop-down. It binds the inner combo box to a list of preset weights and
 * exposes the selection as a plain double. Setting SelectedLine to a weight that is not in the
 * list inserts it in ascending order first, so any weight can be shown and selected. A selection
 * change raises LineChanged and then PropertyChanged for SelectedLine. The two converters serve
 * the item display: a weight of zero shows the "None" text and yields Visible, while a positive
 * weight shows its number and yields Hidden.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DYMO.CALROREX.Properties;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for LineWeightComboBox.xaml
    /// </summary>
    public partial class LineWeightComboBox : UserControl, INotifyPropertyChanged
    {        
        public event EventHandler LineChanged;        
        public event PropertyChangedEventHandler PropertyChanged;

        LineWeightCollection _collection;

        Color _lineColor = Colors.Black;
        public LineWeightComboBox() 
            : base()
        {      
            InitializeComponent();
            _collection = new LineWeightCollection();

            // Set after InitializeComponent, because the named combo box exists only once the XAML
            // has been loaded.
            LineWeightComboBoxControl.DataContext = _collection;            
        }

        /// <summary>
        /// Returns 0.0 both when nothing is selected and when the None entry is selected, so
        /// callers cannot tell these two cases apart.
        /// </summary>
        public double SelectedLine 
        {
            get 
            {
                LineWeightItem item = LineWeightComboBoxControl.SelectedItem as LineWeightItem;
                if (item != null)
                {
                    return item.Weight;
                }
                return 0.0;
            }
            set
            {
                // The lookup uses exact double equality. Setting 2.5 finds no preset, so a new
                // item is inserted at index 2, between 1.0 and 3.0, and then selected.
                LineWeightItem item = _collection.GetItemByWeight(value);
                if (item == null)
                {
                    item = _collection.InsertNewLineWeight(value);
                }
                LineWeightComboBoxControl.SelectedItem = item;
            }
        }

        public Color LineColor
        {
            get
            {
                return _lineColor;
            }
            set
            {
                _lineColor = value;
            }
        }

        /// <summary>
        /// A new brush is built from the current LineColor on every read.
        /// </summary>
        public SolidColorBrush LineBrush
        {
            get { return new SolidColorBrush(_lineColor); }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var temporary = PropertyChanged;
            if (temporary != null)
            {
                temporary(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The combo box's SelectionChangedEventArgs are passed on as LineChanged's arguments. The
        /// property notification follows, so subscribers to either mechanism see the change.
        /// </summary>
        private void LineWeightComboBoxControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LineChanged != null)
            {
                LineChanged(this, e);
            }
            OnPropertyChanged("SelectedLine");
        }
    }



    /// <summary>
    /// Represens a line weight item
    /// </summary>
    public class LineWeightItem
    {
        double _weight;
        
        public LineWeightItem(double weight)
        {
            _weight = weight;
        }

        public double Weight
        {
            get { return _weight; }
        }

        /// <summary>
        /// Only a positive weight counts as visible. The 0.0 preset represents "no line".
        /// </summary>
        public bool IsLineVisible
        {
            get
            {
                if (_weight > 0.0)
                {
                    return true;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// The presets are kept in ascending order, and InsertNewLineWeight relies on that order to
    /// place new weights.
    /// </summary>
    public class LineWeightCollection : ObservableCollection<LineWeightItem>
    {        
        public LineWeightCollection()
            :base()
        {            
            this.Add(new LineWeightItem(0.0));
            this.Add(new LineWeightItem(1.0));
            this.Add(new LineWeightItem(3.0));
            this.Add(new LineWeightItem(5.0));
            this.Add(new LineWeightItem(7.0));
        }

        /// <summary>
        /// Returns the first item whose weight equals the value exactly, or null. NaN never
        /// matches, and a weight such as 1.0000001 does not match the 1.0 preset.
        /// </summary>
        public LineWeightItem GetItemByWeight(double weight)
        {
            foreach (LineWeightItem item in this)
            {
                if (item.Weight == weight)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The new item is inserted before the first item with a larger weight, which keeps the
        /// list ascending. A weight equal to an existing one goes after it, and a weight above 7.0,
        /// such as 9.0, is appended at the end.
        /// </summary>
        public LineWeightItem InsertNewLineWeight(double weight)
        {
            LineWeightItem newItem = new LineWeightItem(weight);
            for (int i = 0; i < this.Count; i++)
            {
                LineWeightItem item = this[i];
                if (item.Weight > newItem.Weight)
                {
                    this.Insert(i, newItem);
                    return newItem;
                }
            }
            this.Add(newItem);
            return newItem;
        }
    }

    /// <summary>
    /// Provides hidden/visible line for converting 0.0 value to Visibility value
    /// </summary>
    public class ZeroWeightToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// The mapping is inverted: a positive double gives Hidden, while zero, negative values and
        /// non-double input give Visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {  
            if (value is double)
            {
                if ((double)value > 0.0)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Visible;            
        }

        /// <summary>
        /// Returns the incoming value unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Provides "None" string for 0.0 value conversion
    /// </summary>
    public class LineWeightToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts only when the value is a double and the target can take a string. A positive
        /// weight becomes value.ToString(), and zero or negative becomes the ComboColorNone
        /// resource text. Anything else is returned as it came in.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double && targetType.IsAssignableFrom(typeof(String)))
            {
                if ((double)value > 0.0)
                {
                    return value.ToString();
                }
                else
                {
                    return Resources.ComboColorNone;
                }
            }
            return value;
        }

        /// <summary>
        /// Returns the incoming value unchanged, so edits are not turned back into weights.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
