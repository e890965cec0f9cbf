using DYMO.CrossPlatform.Common.Enums;
using System.Resources;

namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Represents information about an editable range.
    /// </summary>
    public class UnitDependentEditableRangeAttribute : EditableRangeAttribute
    {
        /// <summary>
        /// These fields shadow the base class's private ones; Postscript is overridden, so the base
        /// fields stay unused.
        /// </summary>
        private ResourceManager _resourceManager;
        private string _postscript;
        private string _message;

        /// <summary>
        /// Gets or sets the minimum value the editor should allow.
        /// </summary>
        public override float Minimum { get; set; }

        /// <summary>
        /// Gets or sets the maximum value the editor should allow.
        /// </summary>
        public override float Maximum { get; set; }

        /// <summary>
        /// Gets or sets the minimum change that the editor should make while adjusting the value.
        /// </summary>
        public override float Increment { get; set; }

        /// <summary>
        /// Gets or sets the postscript to display after the value in an editor.
        /// </summary>
        public override string Postscript
        {
            get { return _postscript; }
            set { _postscript = _resourceManager.GetString(value); }
        }

        /// <summary>
        /// Gets or sets the message to display after the value in an editor.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = _resourceManager.GetString(value); }
        }

        /// <summary>
        /// Gets or sets the measurement type
        /// </summary>
        public EMeasurementType MeasurementType { get; set; }

        /// <summary>
        /// Create an instance of an UnitDependentEditableRangeAttribute.
        /// </summary>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="increment">The increment value.</param>
        /// <param name="resourceType">The resource type.</param>
        public UnitDependentEditableRangeAttribute(float min, float max, float increment, System.Type resourceType)
            : base(min, max, increment)
        {
            // The overrides have their own backing fields, so the values are assigned again here;
            // the base constructor's virtual calls already went to these overrides.
            this.Minimum = min;
            this.Maximum = max;
            this.Increment = increment;
            // A manager now exists for every instance, so Postscript and Message can be set from
            // either constructor.
            _resourceManager = new ResourceManager(resourceType);
        }

        /// <summary>
        /// Create an instance of an EditableRange.
        /// </summary>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="increment">The increment value.</param>
        /// <param name="resourceType">The resource type.</param>
        /// <param name="postscript">The value for the postscript.</param>
        /// <param name="message">The value for the message.</param>
        /// <param name="measurementType">The measurement type.</param>
        public UnitDependentEditableRangeAttribute(float min, float max, float increment, System.Type resourceType, string postscript, string message, EMeasurementType measurementType)
            : this(min, max, increment, resourceType)
        {
            // Postscript and Message are resource keys that are resolved to text when set.
            this.Postscript = postscript;
            this.MeasurementType = measurementType;
            this.Message = message;
        }
    }
}
