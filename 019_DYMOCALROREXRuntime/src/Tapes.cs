/*
 * Builds the list of tapes an installed printer can print on. It asks the printing gateway for the
 * driver's paper list, and for each name in a fixed table that the driver also reports, it adds a
 * TapeInfo that pairs the tape width with that paper and the printer's aligned leader. The
 * constructor must set Printer before it calls UpdateTapes, because the setter looks up
 * AlignedLeader by driver name and UpdateTapes passes that value into every TapeInfo.
 */
using System.Collections.Generic;
using System.Linq;
using DYMO.Common;
using DYMO.Common.PrinterSupport.Interfaces;
using DYMO.CALROREX.Runtime.PrinterSupport;
using DYMO.CALROREX.Runtime.PrinterSupport.Interfaces;
using DYMO.Managed;
using DYMO.Common.PrinterSupport;

namespace DYMO.CALROREX.Runtime
{
	public class Tapes : List<ITapeInfo>
	{
		/// <summary>
		/// Keys must equal the driver's paper names exactly. Several names share one width, e.g.
		/// three names map to tw12, so one width can appear in more than one list entry.
		/// </summary>
		static readonly Dictionary<string, TapeWidth> _tapes = new Dictionary<string, TapeWidth>
		{
			                                               {"06 mm (1/4\") Label", TapeWidth.tw6},
			                                               {"09 mm (3/8\") Label", TapeWidth.tw9},
			                                               {"12 mm (1/2\") Label", TapeWidth.tw12},
			                                               {"19 mm (3/4\") Label", TapeWidth.tw19},
			                                               {"24 mm (1\") Label", TapeWidth.tw24},
			                                               {"6mm DZ Label", TapeWidth.tw6},
			                                               {"9mm DZ Label", TapeWidth.tw9},
			                                               {"12mm DZ Label", TapeWidth.tw12},
			                                               {"19mm DZ Label", TapeWidth.tw19},
			                                               {"24mm DZ Label", TapeWidth.tw24},
			                                               {"41.1mm DZ Label", TapeWidth.tw41},
			                                               {"53.8mm DZ Label", TapeWidth.tw54},
			                                               {"6mm HST DZ Label", TapeWidth.tw6},
			                                               {"12mm HST DZ Label", TapeWidth.tw12},
			                                               {"24mm HST DZ Label", TapeWidth.tw24},
			                                               {"53.8mm HST DZ Label", TapeWidth.tw54}
		                                               };

		public Tapes(InstalledPrinter printer)
		{
			Printer = printer;
			UpdateTapes();
		}

		/// <summary>
		/// Gets the <see cref="TapeInfo"/> for specified tape width
		/// </summary>
		/// <param name="tapeWidth">tape width</param>
		/// <returns><see cref="TapeInfo"/> for specified tape width</returns>
		public ITapeInfo this[TapeWidth tapeWidth]
		{
			get
			{
				// Several entries can share a width, and FP.Find's First decides which of them is
				// returned.
				return FP.Find<ITapeInfo>(this, ti => ti.TapeWidth == tapeWidth).First;
			}
		}

		/// <summary>
		/// Gets information if specified tape width is supperted by printer
		/// </summary>
		/// <param name="tapeWidth">tape width</param>
		public bool IsTapeSupported(TapeWidth tapeWidth)
		{
			// A null result from the indexer counts as unsupported.
			return this[tapeWidth] != null;
		}

		/// <summary>
		/// Gets or sets corresponding <see cref="DYMO.Common.PrinterSupport.InstalledPrinter"/>. Updates tape collection when <see cref="DYMO.Common.PrinterSupport.InstalledPrinter"/> is changed.
		/// </summary>
		public InstalledPrinter Printer
		{
			get { return _printer; }
			private set
			{
				_printer = value;
				// Only AlignedLeader is refreshed here; the tape list is rebuilt by UpdateTapes,
				// which only the constructor calls.
				AlignedLeader = PrinterInfoDictionary.Instance[_printer.DriverName].AlignedLeader;
			}
		}

		public double AlignedLeader
		{
			get { return _alignedLeader; }
			private set { _alignedLeader = value; }
		}

		void UpdateTapes()
		{
			// Clearing first keeps a repeated call from duplicating entries.
			Clear();
			var papers = PrintingSupportGateway.GetPrinterPaperInfos(Printer);
			foreach (var supportedPaper in _tapes)
			{
				var paper = FindPaperByName(supportedPaper.Key, papers);
				if (paper != null)
					Add(new PrinterSupport.TapeInfo(supportedPaper.Value, paper, AlignedLeader));
			}
		}

		IDriverPaperInfo FindPaperByName(string paperName, List<IDriverPaperInfo> papers)
		{
			IDriverPaperInfo paper = null;
			// The match is exact and case-sensitive, and the first reported paper with that name
			// is used; null means the driver does not offer it.
			if (papers.Exists(x => x.Name.Equals(paperName)))
				paper = papers.Where(x => x.Name.Equals(paperName)).First();
			return paper;
		}

		#region Fields

		double _alignedLeader;
		InstalledPrinter _printer;

		#endregion
	}
}
