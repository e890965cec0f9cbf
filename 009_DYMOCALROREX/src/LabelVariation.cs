/*
 * Combines a WPF integer spin box with the data holders filled by the label parser. SpinTextBox
 * defines Up and Down routed commands shared by all instances and raises them when arrow keys are
 * pressed. IntSpinTextBox binds those commands to step its integer Value within
 * MinValue..MaxValue, and filters typing, spaces and paste so the text stays a number in range.
 * UiSize, PartNumberInfo and LabelVariation carry parsed label data. LabelVariation picks the part
 * number for the current market region and raises PropertyChanged for its culture-dependent
 * properties when CultureUpdated is called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using NoCoverage = DYMO.Common.NoCoverageAttribute;

namespace DYMO.CALROREX
{
    public class SpinTextBox : System.Windows.Controls.TextBox
    {
        /// <summary>
        /// Runs once per type. It points the default style key at SpinTextBox so a theme style for
        /// it applies, and creates the two commands that every instance shares, bound to the Up and
        /// Down keys.
        /// </summary>
        static SpinTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SpinTextBox),
                new System.Windows.FrameworkPropertyMetadata(typeof(SpinTextBox)));

            UpCommand = new System.Windows.Input.RoutedCommand("Up", typeof(SpinTextBox));
            UpCommand.InputGestures.Add(new System.Windows.Input.KeyGesture(System.Windows.Input.Key.Up));

            DownCommand = new System.Windows.Input.RoutedCommand("Down", typeof(SpinTextBox));
            DownCommand.InputGestures.Add(new System.Windows.Input.KeyGesture(System.Windows.Input.Key.Down));
        }

        /// <summary>
        /// Executes the command with this box as the target, so its own CommandBindings handle the
        /// step. The event is not marked handled, so base processing still runs.
        /// </summary>
        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Up:
                    UpCommand.Execute(null, this);
                    break;
                case System.Windows.Input.Key.Down:
                    DownCommand.Execute(null, this);
                    break;
            }

            base.OnPreviewKeyDown(e);
        }

        public static System.Windows.Input.RoutedCommand UpCommand;
        public static System.Windows.Input.RoutedCommand DownCommand;
    }

    public class IntSpinTextBox : SpinTextBox
    {
        /// <summary>
        /// Command bindings are added per instance, because the handlers use this box's Value and
        /// limits. Paste is disabled so pasted text cannot bypass the filtering in
        /// OnPreviewTextInput.
        /// </summary>
        public IntSpinTextBox()
        {
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(SpinTextBox.UpCommand, UpCommand_Executed, UpCommand_CanExecute));
            this.CommandBindings.Add(new System.Windows.Input.CommandBinding(SpinTextBox.DownCommand, DownCommand_Executed, DownCommand_CanExecute));

            System.Windows.Input.CommandBinding pasteCommandBinding = new System.Windows.Input.CommandBinding(System.Windows.Input.ApplicationCommands.Paste);
            pasteCommandBinding.PreviewCanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(PasteCommand_PreviewCanExecute);
            this.CommandBindings.Add(pasteCommandBinding);
        }

        private static void PasteCommand_PreviewCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;
        }

        void DownCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Down is enabled only while the value is above the minimum.
            e.CanExecute = Value > MinValue;
        }

        void DownCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (Value > MinValue)
            {
                Value--;
            }
        }

        void UpCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Up is enabled only while the value is below the maximum.
            e.CanExecute = Value < MaxValue;
        }

        void UpCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (Value < MaxValue)
            {
                Value++;
            }
        }

        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true; // Spaces don't qualify as valid values.
            }
            // Any other key, including the arrows, still reaches SpinTextBox's handler.
            if (!e.Handled)
            {
                base.OnPreviewKeyDown(e);
            }
        }

        /// <summary>
        /// Three independent checks, each of which can reject the input: non-digit characters, a
        /// result outside MinValue..MaxValue, and too many digits. With the default range, typing
        /// "9" into "99" gives 999 and is accepted. Typing "0" into an empty box gives 0, which is
        /// below 1 and is rejected.
        /// </summary>
        protected override void OnPreviewTextInput(System.Windows.Input.TextCompositionEventArgs e)
        {
            if (FP.Exists(e.Text, c => "0123456789".IndexOf(c) < 0) == true)
            {
                e.Handled = true;
            }

            // Concatenate existing with the new character to determine whether
            // this is valid or not.
            int number;
            // The candidate text is built by removing the selection and then inserting the typed
            // text at the caret.
            string text = Text.Remove(SelectionStart, SelectionLength).Insert(CaretIndex, e.Text);
            if (int.TryParse(text, out number) == false
                || number < this._minValue
                || number > this._maxValue)
            {
                e.Handled = true;
            }

            // Don't allow more than necessary digits.
            if (e.Text.Length + Text.Length - SelectedText.Length > MaxValue.ToString().Length)
            {
                e.Handled = true;
            }

            if (!e.Handled)
            {
                base.OnPreviewTextInput(e);
            }
        }

        public int MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        public int MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        /// <summary>
        /// Empty or unparsable text reads as MinValue. For example, with an empty box and MinValue
        /// 1, Value is 1 and Up sets the text to 2.
        /// </summary>
        public int Value
        {
            get
            {
                int value;
                if (!Int32.TryParse(Text, out value))
                {
                    return MinValue;
                }

                return value;
            }

            // Values outside MinValue..MaxValue are ignored and leave the text unchanged.
            set
            {
                if (value >= MinValue &&
                    value <= MaxValue)
                {
                    Text = value.ToString();
                }
            }
        }

        /// <summary>
        /// Default range is 1 to 999.
        /// </summary>
        private int _minValue = 1;
        private int _maxValue = 999;
    }

    /// <summary>
    /// Display width and height for one measurement unit and market region, kept as the strings
    /// read from XML.
    /// </summary>
    public class UiSize
    {
        public UIMeasurementUnits UIMeasurementUnits
        {
            get { return _uiMeasurementUnits; }
        }

        public MarketRegion MarketRegion
        {
            get { return _marketRegion; }
        }

        public string Width
        {
            get { return _width; }
        }

        public string Height
        {
            get { return _height; }
        }

        public UiSize(string width, string height,
            MarketRegion marketRegion,
            UIMeasurementUnits uiMeasurementUnits)
        {
            _width = width;
            _uiMeasurementUnits = uiMeasurementUnits;
            _marketRegion = marketRegion;
            _height = height;
        }

        private readonly UIMeasurementUnits _uiMeasurementUnits;
        private readonly MarketRegion _marketRegion;
        private readonly string _width;
        private readonly string _height;
    }

    /// <summary>
    /// A part number and the market region it applies to. The region is All when the XML gives
    /// none.
    /// </summary>
    public class PartNumberInfo
    {
        public MarketRegion MarketRegion
        {
            get { return _marketRegion; }
        }

        public string PartNumber
        {
            get { return _partNumber; }
        }

        public PartNumberInfo(string partNumber, MarketRegion marketRegion)
        {
            _partNumber = partNumber;
            _marketRegion = marketRegion;
        }

        private readonly string _partNumber;
        private readonly MarketRegion _marketRegion;
    }

    /// <summary>
    /// One purchasable form of a label, with part numbers, pack sizes, material, localized colors
    /// and a buy link flag.
    /// </summary>
    public class LabelVariation : System.ComponentModel.INotifyPropertyChanged
    {
        public List<PartNumberInfo> PartNumbers
        {
            get { return _partNumbers; }
        }

        /// <summary>
        /// Picks the first part number whose region L10n currently includes, so the XML order
        /// decides between overlapping regions. If none matches, it logs a warning and returns an
        /// empty string.
        /// </summary>
        public string PartNumber
        {
            get
            {
                var foundPartNumber = _partNumbers.FirstOrDefault(x => L10n.IsIncluded(x.MarketRegion));
                if (foundPartNumber == null)
                {
                    Trace.TraceWarning("LabelVariation.PartNumber: unable to find PartNumber of PartNumberId {0} for MarketRegion {1}",
                                       _partNumberId, L10n.MarketRegion);
                    return ("");
                }

                return foundPartNumber.PartNumber;
            }
        }

        public string PartNumberId
        {
            get { return _partNumberId; }
        }

        public MarketRegion MarketRegion
        {
            get { return _marketRegion; }
        }

        public string LabelsPerRoll
        {
            get { return _labelsPerRoll; }
        }

        public string RollsPerBox
        {
            get { return _rollsPerBox; }
        }

        public MaterialType Material
        {
            get { return _material; }
        }

        public ImmutableDictionary<string, string> Colors
        {
            get { return _colors; }
        }

        public string Color
        {
            get { return Tools.GetCultureSpecificName(_colors, Properties.Settings.Default.CurrentCulture); }
        }

        public bool IsBuyLinkEnabled
        {
            get { return _isBuyLinkEnabled; }
        }


        public LabelVariation(
            IEnumerable<PartNumberInfo> partNumbers,
            string partNumberId,
            MarketRegion marketRegion,
            string labelsPerRoll,
            string roolsPerBox,
            MaterialType material,
            ImmutableDictionary<string, string> colors,
            bool isBuyLinkEnabled)
        {
            // The part numbers are copied into a new list, and a null sequence makes the List
            // constructor throw ArgumentNullException.
            _partNumbers = new List<PartNumberInfo>(partNumbers);
            _partNumberId = partNumberId;
            _marketRegion = marketRegion;
            _labelsPerRoll = labelsPerRoll;
            _rollsPerBox = roolsPerBox;
            _material = material;
            _colors = colors;
            _isBuyLinkEnabled = isBuyLinkEnabled;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises change notifications for the properties shown to the user, so bindings re-read
        /// Color and PartNumber, which are computed on each get from the current culture and
        /// region.
        /// </summary>
        internal void CultureUpdated()
        {
            NotifyPropertyChanged("Color");
            NotifyPropertyChanged("Material");
            NotifyPropertyChanged("PartNumber");
        }

        private readonly List<PartNumberInfo> _partNumbers;
        private readonly string _partNumberId;
        private readonly MarketRegion _marketRegion;
        private readonly string _labelsPerRoll;
        private readonly string _rollsPerBox;
        private readonly MaterialType _material;
        private readonly ImmutableDictionary<string, string> _colors;
        private bool _isBuyLinkEnabled;
    }
}
