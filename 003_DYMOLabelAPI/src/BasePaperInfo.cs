namespace DYMO.LabelAPI
{
	using DYMO.CrossPlatform.Common;
	using DYMO.LabelAPI.Interfaces;

	/// <summary>
	/// Shared paper data: orientation, margins, width, name and platform; equality is by name.
	/// </summary>
	public abstract class BasePaperInfo : IPaperInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BasePaperInfo" /> class.
		/// </summary>
		/// <param name="orientation">The orientation.</param>
		/// <param name="margins">The margins.</param>
		/// <param name="width">The width.</param>
		/// <param name="name">The name.</param>
		/// <param name="platform">The platform.</param>
		public BasePaperInfo(ELabelOrientation orientation, ILabelMargin margins, float width, string name, EPaperPlatform platform)
		{
			this.DefaultOrientation = orientation;
			this.Margins = margins;
			this.Width = width;
			this.Name = name;
			this.Platform = platform;
		}

		/// <summary>
		/// Gets or sets the platform.
		/// </summary>
		/// <value>The platform.</value>
		public EPaperPlatform Platform { get; protected set; }

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		public float Width { get; protected set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; protected set; }

		/// <summary>
		/// Gets or sets the margins.
		/// </summary>
		/// <value>The margins.</value>
		public virtual ILabelMargin Margins { get; protected set; }

		/// <summary>
		/// Gets or sets the default orientation for this paper type
		/// </summary>
		/// <value>The default orientation.</value>
		public ELabelOrientation DefaultOrientation { get; protected set; }

		/// <summary>
		/// Layouts the bounds.
		/// </summary>
		/// <param name="labelLength">Length of the label.</param>
		/// <param name="orientation">The orientation.</param>
		/// <returns></returns>
		protected DYMORect LayoutBounds(float labelLength, ELabelOrientation orientation = ELabelOrientation.Landscape)
		{
			// Landscape runs the label length along X. Example: length 3, width 1, leader 0.2,
			// trailer 0.1, header 0.05, footer 0.05 gives origin (0.2, 0.05) and size 2.7 x 0.9;
			// portrait gives origin (0.05, 0.2) and size 0.9 x 2.7.
			if (orientation == ELabelOrientation.Landscape)
			{
				return new DYMORect(new DYMOPoint(this.Margins.Leader, this.Margins.Header), new DYMOSize(labelLength - this.Margins.Leader - this.Margins.Trailer, this.Width - this.Margins.Header - this.Margins.Footer));
			}
			else
			{
				return new DYMORect(new DYMOPoint(this.Margins.Footer, this.Margins.Leader), new DYMOSize(this.Width - this.Margins.Header - this.Margins.Footer, labelLength - this.Margins.Leader - this.Margins.Trailer));
			}
		}

		/// <summary>
		/// Only the name is compared, so papers with different sizes but the same name are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			BasePaperInfo rhs = obj as BasePaperInfo;
			bool isEqual = false;

			if (rhs != null && this.Name.Equals(rhs.Name))
			{
				isEqual = true;
			}

			return isEqual;
		}

		public override int GetHashCode()
		{
			return this.Name != null ? this.Name.GetHashCode() : 0;
		}
	}
}
