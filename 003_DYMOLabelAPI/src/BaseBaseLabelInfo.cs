namespace DYMO.LabelAPI
{
	using System;

	using DYMO.CrossPlatform.Common.MVVM;
	using DYMO.LabelAPI.Interfaces;
	using DYMO.CrossPlatform.Common.Enums;

	/// <summary>
	/// Holds the plain properties shared by all label kinds; BaseLabelInfo fills them from the
	/// catalogue.
	/// </summary>
	public class BaseBaseLabelInfo<T> : BasePropertyNotify where T : IPaperInfo
	{
		private string _backgroundImage;
        private EMeasurementType measurementType;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseBaseLabelInfo{T}"/> class.
        /// </summary>
        public BaseBaseLabelInfo()
		{
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name { get; protected set; }

		/// <summary>
		/// Used for localization
		/// </summary>
		public string EnglishName { get; internal set; }

		public string MetricName { get; internal set; }

		/// <summary>
		/// Gets or sets the paper.
		/// </summary>
		/// <value>The paper.</value>
		public T PaperInfo { get; internal set; }

		/// <summary>
		/// Allows the developer to know which region this label info is targeted for
		/// </summary>
		public EDYMO_Region Region { get; internal set; }

		public string Material { get; internal set; }

		/// <summary>
		/// Gets or sets the SKU.
		/// </summary>
		/// <value>The SKU.</value>
		public string SKU { get; protected set; }

		public string SearchTerms { get; internal set; }

		public float[] ColorMatrix { get; internal set; }

		public string GroupName { get; internal set; }

		public string GroupNameMetric { get; internal set; }

		public string D1Width { get; internal set; }

		public string D1WidthMetric { get; internal set; }

		/// <summary>
		/// Gets or sets the color of the background.
		/// </summary>
		/// <value>The color of the background.</value>
		public DYMOColor BackgroundColor { get; protected set; }

		/// <summary>
		/// Gets or sets the name of the background image.
		/// </summary>
		/// <value>The name of the background image.</value>
		public string BackgroundImage
		{
			get
			{
				// Never returns null: an unset image reads as an empty string, and the empty
				// string is then kept.
				if (this._backgroundImage == null)
				{
					this._backgroundImage = string.Empty;
				}
				return this._backgroundImage;
			}
			internal set
			{
				this._backgroundImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the color of the foreground.
		/// </summary>
		/// <value>The color of the foreground.</value>
		public DYMOColor ForegroundColor { get; protected set; }

		/// <summary>
		/// Base rule: compatible only when both papers compare equal, which for BasePaperInfo means
		/// the same paper name.
		/// </summary>
		public virtual bool IsCompatibleWith(ILabelInfo<IPaperInfo> other)
		{
			if (other == null)
			{
				return false;
			}

			// Throws if other has a null PaperInfo.
			return other.PaperInfo.Equals(this.PaperInfo);
		}

        /// <summary>
        /// Gets or sets the type of the measurement.
        /// This is used in pair with the DisplayName property.
        /// </summary>
        /// <value>
        /// The type of the measurement.
        /// </value>
        public EMeasurementType MeasurementType
        {
            get
            {
                return this.measurementType;
            }
            set
            {
                this.measurementType = value;
                // DisplayName depends on MeasurementType, so listeners are told that DisplayName
                // changed, not MeasurementType.
                this.OnPropertyChanged(nameof(this.DisplayName));
            }
        }

        /// <summary>
        /// Chooses the which kind of name should be provided to the client,
        /// based on the provided parmeter and current reagion
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName
        {
            get
            {
                // Only the US region honours the measurement choice; every other region always
                // gets the metric name.
                if (DYMORegionHelper.CurrentRegion == EDYMO_Region.US)
                {
                    if (this.MeasurementType == EMeasurementType.English)
                    {
                        return this.EnglishName;
                    }
                    else
                    {
                        return this.MetricName;
                    }
                }
                else
                {
                    return this.MetricName;
                }
            }
        }

        /// <summary>
        /// Gets or sets the long name for this label.
        /// </summary>
        /// <value>
        /// The name of the long.
        /// </value>
        public string LongName { get; set; }

        public string DriverName { get; internal set; }

        /// <summary>
        /// The hash is taken from the name, matching Equals, so two equal labels hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Name == null ? 0 : this.Name.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            bool isEqual = false;

            // Equality is by Name only, and only against BaseLabelInfo<T> with the same T.
            BaseLabelInfo<T> rhs = obj as BaseLabelInfo<T>;
            if ((rhs != null) && (rhs.Name.Equals(this.Name)))
            {
                isEqual = true;
            }

            return isEqual;
        }

    }
}
