namespace DYMO.LabelAPI
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Xml.Linq;
	using DYMO.CrossPlatform.Common.Interfaces;
	using DYMO.LabelAPI.Interfaces;
	using DYMO.CrossPlatform.Common;

	/// <summary>
	/// Die-cut label; adds the corner radius and the outline drawing commands read from the
	/// catalogue.
	/// </summary>
	public class DieCutLabelInfo : BaseLabelInfo<IDieCutPaperInfo>, IDieCutLabelInfo
	{
		private List<IDrawCommand> _drawCommands = new List<IDrawCommand>();

		/// <summary>
		/// Gets or sets the corner radius.
		/// </summary>
		/// <value>The corner radius.</value>
		public float CornerRadius { get; private set; }

		/// <summary>
		/// Gets or sets the draw commands.
		/// </summary>
		/// <value>The draw commands.</value>
		public IEnumerable<IDrawCommand> DrawCommands
		{
			get { return this._drawCommands; }
			// The incoming sequence is copied into a list, so later changes to the caller's
			// sequence are not seen.
			protected set { this._drawCommands = value.ToList<IDrawCommand>(); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DieCutLabelInfo"/> class.
		/// </summary>
		/// <param name="element">The element.</param>
		public DieCutLabelInfo(XElement element)
			:base(element)
		{
			// CornerRadius is required, and float.Parse uses the invariant culture here, like the
			// invariant scope used for draw commands.
			this.CornerRadius = float.Parse(element.Attribute("CornerRadius").Value, CultureInfo.InvariantCulture);

			// Only the first descendant is checked; draw commands are read only when that first
			// child element is named DrawCommands.
			XElement drawCmdIdentifier = element.Descendants().FirstOrDefault<XElement>();
			if (drawCmdIdentifier != null && drawCmdIdentifier.Name.LocalName.Equals("DrawCommands"))
			{
				this.GetDrawCommands(drawCmdIdentifier);
			}
		}

		/// <summary>
		/// Gets the draw commands.
		/// </summary>
		/// <param name="dcElement">The dc element.</param>
		protected void GetDrawCommands(XElement dcElement)
		{
			// Parsing runs under an invariant locale so decimal numbers in the commands read the
			// same in every culture.
			using (ScopeInvariantLocale newLocale = new ScopeInvariantLocale())
			{
				foreach (XElement drawCmdElement in dcElement.Elements())
				{
					this._drawCommands.Add(DrawCommandFactory.CreateDrawCommand(drawCmdElement));
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DieCutLabelInfo" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="paperInfo">The paper info.</param>
		public DieCutLabelInfo(string name, IDieCutPaperInfo paperInfo)
			: base(name, paperInfo, DYMOColor.White, DYMOColor.Black)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DieCutLabelInfo"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="paperInfo">The paper info.</param>
		/// <param name="backgroundColor">Color of the background.</param>
		/// <param name="foregroundColor">Color of the foreground.</param>
		public DieCutLabelInfo(string name, IDieCutPaperInfo paperInfo, DYMOColor backgroundColor, DYMOColor foregroundColor)
			: base(name, paperInfo, backgroundColor, foregroundColor)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DieCutLabelInfo"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="paperInfo">The paper info.</param>
		/// <param name="backgroundColor">Color of the background.</param>
		/// <param name="foregroundColor">Color of the foreground.</param>
		/// <param name="drawCommands">The draw commands.</param>
		public DieCutLabelInfo(string name, IDieCutPaperInfo paperInfo, DYMOColor backgroundColor, DYMOColor foregroundColor, IEnumerable<IDrawCommand> drawCommands)
			: this(name, paperInfo, backgroundColor, foregroundColor)
		{
			this._drawCommands = drawCommands.ToList<IDrawCommand>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DieCutLabelInfo"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="paperInfo">The paper info.</param>
		/// <param name="backgroundColor">Color of the background.</param>
		/// <param name="foregroundColor">Color of the foreground.</param>
		/// <param name="drawCommands">The draw commands.</param>
		/// <param name="material">The material.</param>
		public DieCutLabelInfo(string name, IDieCutPaperInfo paperInfo, DYMOColor backgroundColor, DYMOColor foregroundColor, IEnumerable<IDrawCommand> drawCommands, string material)
			:this(name, paperInfo, backgroundColor, foregroundColor, drawCommands)
		{
			this.Material = material;
		}

		public DieCutLabelInfo()
		{
		}

		/// <summary>
		/// Two die-cut labels are equal only if material, landscape layout bounds and name all
		/// match; Material must not be null on this side.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool isEqual = false;

			if (!(obj is DieCutLabelInfo))
			{
				return false;
			}

			DieCutLabelInfo rhs = (DieCutLabelInfo)obj;
			if (this.Material.Equals(rhs.Material) &&
				this.PaperInfo.LayoutBounds(ELabelOrientation.Landscape).Equals(rhs.PaperInfo.LayoutBounds(ELabelOrientation.Landscape)) &&
				this.Name.Equals(rhs.Name))
			{
				isEqual = true;
			}

			return isEqual;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
