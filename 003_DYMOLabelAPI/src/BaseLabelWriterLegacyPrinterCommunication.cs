namespace DYMO.LabelAPI
{
	using System;
	using System.Collections.Generic;

	using DYMO.CrossPlatform.Common;
	using DYMO.LabelAPI.Interfaces;
	using DYMO.LabelAPI.Public.Interfaces;

	/// <summary>
	/// LabelWriter printers place die-cut labels using margins, per-paper offsets and fixed
	/// corrections for durable stock.
	/// </summary>
	internal abstract class BaseLabelWriterLegacyPrinterCommunication : BaseLegacyPrinterCommunication
	{
		/// <summary>
		/// These variables account for the discrepancy between the way we request durable print offsets at level 1 and
		/// the way the printer actually interprets the requests.
		/// During testing, we found that labels with durable adhesive printed with a offset.  This offset is printer-dependent.  
		/// Addition Comments: Testing this offset is easy - print to a stock Durable label and you will see a space between 
		/// the top of the physical label and hte top of the printed label.
		/// </summary>
		private static Dictionary<string, Tuple<DYMOPoint, DYMOPoint>> _durableOffsets;

		/// <summary>
		/// Gets or sets the status.
		/// </summary>
		protected string Status { get; set; }

		static BaseLabelWriterLegacyPrinterCommunication()
		{
			InitDurableOffsets();
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseLabelWriterLegacyPrinterCommunication" /> class.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        /// <param name="printerCommunicationDecorator">The printer communication decorator.</param>
        /// <param name="printDecorator">The print decorator.</param>
        public BaseLabelWriterLegacyPrinterCommunication(string printerName, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator)
			: base(printerName, printerCommunicationDecorator, printDecorator)
		{
		}

		/// <summary>
		/// Gets the label offsets.
		/// </summary>
		/// <param name="label">The label.</param>
		/// <param name="custom">if set to <c>true</c> [custom].</param>
		/// <returns></returns>
		internal override DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom)
		{
			custom = false;
			DYMOPoint offsets = new DYMOPoint();
			// Continuous labels get zero offsets and a trimmed bitmap.
			if (label.LabelInfo is IDieCutLabelInfo)
			{
				IDieCutPaperInfo paper = label.LabelInfo.PaperInfo as IDieCutPaperInfo;

				// Durable offsets are stored in 300 DPI pixels and turned into inches; e.g. 3.8 px
				// is about 0.0127 in.
				DYMOPoint durableOffsets = ResolutionHelper.ToInchFromPixel(this.GetOffsetsForDurables(paper.Name, label.Orientation),
					new Resolution(300f));

				DYMOPoint offsetPoint = label.LayoutBounds.TopLeft;

				// A non-zero durable correction replaces the layout origin as the starting point.
				if (durableOffsets.X > 0 || durableOffsets.Y > 0)
				{
					offsetPoint = durableOffsets;

				}

				// With a paper offset the layout origin is subtracted, so the result is relative
				// to the layout bounds plus the paper offset, and the offsets are marked custom.
				if (paper.Offset.X != 0 || paper.Offset.Y != 0)
				{
					// rotating y flips the offset
					if (label.Orientation == ELabelOrientation.Portrait)
					{
						offsets = new DYMOPoint(offsetPoint.X - label.LayoutBounds.X + paper.Offset.X,
							offsetPoint.Y - label.LayoutBounds.Y + paper.Offset.Y);
					}
					else
					{
						offsets = new DYMOPoint(offsetPoint.X - label.LayoutBounds.X + paper.Offset.Y,
							offsetPoint.Y - label.LayoutBounds.Y + paper.Offset.X);
					}

					custom = true;
				}
				else
				{
					// With no paper offset, the starting point is used as an absolute offset.
					offsets = new DYMOPoint(offsetPoint.X, offsetPoint.Y); ;
				}

			}

			return offsets;
		}

		/// <summary>
		/// Gets the offsets for durables.
		/// </summary>
		/// <param name="paperName">Name of the paper.</param>
		/// <returns></returns>
		protected DYMOPoint GetOffsetsForDurables(string paperName, ELabelOrientation orientation)
		{
			DYMOPoint returnValue = new DYMOPoint();
			// Paper names without an entry get a zero offset; Item1 is for landscape and Item2 for
			// portrait.
			if (_durableOffsets.ContainsKey(paperName))
			{
				returnValue = (orientation == ELabelOrientation.Landscape) ? _durableOffsets[paperName].Item1 : _durableOffsets[paperName].Item2;
			}

			return returnValue;
		}

        /// <summary>
        /// Gets the label bitmap.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="offsets">The offsets.</param>
        /// <returns></returns>
        internal override DYMOBitmap GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored)
		{
			if (label.LabelInfo is IDieCutLabelInfo)
			{
				return BitmapFactory.CreateWithOffsets(label, resolution, offsets, isMirrored, false);
			}
			else
			{
				return BitmapFactory.CreateTrimmed(label, resolution, isMirrored, false);
			}
		}

		private static void InitDurableOffsets()
		{
			// Keys must match paper names exactly; values are in 300 DPI pixels.
			BaseLabelWriterLegacyPrinterCommunication._durableOffsets = new Dictionary<string, Tuple<DYMOPoint, DYMOPoint>>();
			BaseLabelWriterLegacyPrinterCommunication._durableOffsets.Add("1933083 Drbl 1 x 1 in", new Tuple<DYMOPoint, DYMOPoint>(new DYMOPoint(3.8f, 9.6f), new DYMOPoint(5.4f, 9.6f)));
			BaseLabelWriterLegacyPrinterCommunication._durableOffsets.Add("1933086 Drbl 4 x 6 in", new Tuple<DYMOPoint, DYMOPoint>(new DYMOPoint(5.1f, 21.1f), new DYMOPoint(5.4f, 21.1f)));
			BaseLabelWriterLegacyPrinterCommunication._durableOffsets.Add("1933087 Drbl 2-5/16 x 7-1/2 in", new Tuple<DYMOPoint, DYMOPoint>(new DYMOPoint(3.8f, 21.1f), new DYMOPoint(5.4f, 21.1f)));
			BaseLabelWriterLegacyPrinterCommunication._durableOffsets.Add("1933088 Drbl 2-5/16 x 4 in", new Tuple<DYMOPoint, DYMOPoint>(new DYMOPoint(3.8f, 22.4f), new DYMOPoint(5.4f, 22.4f)));
		}
	}
}
