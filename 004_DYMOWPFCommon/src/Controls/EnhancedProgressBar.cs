/*
 * Extends the stock progress bar so a caller can report a value above Maximum: ActualValue takes
 * the raw figure, copies it into Value (which the base range class clamps) and raises
 * MaxValueExceeded when it is over the limit. Overriding OnPropertyChanged keeps that flag correct
 * when Maximum moves later. Every instance shares one control template, read from a XAML resource
 * dictionary by the first constructor call that finds it. The brush, border, text and suffix
 * properties are there for that template to bind to, and the converter formats the value shown as
 * text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls
{
    public class EnhancedProgressBar : ProgressBar
    {
        const string STYLE_URI = "pack://application:,,,/DYMO.WPFCommon;component/ControlTemplates/ProgressBarTemplates.xaml";

        /// <summary>
        /// Filled by the first constructor and shared by all later instances; if the lookup yields
        /// null, the next constructor tries again.
        /// </summary>
        static ControlTemplate _controlTemplate;

        public static readonly DependencyProperty ProgressBrushProperty = DependencyProperty.Register("ProgressBrush", typeof(Brush), typeof(EnhancedProgressBar));
        public Brush ProgressBrush
        {
            get { return GetValue(ProgressBrushProperty) as Brush; }
            set { SetValue(ProgressBrushProperty, value); }
        }

        public static readonly DependencyProperty ProgressBorderBrushProperty = DependencyProperty.Register("ProgressBorderBrush", typeof(Brush), typeof(EnhancedProgressBar),
                                                                                                            new FrameworkPropertyMetadata());
        public Brush ProgressBorderBrush
        {
            get { return GetValue(ProgressBorderBrushProperty) as Brush; }
            set { SetValue(ProgressBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty ProgressBorderThicknessProperty = DependencyProperty.Register("ProgressBorderThickness", typeof(Thickness), typeof(EnhancedProgressBar));
        public Thickness ProgressBorderThickness
        {
            get { return (Thickness)GetValue(ProgressBorderThicknessProperty); }
            set { SetValue(ProgressBorderThicknessProperty, value); }
        }

        public static readonly DependencyProperty ShowProgressTextProperty = DependencyProperty.Register("ShowProgressText", typeof(bool), typeof(EnhancedProgressBar),
                                                                                                          new FrameworkPropertyMetadata(true));
        public bool ShowProgressText
        {
            get { return (bool)GetValue(ShowProgressTextProperty); }
            set { SetValue(ShowProgressTextProperty, value); }
        }

        public static readonly DependencyProperty ProgressTextSuffixProperty = DependencyProperty.Register("ProgressTextSuffix", typeof(string), typeof(EnhancedProgressBar));
        public string ProgressTextSuffix
        {
            get { return GetValue(ProgressTextSuffixProperty) as string; }
            set { SetValue(ProgressTextSuffixProperty, value); }
        }

        /// <summary>
        /// Callers set ActualValue rather than Value, because Value is clamped to the range and
        /// would lose any overshoot.
        /// </summary>
        public static readonly DependencyProperty ActualValueProperty = DependencyProperty.Register("ActualValue",
                                                                                                typeof(double),
                                                                                                typeof(EnhancedProgressBar),
                                                                                                new FrameworkPropertyMetadata(OnActualValueChanged));
        public double ActualValue
        {
            get { return (double)GetValue(ActualValueProperty); }
            set { SetValue(ActualValueProperty, value); }
        }

        static void OnActualValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            EnhancedProgressBar sourceProgressBar = obj as EnhancedProgressBar;
            // Compares the new figure with the current Maximum: with Maximum 100, an ActualValue
            // of 130 sets the flag to true, while 100 itself does not.
            sourceProgressBar.MaxValueExceeded = (double)args.NewValue > sourceProgressBar.Maximum;
            // Forwards the raw figure to Value; RangeBase coerces it into [Minimum, Maximum], so
            // 130 shows as a full bar while ActualValue keeps 130.
            obj.SetValue(RangeBase.ValueProperty, args.NewValue);
        }

        public static readonly DependencyProperty MaxValueExceededProperty = DependencyProperty.Register("MaxValueExceeded",
                                                                                                        typeof(bool),
                                                                                                        typeof(EnhancedProgressBar));
        public bool MaxValueExceeded
        {
            get { return (bool)GetValue(MaxValueExceededProperty); }
            // Private setter, so the flag can only be derived inside this class from ActualValue
            // and Maximum.
            private set { SetValue(MaxValueExceededProperty, value); }
        }

        public EnhancedProgressBar()
        {
            if (_controlTemplate == null)
            {
                // Loads the dictionary from the pack URI and picks the template by key; the cast
                // yields null if that key holds something other than a ControlTemplate.
                _controlTemplate = new ResourceDictionary { Source = new Uri(STYLE_URI) }["EnhancedProgressBarTemplate"] as ControlTemplate;
            }
            Template = _controlTemplate;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == RangeBase.MaximumProperty)
            {
                // Recomputes the flag against the new limit; for example, raising Maximum from 100
                // to 200 with ActualValue 130 clears it.
                MaxValueExceeded = ActualValue > Maximum;
                // Setting Value to 0 and then back raises two Value changes, so anything bound to
                // Value is evaluated again under the new Maximum.
                double temp = Value;
                Value = 0;
                Value = temp;
            }
        }
    }

    public class EnhancedProgressBarTextConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// One-way formatter for the progress text: the value must be a boxed double and is shown
        /// with exactly one decimal in the current culture, so 7 becomes "7.0" and 33.333 becomes
        /// "33.3".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((double)value).ToString("0.0", System.Globalization.CultureInfo.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
