using System.Resources;

namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Represents information about an editable range.
    /// </summary>
    public class EditableRangeAttribute : EditableAttribute
    {
        private ResourceManager _resourceManager;
        private string _postscript;

        /// <summary>
        /// Gets or sets the minimum value the editor should allow.
        /// </summary>
        public virtual float Minimum { get; set; }

        /// <summary>
        /// Gets or sets the maximum value the editor should allow.
        /// </summary>
        public virtual float Maximum { get; set; }

        /// <summary>
        /// Gets or sets the minimum change that the editor should make while adjusting the value.
        /// </summary>
        public virtual float Increment { get; set; }

        /// <summary>
        /// Gets or sets the postscript to display after the value in an editor.
        /// </summary>
        public virtual string Postscript
        {
            get { return _postscript; }
            // The value is a resource key; _resourceManager is null unless the five-argument
            // constructor ran, so assigning Postscript otherwise throws.
            set { _postscript = _resourceManager.GetString(value); }
        }

        /// <summary>
        /// Create an instance of an EditableRange.
        /// </summary>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="increment">The increment value.</param>
        public EditableRangeAttribute(float min, float max, float increment)
        {
            this.Minimum = min;
            this.Maximum = max;
            this.Increment = increment;
        }

        /// <summary>
        /// Create an instance of an EditableRange.
        /// </summary>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="increment">The increment value.</param>
        /// <param name="postscript">The value for the postscript.</param>
        /// <param name="resourceType">The resource type.</param>
        public EditableRangeAttribute(float min, float max, float increment, string postscript, System.Type resourceType)
            : this(min, max, increment)
        {
            _resourceManager = new ResourceManager(resourceType);
            // Postscript is set after the manager, because its setter needs the manager for the
            // lookup.
            this.Postscript = postscript;
        }
    }
}
