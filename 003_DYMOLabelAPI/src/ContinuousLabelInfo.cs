namespace DYMO.LabelAPI
{
	using System.Xml.Linq;

	using DYMO.CrossPlatform.Common.Interfaces;
	using DYMO.LabelAPI.Interfaces;

	/// <summary>
	/// Continuous-tape label; its compatibility test goes through the paper's own rule instead of
	/// plain paper equality.
	/// </summary>
	public class ContinuousLabelInfo : BaseLabelInfo<IContinuousPaperInfo>, IContinuousLabelInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ContinuousLabelInfo"/> class.
		/// </summary>
		/// <param name="element">The element.</param>
		public ContinuousLabelInfo(XElement element)
			: base(element)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ContinuousLabelInfo" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="paperInfo">The paper info.</param>
		public ContinuousLabelInfo(string name, IContinuousPaperInfo paperInfo)
			: base(name, paperInfo, DYMOColor.White, DYMOColor.Black)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ContinuousLabelInfo" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="paperInfo">The paper info.</param>
		/// <param name="backgroundColor">Color of the background.</param>
		/// <param name="foregroundColor">Color of the foreground.</param>
		public ContinuousLabelInfo(string name, IContinuousPaperInfo paperInfo, DYMOColor backgroundColor, DYMOColor foregroundColor)
			: base(name, paperInfo, backgroundColor, foregroundColor)
		{
		}

		public override bool IsCompatibleWith(ILabelInfo<IPaperInfo> other)
		{
			if (other == null)
			{
				return false;
			}

			// A non-continuous paper on the other label is never compatible.
			IContinuousPaperInfo otherPaper = other.PaperInfo as IContinuousPaperInfo;

			if (otherPaper == null || otherPaper.IsCompatibleWith(this.PaperInfo) == false)
			{
				return false;
			}

			return true;
		}
	}
}
