namespace DYMO.LabelAPI
{
	using DYMO.CrossPlatform.Common;
	using DYMO.LabelAPI.Interfaces;

	/// <summary>
	/// Die-cut paper has a fixed length and a per-paper print offset in addition to the shared
	/// width and margins.
	/// </summary>
	public class DieCutPaperInfo : BasePaperInfo, IDieCutPaperInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DieCutPaperInfo"/> class.
		/// </summary>
		/// <param name="margins">The margins.</param>
		/// <param name="width">The width.</param>
		/// <param name="length">The length.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="name">The name.</param>
		/// <param name="platform">The platform.</param>
		/// <param name="orientation">The orientation.</param>
		public DieCutPaperInfo(ILabelMargin margins, float width, float length, DYMOPoint offset, string name, EPaperPlatform platform, ELabelOrientation orientation)
			: base(orientation, margins, width, name, platform)
		{
			this.Length = length;
			this.Offset = offset;
		}

		/// <summary>
		/// Gets or sets the length.
		/// </summary>
		/// <value>The length.</value>
		public float Length { get; protected set; }

		/// <summary>
		/// Gets or sets the offset.
		/// </summary>
		/// <value>The offset.</value>
		public DYMOPoint Offset { get; protected set; }

		/// <summary>
		/// Printable area with margins removed. Example: length 4, width 2, leader and trailer
		/// 0.25, header and footer 0.1 gives landscape origin (0.25, 0.1), size 3.5 x 1.8; portrait
		/// swaps the size and starts at (footer, leader).
		/// </summary>
		public DYMORect LayoutBounds(ELabelOrientation orientation)
		{
			if (orientation == ELabelOrientation.Landscape)
			{
				return new DYMORect(new DYMOPoint(this.Margins.Leader, this.Margins.Header), new DYMOSize(this.Length - this.Margins.Leader - this.Margins.Trailer, this.Width - this.Margins.Header - this.Margins.Footer));
			}
			else
			{
				return new DYMORect(new DYMOPoint(this.Margins.Footer, this.Margins.Leader), new DYMOSize(this.Width - this.Margins.Header - this.Margins.Footer, this.Length - this.Margins.Leader - this.Margins.Trailer));
			}
		}
	}
}
