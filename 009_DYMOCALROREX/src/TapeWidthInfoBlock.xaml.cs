/*
 * Displays a detected and a selected tape width, each held in a nullable dependency property where
 * null means no value. The two converters map a TapeWidth to a Visibility and to a localized
 * string. The control registers itself with LocalizeDictionary as a weak event listener. When the
 * culture changes, it forces the two TextBlock bindings to re-read their source, so the text
 * follows the new language even though the property values are unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using RootLibrary.WPF.Localization;

using DYMO.Common;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for TapeWidthInfoBlock.xaml
    /// </summary>
    public partial class TapeWidthInfoBlock : UserControl, IWeakEventListener
    {
        /// <summary>
        /// The default is null, meaning no tape width is known.
        /// </summary>
        public static readonly DependencyProperty DetectedTapeProperty =
          DependencyProperty.Register("DetectedTape", typeof(TapeWidth?), typeof(TapeWidthInfoBlock),
          new FrameworkPropertyMetadata((TapeWidth?)null));

        public static readonly DependencyProperty SelectedTapeProperty =
          DependencyProperty.Register("SelectedTape", typeof(TapeWidth?), typeof(TapeWidthInfoBlock),
          new FrameworkPropertyMetadata((TapeWidth?)null));

        public TapeWidth? DetectedTape
        {
            get { return (TapeWidth?)GetValue(DetectedTapeProperty); }
            set { SetValue(DetectedTapeProperty, value); }
        }

        public TapeWidth? SelectedTape
        {
            get { return (TapeWidth?)GetValue(SelectedTapeProperty); }
            set { SetValue(SelectedTapeProperty, value); }
        }

        public TapeWidthInfoBlock()
        {
            this.InitializeComponent();

            // With the weak event pattern, the dictionary does not hold a strong reference to the
            // control.
            LocalizeDictionary.Instance.AddEventListener(this);
        }

        #region IWeakEventListener Members

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only culture-change events are handled. For any other manager the method returns
            // false, telling the event manager the event was not handled.
            if (managerType == typeof(LocalizeDictionary.WeakCultureChangedEventManager))
            {
                // UpdateTarget pushes the source value through the binding again, including any
                // converter on it.
                this.detectedTapeText.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
                this.selectedTapeText.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();

                return true;
            }

            return false;
        }

        #endregion
    }

    public class TapeWidthToVisibilityConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any TapeWidth value is Visible. A null nullable value does not satisfy the type test
            // and gives Collapsed.
            return (value is TapeWidth) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both converters support one-way conversion only.
            throw new NotSupportedException();
        }

        #endregion
    }

    public class TapeWidthToTextConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Each listed width maps to its localized string; null, non-TapeWidth input or an
            // unlisted enum value gives null.
            if (value is TapeWidth)
            {
                switch ((TapeWidth)value)
                {
                    case TapeWidth.tw6: return TapeWidthInfoBlockLoc.Width_6mm;
                    case TapeWidth.tw9: return TapeWidthInfoBlockLoc.Width_9mm;
                    case TapeWidth.tw12: return TapeWidthInfoBlockLoc.Width_12mm;
                    case TapeWidth.tw19: return TapeWidthInfoBlockLoc.Width_19mm;
                    case TapeWidth.tw24: return TapeWidthInfoBlockLoc.Width_24mm;
                    case TapeWidth.tw9or12: return TapeWidthInfoBlockLoc.Width_9or12mm;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
