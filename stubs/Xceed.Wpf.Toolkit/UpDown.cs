// Stand-in for the numeric spin controls of the Extended WPF Toolkit (Xceed.Wpf.Toolkit):
// UpDownBase<T>, IntegerUpDown, DoubleUpDown and the WatermarkTextBox of their template.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Unlike the toolkit's control, this one has no Watermark property.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
    }

    public class IntegerUpDown : Primitives.UpDownBase<int?>
    {
        public IntegerUpDown() { Increment = 1; }

        protected override int? ConvertTextToValue(string text)
        {
            int v;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out v) ? v : (int?)null;
        }

        protected override void OnIncrement() { Value = Value.HasValue ? Value + Increment : DefaultValue; }

        protected override void OnDecrement() { Value = Value.HasValue ? Value - Increment : DefaultValue; }
    }

    public class DoubleUpDown : Primitives.UpDownBase<double?>
    {
        public DoubleUpDown() { Increment = 1d; }

        protected override double? ConvertTextToValue(string text)
        {
            double v;
            return double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out v) ? v : (double?)null;
        }

        protected override void OnIncrement() { Value = Value.HasValue ? Value + Increment : DefaultValue; }

        protected override void OnDecrement() { Value = Value.HasValue ? Value - Increment : DefaultValue; }
    }
}

namespace Xceed.Wpf.Toolkit.Primitives
{
    public abstract class UpDownBase<T> : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((UpDownBase<T>)d).SyncText()));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((UpDownBase<T>)d).OnTextChanged((string)e.OldValue, (string)e.NewValue)));

        public T Value { get { return (T)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }

        /// <summary>
        /// Minimum and Maximum are plain properties that nothing here reads, so Value is never held
        /// inside them, while the toolkit by default clips Value to that range.
        /// </summary>
        public T Maximum { get; set; }

        public T Minimum { get; set; }

        public T Increment { get; set; }

        public T DefaultValue { get; set; }

        protected abstract T ConvertTextToValue(string text);

        protected virtual string ConvertValueToText() { return Value == null ? string.Empty : Convert.ToString(Value, CultureInfo.CurrentCulture); }

        protected abstract void OnIncrement();

        protected abstract void OnDecrement();

        protected virtual void OnTextChanged(string oldValue, string newValue) { Value = ConvertTextToValue(newValue); }

        private void SyncText() { Text = ConvertValueToText(); }
    }
}
