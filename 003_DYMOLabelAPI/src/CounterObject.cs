using System;
using System.Xml;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Globalization;
using ConstLoc = DYMO.LabelAPI.Resources.Localization.LabelObjectNameLoc;



namespace DYMO.LabelAPI
{
    /// <summary>
    /// Counter text object.
    /// </summary>
    [DYMOLabelObjectExport(typeof(ILabelObject), "CounterObject", typeof(ICounterObject), typeof(ConstLoc), "Counter", "counter", ESortOrder.sortorderCounterObject)]
    public class CounterObject : BasePrePostTextObject, ICounterObject
    {
        /// <summary>
        /// Constants
        /// </summary>
        private const string STARTAT = "StartAt";
        private const string INCREMENT = "Increment";
        private const string TEXT_WIDTH = "TextWidth";
        private const string LEADING_ZEROS = "PrintLeadingZeros";
        /// <summary>
        /// Upper bound for TextWidth, and so for the number of digits padded with leading zeros.
        /// </summary>
        private const int MAX_ZEROS = 100;

        /// <summary>
        /// Update the count by the specified amount.
        /// </summary>
        /// <param name="specificValue">The specific amount to increment the Count. Default is the Increment.</param>
        public void Update(string specificValue = "")
        {
            // Update the Label->Object.
            if (string.IsNullOrWhiteSpace(specificValue))
            {
                // Update changes Count but not the span text. The new value appears when
                // UpdateText runs, for example on Render.
                Count += _increment;
            }
            else
            {
                int updateValue = 0;
                // A non-numeric value leaves Count unchanged, but the content change below is
                // still raised.
                if (int.TryParse(specificValue, out updateValue))
                {
                    Count += updateValue;
                }
            }
            OnContentChanged(null, "UpdateValues");
        }

        private bool UpdateValues { get; set; } = false;


        /// <summary>
        /// The current count.
        /// </summary>
        private int Count = 1;

        /// <summary>
        /// Starting count value.
        /// </summary>
        public int StartAt
        {
            get
            {
                return _startAt;
            }
            set
            {
                _startAt = value;
                // Resets the running count, so assigning StartAt (including on deserialize)
                // restarts counting.
                Count = value;
                UpdateText();
                OnContentChanged(null, STARTAT);
            }
        }

        /// <summary>
        /// Increment/Decrement value for during each print.
        /// </summary>
        public int Increment
        {
            get
            {
                return _increment;
            }
            set
            {
                _increment = value;
                UpdateText();
                OnContentChanged(null, INCREMENT);
            }
        }

        /// <summary>
        /// Total width of the text.  Max=100
        /// </summary>
        public int TextWidth
        {
            get
            {
                return _textWidth;
            }
            set
            {
                // Clamped to 0..100. Example: 250 becomes 100, and -3 becomes 0.
                _textWidth = Math.Max(Math.Min(value, MAX_ZEROS), 0);
                UpdateText();
                OnContentChanged(null, TEXT_WIDTH);
            }
        }

        /// <summary>
        /// True to print leading zeros in the result.
        /// </summary>
        public bool PrintLeadingZeros
        {
            get
            {
                return _printLeadingZeros;
            }
            set
            {
                _printLeadingZeros = value;
                UpdateText();
                OnContentChanged(null, LEADING_ZEROS);
            }
        }

        private bool _printLeadingZeros = false;
        private int _startAt = 1;
        private int _increment = 1;
        private int _textWidth = 1;

        /// <summary>
        /// Constructor
        /// </summary>
        public CounterObject()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the object.</param>
        /// <param name="layout">Object layout</param>
        /// <param name="IsCloning">For cloning.  Bypass the default text.</param>
        public CounterObject(string name, ObjectLayout layout, bool IsCloning = false) : base(name, layout, IsCloning)
        {
        }

        /// <summary>
        ///  Returns the content of the text span.
        /// </summary>
        /// <returns></returns>
        protected override string GetText()
        {
            string formatString = "G";
            if (PrintLeadingZeros)
            {
                // One '0' per digit of width. Example: width 4 and count 7 give "0007"; count
                // 12345 gives "12345", with no truncation. Width 0 yields an empty format, which
                // formats like "G".
                formatString = new String('0', TextWidth);
            }
            return Count.ToString(formatString);
        }

        /// <summary>
        /// Event handler for the Formatted Property Changed event inherited from the TextObject.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void FormattedTextChanged(object sender, DYMOFormattedTextChangedEventArgs e)
        {
            // The formatted-text args are forwarded under the name "FormattedText".
            OnContentChanged(e, nameof(FormattedText));
        }

        /// <summary>
        /// Implementation for the clone method.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            ObjectLayout layout = (ObjectLayout)Layout.Clone();

            // Passes isCloning = true, then clears it once CloneHelper has copied everything.
            CounterObject b = new CounterObject(Name, layout, true);
            CloneHelper(b);
            b.IsCloning = false;
            return b;
        }

        /// <summary>
        ///  Clone helper method.
        /// </summary>
        /// <param name="other"></param>
        protected override void CloneHelper(BaseLabelObject other)
        {
            base.CloneHelper(other);

            CounterObject item = (CounterObject)other;

            item.FitMode = FitMode;

            item.Increment = Increment;
            // StartAt resets Count, so Count is copied after it to keep the current position.
            item.StartAt = StartAt;
            item.PrintLeadingZeros = PrintLeadingZeros;
            item.TextWidth = TextWidth;
            item.Count = Count;

            var value = FormattedText.Clone();

            // The formatted text is replaced last, overriding the text the setters above
            // regenerated.
            item.FormattedText = (DYMOFormattedText)value;
        }

        /// <summary>
        ///  Test Equality.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            CounterObject other = obj as CounterObject;
            bool equal = base.Equals(obj);

            if (other != null)
            {
                // Starting Position, Increment, Total Text
                if (equal)
                {
                    // Count is not compared, so two counters at different positions can be equal.
                    if (!StartAt.Equals(other.StartAt) || !Increment.Equals(other.Increment) ||
                        !TextWidth.Equals(other.TextWidth) || !PrintLeadingZeros.Equals(other.PrintLeadingZeros))
                    {
                        equal = false;
                    }
                }
            }
            return equal;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Implementation of the Xml Serialization.
        /// </summary>
        /// <param name="writer"></param>
        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            // Field order here must match ReadProperties.
            writer.WriteElementString(STARTAT, StartAt.ToString());
            writer.WriteElementString(INCREMENT, Increment.ToString());
            writer.WriteElementString(TEXT_WIDTH, TextWidth.ToString());
            writer.WriteElementString(LEADING_ZEROS, PrintLeadingZeros.ToString());
        }

        /// <summary>
        /// Implementation of the Xml Deserialization.
        /// </summary>
        /// <param name="reader"></param>
        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // Assigning StartAt resets Count, so a deserialized counter starts from StartAt.
            StartAt = reader.ReadElementContentAsInt();
            Increment = reader.ReadElementContentAsInt();
            TextWidth = reader.ReadElementContentAsInt();
            // Boolean.Parse accepts the "True"/"False" text written by bool.ToString.
            PrintLeadingZeros = Boolean.Parse(reader.ReadElementContentAsString());
        }
    }
}
