/*
 * Provides two WPF integer spinners built on the Xceed IntegerUpDown. The first clears the inner
 * text box background once loaded and commits the typed text to Value when that inner box loses
 * keyboard focus. Text that does not parse keeps the current Value and rewrites Text, and text
 * outside Minimum or Maximum does the same and also raises the bubbling InCompatibleDataSelection
 * routed event with a range message. The derived control snaps spin-button steps to a sorted list
 * of predefined values. It can show a ForceText string in place of the number, stored in
 * _forceText for ConvertValueToText, while _useOnTextChanged keeps that text from reaching base
 * OnTextChanged.
 */
using System;
using System.
Collections.Generic;
using System.Linq;
using System.
Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;

namespace DYMO.WPFCommon.Controls
{
    public class IntegerSpinTextBox : IntegerUpDown
    {
        #region ShowHintUIProperty

        /// <summary>
        /// Registered without metadata, so the default is false.
        /// </summary>
        public static readonly DependencyProperty ShowHintUIProperty =
            DependencyProperty.Register("ShowHintUI", typeof(bool), typeof(IntegerSpinTextBox));

        #endregion

        #region ShowHintUIProperty

        public bool ShowHintUI
        {
            get { return (bool)GetValue(ShowHintUIProperty); }
            set { SetValue(ShowHintUIProperty, value); }
        }

        #endregion

        #region ValueFormatProperty

        public static readonly DependencyProperty ValueFormatProperty =
            DependencyProperty.Register("ValueFormat", typeof(string), typeof(IntegerSpinTextBox));

        #endregion

        #region ValueFormatProperty

        public string ValueFormat
        {
            get { return GetValue(ValueFormatProperty) as string; }
            set { SetValue(ValueFormatProperty, value); }
        }

        #endregion

        #region constructors
        public IntegerSpinTextBox()
        {
            // Template parts only exist after the template is applied, so the lookup waits for
            // Loaded instead of running here.
            this.Loaded += IntegerSpinTextBox_Loaded;
        }

        #endregion

        void IntegerSpinTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // sets the inner textbox background to Transparent so it will display with the same background as the outer spinner nonobstructively
            Xceed.Wpf.Toolkit.WatermarkTextBox textBox = base.Template.FindName("TextBox", this) as Xceed.Wpf.Toolkit.WatermarkTextBox;

            // If the template has no part named "TextBox", or it has no "Border", nothing is
            // changed.
            if (textBox != null)
            {
                Border _border1 = textBox.Template.FindName("Border", textBox) as Border;

                if (_border1 != null)
                {
                    _border1.Background = Brushes.Transparent;
                }
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            Xceed.Wpf.Toolkit.WatermarkTextBox oldfocus = e.OldFocus as Xceed.Wpf.Toolkit.WatermarkTextBox;

            if (oldfocus != null)
            {
                // Commits the text directly to the dependency property, so text typed in the inner
                // box becomes Value when focus leaves it.
                this.SetValue(UpDownBase<int?>.ValueProperty, ConvertTextToValue(oldfocus.Text));
            }
        }

        /// <summary>
        /// Converts the typed text; invalid or out-of-range data restores the current value.
        /// </summary>
        protected override Nullable<int> ConvertTextToValue(string text)
        {
            bool bError = false;
            // The initial 0 is never returned, because each branch that sets bError also
            // overwrites convertedval with Value.
            Nullable<int> convertedval = new Nullable<int>(0);

            //Handle bad data
            int parsedValue;
            // Example: with Maximum 10 and Value 7, typing "15" raises the event, keeps Value at 7
            // and resets Text to "7"; typing "abc" does the same but raises no event.
            if (!int.TryParse(text, out parsedValue))
            {
                bError = true;
                convertedval = Value;
            }
            else if (parsedValue > Maximum && Maximum != null)
            {
                // If Max was exceeded, keep the current value
                this.FireInCompatibleDataSelectionEvent();
                bError = true;
                convertedval = Value;
            }
            else if (parsedValue < Minimum && Minimum != null)
            {
                this.FireInCompatibleDataSelectionEvent();
                bError = true;
                convertedval = Value;
            }

            if (bError)
            {
                //This is a bit of a forced way, but when the dependency property is set back to same value, it doesn't update
                Text = "0";
                Text = ConvertValueToText();
                return convertedval;
            }
            else
            {
                // Only text that parsed and fits the set bounds reaches the base conversion.
                return base.ConvertTextToValue(text);
            }

        }

        /// <summary>
        /// Handler signature for the routed event declared below; listeners attach through
        /// AddHandler with that event.
        /// </summary>
        public delegate void InCompatibleDataSelectionEventHandler(object sender, DYMO.WPFCommon.RoutedEvents.InCompatibleDataSelectionEventArgs args);

        /// <summary>
        /// Raised when a value outside the allowed range is entered
        /// </summary>
        public static readonly RoutedEvent InCompatibleDataSelectionEvent = EventManager.RegisterRoutedEvent("InCompatibleDataSelection", RoutingStrategy.Bubble, typeof(InCompatibleDataSelectionEventHandler), typeof(IntegerSpinTextBox));

        /// <summary>
        /// Fires the incompatible data selection event.
        /// </summary>
        private void FireInCompatibleDataSelectionEvent()
        {
            // A bound that is not set is formatted as empty text.
            string strMessage = string.Format(DYMO.WPFCommon.Resources.LocalizationResources.Controls.PleaseEnterAValue,
                Minimum, Maximum);

            // The help balloon id travels in the event args so a listener can tell which balloon
            // to show.
            string balloonId = HelpBalloon.GetHelpBalloonId(this, null);

            DYMO.WPFCommon.RoutedEvents.InCompatibleDataSelectionEventArgs args = new DYMO.WPFCommon.RoutedEvents.InCompatibleDataSelectionEventArgs(IntegerSpinTextBox.InCompatibleDataSelectionEvent, strMessage, balloonId);
                // Bubbles up the element tree from this control.
                RaiseEvent(args);
        }
    }


    public class IntegerWithPredefinedSpinTextBox : IntegerSpinTextBox
    {
        #region Fields

        /// <summary>
        /// A deferred LINQ query, so the sort is redone on every enumeration and reflects later
        /// changes to the source collection.
        /// </summary>
        IEnumerable<int> _sortedPredefinedItems;
        string _forceText;
        /// <summary>
        /// While false, OnTextChanged does not pass changes to the base class; OnForceTextChanged
        /// clears it while rewriting Text and restores it in a finally block.
        /// </summary>
        private bool _useOnTextChanged;

        #endregion

        #region PredefinedItemsSourceProperty

        public static readonly DependencyProperty PredefinedItemsSourceProperty =
            DependencyProperty.Register("PredefinedItemsSource", typeof(IEnumerable<int>), typeof(IntegerWithPredefinedSpinTextBox),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(PredefinedItemsSourcePropertyChangedCallback)));

        #endregion

        #region PredefinedItemsSourceProperty

        public IEnumerable<int> PredefinedItemsSource
        {
            get { return (IEnumerable<int>)GetValue(PredefinedItemsSourceProperty); }
            set { SetValue(PredefinedItemsSourceProperty, value); }
        }

        private static void PredefinedItemsSourcePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (IntegerWithPredefinedSpinTextBox)d;
            control.OnPredefinedItemsSourceChanged((IEnumerable<int>)e.OldValue, (IEnumerable<int>)e.NewValue);
        }

        #endregion

        #region ForceTextProperty

        public static readonly DependencyProperty ForceTextProperty =
            DependencyProperty.Register("ForceText", typeof(string), typeof(IntegerWithPredefinedSpinTextBox),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ForceTextPropertyChangedCallback)));

        #endregion

        #region ForceText

        public string ForceText
        {
            get { return (string)GetValue(ForceTextProperty); }
            set { SetValue(ForceTextProperty, value); }
        }

        private static void ForceTextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (IntegerWithPredefinedSpinTextBox)d;
            control.OnForceTextChanged((string)e.OldValue, (string)e.NewValue);
        }

        #endregion

        protected virtual void OnPredefinedItemsSourceChanged(IEnumerable<int> oldValue, IEnumerable<int> newValue)
        {
            if (newValue == null) return;
            // Ascending order is required: First and Last in the coerce methods rely on it to find
            // the nearest predefined value above or below.
            _sortedPredefinedItems = from v in newValue orderby v select v;
        }

        protected virtual void OnForceTextChanged(string oldValue, string newValue)
        {
            _forceText = newValue;

            // Before initialization the value is only stored; ConvertValueToText picks it up when
            // the text is produced later.
            if (IsInitialized)
            {
                _useOnTextChanged = false;
                try
                {
                    // Writing Text here must not be parsed back into Value, since forced text such
                    // as a label is not a number.
                    Text = ConvertValueToText();
                }
                finally
                {
                    _useOnTextChanged = true;
                }
            }
        }

        protected override void OnIncrement()
        {
            if (Value != null)
            {
                // Example: predefined items 1, 5, 10, Value 5 and Increment 1 give 6, which snaps
                // up to 10; from 10 the raw 11 has no item above it and is used as is.
                Value = CoerceIncrementedValue(Value + Increment);
            }
            else
            {
                // A null Value is not stepped; it jumps to DefaultValue.
                Value = DefaultValue;
            }
        }

        protected override void OnDecrement()
        {
            if (Value != null)
            {
                // Example: items 1, 5, 10, Value 10 and Increment 1 give 9, which snaps down to 5;
                // from 1 the raw 0 has no item below it and is used as is.
                Value = CoerceDecrementedValue(Value - Increment);
            }
            else
            {
                Value = DefaultValue;
            }
        }

        private int? CoerceIncrementedValue(int? value)
        {
            try
            {
                if (_sortedPredefinedItems != null)
                {
                    // First throws InvalidOperationException when no item matches; the catch then
                    // falls through and returns the unsnapped value.
                    return _sortedPredefinedItems.First(item => value <= item && value != null);
                }
            }
            catch (InvalidOperationException)
            {
            }
            return value;
        }

        private int? CoerceDecrementedValue(int? value)
        {
            try
            {
                if (_sortedPredefinedItems != null)
                {
                    // Last on the ascending sequence picks the largest item not above the value.
                    return _sortedPredefinedItems.Last(item => value >= item && value != null);
                }
            }
            catch (InvalidOperationException)
            {
            }
            return value;
        }

        protected override void OnTextChanged(string oldValue, string newValue)
        {
            if (_useOnTextChanged)
            {
                base.OnTextChanged(oldValue, newValue);
            }
        }

        protected override string ConvertValueToText()
        {
            // Example: ForceText "Auto" makes the box show "Auto" whatever Value holds; setting it
            // back to null restores the formatted number.
            if (_forceText != null) return _forceText;
            return base.ConvertValueToText();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            WatermarkTextBox oldfocus = e.OldFocus as WatermarkTextBox;

            if (oldfocus != null)
            {
                // When the box still shows the forced text, Value is left alone so that text is
                // never run through the parsing and error path.
                if (oldfocus.Text != ForceText)
                {
                    this.SetValue(UpDownBase<int?>.ValueProperty, this.ConvertTextToValue(oldfocus.Text));
                }
            }
        }

    }
}
