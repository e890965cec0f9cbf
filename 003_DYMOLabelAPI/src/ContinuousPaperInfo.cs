namespace DYMO.LabelAPI
{
	using DYMO.CrossPlatform.Common;
	using DYMO.LabelAPI.Interfaces;

	/// <summary>
	/// Continuous tape has no fixed length, so the label length is supplied when layout bounds are
	/// asked for.
	/// </summary>
	public class ContinuousPaperInfo : BasePaperInfo, IContinuousPaperInfo
	{
		private ILabelMargin _margin = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContinuousPaperInfo"/> class.
		/// </summary>
		/// <param name="margins">The margins.</param>
		/// <param name="width">The width.</param>
		/// <param name="name">The name.</param>
		/// <param name="platform">The platform.</param>
		/// <param name="tapeWidth">Width of the tape.</param>
		public ContinuousPaperInfo(ILabelMargin margins, float width, string name, EPaperPlatform platform, ETapeWidth tapeWidth)
			: base(ELabelOrientation.Landscape, margins, width, name, platform)
		{
			this.TapeWidth = tapeWidth;
		}

		#region IContinuousPaperInfo Members

		/// <summary>
		/// Papers match when equal by name, or when both are one of the two special D1 tapes, which
		/// count as interchangeable.
		/// </summary>
		public bool IsCompatibleWith(IContinuousPaperInfo other)
		{
			ContinuousPaperInfo otherPaper = other as ContinuousPaperInfo;
			bool isEqual = false;

			// other must not be null; otherPaper is used only when other is a ContinuousPaperInfo.
			if (other.Equals(this))
			{
				isEqual = true;
			}
			else if (this.IsSpecial && otherPaper.IsSpecial)
			{
				isEqual = true;
			}

			return isEqual;
		}

		/// <summary>
		/// Gets or sets the width of the tape.
		/// </summary>
		/// <value>The width of the tape.</value>
		public ETapeWidth TapeWidth { get; private set; }

		public bool IsSpecial
		{
			get
			{
				if (base.Name.Equals("9mm D1") || base.Name.Equals("12mm D1"))
					return true;
				else
					return false;
			}
		}

		public DYMORect LayoutBounds(float length, ELabelOrientation orientation)
		{
			return base.LayoutBounds(length, orientation);
		}

		/// <summary>
		/// An override margin set here wins; until then the constructor margins are used. Code that
		/// reads Margins through BasePaperInfo, including LayoutBounds, still sees the constructor
		/// margins.
		/// </summary>
		public new ILabelMargin Margins
		{
			get
			{
				if (_margin == null)
					return base.Margins;
				return _margin;
			}
			set
			{
				_margin = value;
			}
		}

		#endregion
	}
}
