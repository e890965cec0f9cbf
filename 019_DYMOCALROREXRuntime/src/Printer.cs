/*
 * Defines the abstract base for a label printer that wraps an installed printer's name and driver
 * name. It lazily builds and caches the papers the printer can use: die-cut, continuous and
 * cassette consumables. These come mainly from VirtualPapers looked up by driver name, with
 * die-cut adding driver-reported papers and continuous letting subclasses append their own.
 * Connection flags and the wireless queries ask PrintingSupportGateway by printer name, while
 * dummy printers answer false without asking. A visitor decides label support by label kind, and
 * GetPrintQueue turns a printer name into a local, shared or network queue.
 */
namespace DYMO.CALROREX.Runtime
{
	#region Usings

	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing.Printing;
	using System.Linq;
	using System.Printing;
	using System.Windows;
	using DYMO.Common;
	using DYMO.Common.PrinterSupport;
	using DYMO.CALROREX.Runtime.PrinterSupport;
	using DYMO.Managed;

	#endregion

	public abstract class Printer : IDYMOPrinter
	{
		#region Fields

		/// <summary>
		/// Source of Name and DriverName; every paper lookup below is keyed by DriverName.
		/// </summary>
		private InstalledPrinter _installedPrinter;
		/// <summary>
		/// These three caches and _resolutions stay null until their property is first read, then
		/// keep the built result for the instance's lifetime.
		/// </summary>
		private PrinterPapers<DieCutPaperInfo> _dieCutPapers;
		private PrinterPapers<ContinuousPaperInfo> _continuousPapers;
		private PrinterPapers<DZConsumable> _dzConsumables;
		private List<Resolution> _resolutions;

		#endregion

		#region Construction

		internal Printer( InstalledPrinter printer )
		{
			_installedPrinter = printer;
		}

		// Temporarily used for checking paper infos for dummy printers
		internal Printer(string driverName, string printerName)
		{
			// InstalledPrinter takes the printer name first and the driver name second, the
			// reverse of this constructor's parameter order.
			var installedPrinter = new InstalledPrinter(printerName, driverName);	
			_installedPrinter = installedPrinter;
			// With IsDummy set, the connection properties return false without a gateway call, and
			// InitDieCutPapers stops after the virtual papers.
			IsDummy = true;
		}

		#endregion

		#region Properties

		protected InstalledPrinter InstalledPrinter
		{
			get { return _installedPrinter;}
		}

		#region Papers

		public virtual PrinterPapers<DieCutPaperInfo> DieCutPapers
		{
			get
			{
				if ( _dieCutPapers == null )
				{
					_dieCutPapers = InitDieCutPapers();
				}

				return _dieCutPapers;
			}
		}

		public virtual PrinterPapers<ContinuousPaperInfo> ContinuousPapers
		{
			get
			{
				if ( _continuousPapers == null )
				{
					_continuousPapers = InitContinuousPapers();
				}

				return _continuousPapers;
			}
		}

		public virtual PrinterPapers<DZConsumable> DZConsumables
		{
			get
			{
				if ( _dzConsumables == null )
				{
					_dzConsumables = InitDZConsumables();
				}

				return _dzConsumables;
			}
		}

		/// <summary>
		/// Pairs each cassette label from LabelInfos with this driver's virtual paper of the same
		/// paper name and with the cassette info under the label's Id. Continuous labels must have
		/// the DZ cassette platform and die-cut labels the Cassette platform. A label whose paper
		/// this driver does not define is skipped.
		/// </summary>
		private PrinterPapers<DZConsumable> InitDZConsumables()
		{
			var labelInfos = new LabelInfos();
			var cassettesInfos = new CassetteInfoDictionary();
			var dzConsumables = new List<DZConsumable>();
			var dzConsumablesPapers = new PrinterPapers<DZConsumable>(dzConsumables);

			var continuousInfos = labelInfos.ContinuousInfos.Cast<ContinuousLabelInfo>().Where(info => info.CassettePlatform == ECassettePlatform.DZ);
			var dieCutInfos = labelInfos.DieCutInfos.Cast<DieCutLabelInfo>().Where(info=>info.Platform == ELabelPlatform.Cassette);

			foreach (var info in continuousInfos)
			{
				IPaperInfo paper = VirtualPapers.Instance.ContinuousPapers[DriverName, info.PaperName];

				if (paper == null)
				{
					continue;
				}

				var dzConsumable = new DZConsumable(cassettesInfos[info.Id], info, paper);
				dzConsumables.Add(dzConsumable);
			}

			foreach (var info in dieCutInfos)
			{
				IPaperInfo paper = VirtualPapers.Instance.DieCutPapers[DriverName, info.PaperName];

				if (paper == null)
				{
					continue;
				}

				var dzConsumable = new DZConsumable(cassettesInfos[info.Id], info, paper);
				//needed for shrinkWrap printing
				if(dzConsumable.LabelLayoutType == ELabelLayoutType.HeatShrinkPreSized)
				{
					// The image origin is set at x 0 and y equal to the Bottom of the portrait
					// printable area, so its y is the area's top plus its height.
					dzConsumable.LabelImageOrigin = new Point(0d, info.PaperInfo.GetPrintableArea(PaperOrientation.Portrait).Bottom);
				}
				dzConsumables.Add(dzConsumable);
			}

			return dzConsumablesPapers;
		}

		private PrinterPapers<DieCutPaperInfo> InitDieCutPapers()
		{
			var result = new List<DieCutPaperInfo>();

			// Virtual papers for this driver go in first; null means the driver defines none.
			IEnumerable<DieCutPaperInfo> virtualPapers = VirtualPapers.Instance.DieCutPapers[DriverName];

			if ( virtualPapers != null )
			{
				foreach ( var dieCutPaperInfo in virtualPapers )
				{
					result.Add( dieCutPaperInfo );
				}
			}

			// get current
			if ( IsDummy ) return new PrinterPapers<DieCutPaperInfo>( result );

			// Only reached for real printers, since dummies returned above, so driver-reported
			// papers are only added for installed printers.
			var paperInfos = PrintingSupportGateway.GetPrinterPaperInfos( _installedPrinter );

			foreach ( var paper in paperInfos)
			{
				string paperName = paper.Name;

				// Virtual papers win over driver papers of the same name, and papers with no name
				// are dropped.
				if ( VirtualPapers.Instance.DieCutPapers[DriverName, paperName] != null || string.IsNullOrEmpty(paperName))
				{
					// virtual already in
					continue;
				}

				UpdateDieCutPaperDimensionAction setDimensionsCallback = null;
                // IsDummy is always false here because dummies already returned, so the callback
                // is always set.
                if (!IsDummy)
                {
                    // The lambda captures this iteration's paper and converts its driver
                    // dimensions with Utils.ToPixels at Consts.DipsPerInch only when
                    // DieCutPaperInfo invokes it. The offset is always zero.
                    setDimensionsCallback = () =>
                                                 new DieCutPaperDimensions(
                                                     size: new Size(Utils.ToPixels(paper.Width, Consts.DipsPerInch),
                                                                    Utils.ToPixels(paper.Height, Consts.DipsPerInch)),

                                                     printableSize: new Size(Utils.ToPixels(paper.PrintableWidth, Consts.DipsPerInch),
                                                                     Utils.ToPixels(paper.PrintableHeight, Consts.DipsPerInch)),

                                                     printableOrigin: new Point(Utils.ToPixels(paper.OriginX, Consts.DipsPerInch),
                                                                     Utils.ToPixels(paper.OriginY, Consts.DipsPerInch)),
                                                     offset: new Point(0.0, 0.0)
                                                 );
                }

			    var paperInfo = new DieCutPaperInfo(paperName, isDriverDefined: true, dimensionsUpdateAction: setDimensionsCallback);

				result.Add(paperInfo);
			}
			return new PrinterPapers<DieCutPaperInfo>( result );
		}

		private PrinterPapers<ContinuousPaperInfo> InitContinuousPapers()
		{
			var result = new List<ContinuousPaperInfo>();

			// Order matters: subclasses receive a list that already holds the virtual papers and
			// append after them.
			InitContinuousPapersVirtual(result);
			InitContinuousPapersPrinterSpecific(result);

			return new PrinterPapers<ContinuousPaperInfo>( result );
		}

		private void InitContinuousPapersVirtual(ICollection<ContinuousPaperInfo> result)
		{
			var virtualPapers = VirtualPapers.Instance.ContinuousPapers[DriverName];

			if ( virtualPapers != null )
			{
				foreach ( ContinuousPaperInfo continuousPaperInfo in virtualPapers )
				{
					result.Add( continuousPaperInfo );
				}
			}
		}

		/// <summary>
		/// Implementations add printer-specific continuous papers to result, which already contains
		/// this driver's virtual continuous papers.
		/// </summary>
		protected abstract void InitContinuousPapersPrinterSpecific( ICollection<ContinuousPaperInfo> result );

		#endregion

		#region Connection

		/// <summary>
		/// A dummy reports false without asking the gateway; otherwise the gateway is asked by
		/// printer name on every read, with no caching.
		/// </summary>
		public virtual bool IsConnected
		{
			get
			{
				var result = false;
				if ( IsDummy )
				{
					result = false;
				}
				else
				{
					result = PrintingSupportGateway.IsPrinterConnected(Name);
				}
				return result;
			}
		}

		public Boolean IsLocal
		{
			get
			{
				var result = false;
				if ( IsDummy )
				{
					result = false;
				}
				else
				{
					result = PrintingSupportGateway.IsPrinterLocal(Name);
				}
				return result;
			}
		}

		/// <summary>
		/// Networked status gates the wireless methods: radio config needs this false, wireless
		/// status needs it true.
		/// </summary>
		public Boolean IsIP
		{
			get
			{
				var result = false;
				if ( IsDummy )
				{
					result = false;
				}
				else
				{
					result = PrintingSupportGateway.IsPrinterNetworked(Name);
				}
				return result;
			}
		}

		#endregion

		/// <summary>
		/// Set to true only by the dummy constructor in this class; subclasses can also set it.
		/// </summary>
		public virtual bool IsDummy{ get; protected set; }

		public virtual String Name
		{
			get{ return _installedPrinter.Name;}
		}

		public virtual String DriverName
		{
			get{ return _installedPrinter.DriverName;}
		}
		public IEnumerable<Resolution> Resolutions
		{
			get
			{
				if (_resolutions == null)
				{
					_resolutions = InitResolutions();
				}

				return _resolutions;
			}
		}

		/// <summary>
		/// Reads System.Drawing printer settings for this printer name and keeps only Custom
		/// resolutions, as X by Y. Dummies are not excluded, so the settings query runs for them
		/// too.
		/// </summary>
		private List<Resolution> InitResolutions()
		{
			var result = new List<Resolution>();

			var ps = new PageSettings();
			ps.PrinterSettings.PrinterName = Name;

			foreach (PrinterResolution resolution in ps.PrinterSettings.PrinterResolutions)
			{
				//only resolutions that are set in the printer drivers, so not 
				//the "Draft", "Low" or "High" kinds (that are calculated by windows)
				if (resolution.Kind == PrinterResolutionKind.Custom)
				{
					result.Add(new Resolution(resolution.X, resolution.Y));
				}
			}
			return result;
		}

		public virtual bool IsAutoCutSupported
		{
			// Looks up the driver's entry in PrinterInfoDictionary on every read.
			get { return PrinterInfoDictionary.Instance[DriverName].SupportsAutoCut; }
		}

		#region Supported Label

		//three cases for this check
		//a DieCut/Continuous with custom size
		//a DieCut/Continuous with standart size
		//a DZ Label
		public bool IsLabelTypeSupported(LabelInfo labelInfo)
		{
			// Visit calls back whichever Visit method matches the label's kind, and that method
			// sets Result. A null labelInfo throws here.
			var isLabelTypeSupportedVisitor = new IsLabelTypeSupportedVisitor(this);

			labelInfo.Visit(isLabelTypeSupportedVisitor);

			return isLabelTypeSupportedVisitor.Result;
		}

		private class IsLabelTypeSupportedVisitor : ILabelInfoVisitor
		{
			private readonly Printer _printer;

			public bool Result { get; private set; }

			public IsLabelTypeSupportedVisitor(Printer printer)
			{
				_printer = printer;
			}

			public void VisitDieCutLabelInfo(DieCutLabelInfo labelInfo)
			{
				if (labelInfo.IsCustomPaper)
				{
					if (_printer.IsCustomDieCutLabelsSupported)
					{
						// A custom die-cut label fits when the printable width plus Offset.X and
						// the printable height plus Offset.Y both lie within MinCustomSize and
						// MaxCustomSize, bounds included. For example, a printable width of 2 plus
						// an offset of 0.1 gives 2.1, which must be between the minimum and
						// maximum widths.
						Result = _printer.MinCustomSize.Width <= labelInfo.CustomPaperInfo.PrintableSize.Width + labelInfo.CustomPaperInfo.Offset.X
								 &&
								 _printer.MinCustomSize.Height <= labelInfo.CustomPaperInfo.PrintableSize.Height + labelInfo.CustomPaperInfo.Offset.Y
								 &&
								 _printer.MaxCustomSize.Width >= labelInfo.CustomPaperInfo.PrintableSize.Width + labelInfo.CustomPaperInfo.Offset.X
								 &&
								 _printer.MaxCustomSize.Height >= labelInfo.CustomPaperInfo.PrintableSize.Height + labelInfo.CustomPaperInfo.Offset.Y;
					}
					else
					{
						Result = false;
					}
				}
				else 
				{
					// Standard die-cut papers on a DZPrinter are checked against the cassette
					// consumables, not DieCutPapers.
					if (_printer is DZPrinter)
					{
						Result = _printer.DZConsumables.IsPaperSupported(labelInfo.PaperName);
					}
					else
					{
						Result = _printer.DieCutPapers.IsPaperSupported(labelInfo.PaperName);
					}
				}
			}

			public void VisitContinuousLabelInfo(ContinuousLabelInfo labelInfo)
			{
				if (labelInfo.IsCustomPaper)
				{
					if (_printer.IsCustomContinuousLabelsSupported)
					{
						// Only the printable width plus Offset.X is compared with the custom size
						// range; no length or height check is made here.
						Result = _printer.MinCustomSize.Width <= labelInfo.CustomPaperInfo.PrintableWidth + labelInfo.CustomPaperInfo.Offset.X
								 &&
								 _printer.MaxCustomSize.Width >= labelInfo.CustomPaperInfo.PrintableWidth + labelInfo.CustomPaperInfo.Offset.X;
					}
					else
					{
						Result = false;
					}
				}
				else
				{
					if (_printer is DZPrinter)
					{
						Result = _printer.DZConsumables.IsPaperSupported(labelInfo.PaperName);
					}
					else
					{
						Result = _printer.ContinuousPapers.IsPaperSupported(labelInfo.PaperName);
					}
				}
			}
		}

		#endregion

		#region Custom Papers

		public abstract Size MinCustomSize { get; }

		public abstract Size MaxCustomSize { get; }

		public abstract double MinContinuousLength { get; }

		public abstract double MaxContinuousLength { get; }

		public abstract bool IsCustomDieCutLabelsSupported { get; }

		public abstract bool IsCustomContinuousLabelsSupported { get; }

		#endregion

		public abstract void Visit( IPrinterVisitor visitor );

		public abstract bool CanPrintOnMismatchLabel { get; }

		#region LWR Info

		/// <summary>
		/// IDs passed to the gateway's printer control object calls; only WiFiRadioConfig is used
		/// in this class.
		/// </summary>
		protected enum ControlObjectID : int
		{
			Cutter 					= 0x1007,
			BluetoothLink 			= 0x3000,
			BluetoothVersion 		= 0x3003,
			BluetoothConfig			= 0x3004,
			BluetoothLinkStatus		= 0x3010,
			WiFiConfig 				= 0x3005,
			WiFiRadioConfig			= 0x3006,
			WiFiStatus				= 0x3007,
			WiFiVersion				= 0x3008,
			CBBTestControl			= 0x3009
		}

		/// <summary>
		/// A radio config reply must be exactly this many bytes. A wireless status reply must be at
		/// least LWR_SNMP_STATUS_LENGTH bytes.
		/// </summary>
		private const int LWR_RADIO_CONFIG_LENGTH = 0x01;
		private const int LWR_SNMP_STATUS_LENGTH = 0x08;


		/// <summary>
		/// Only for a connected printer that is not networked. The one reply byte is cast to
		/// WiFiRadioConfig; a null reply or one of another length gives None.
		/// </summary>
		public Option<WiFiRadioConfig> GetLwrRadioConfig()
		{
			if (IsIP || !IsConnected)
			{
				return Option.None<WiFiRadioConfig>();
			}

			var radioConfigResult = PrintingSupportGateway.GetPrinterControlObject(Name, (int)ControlObjectID.WiFiRadioConfig);

			if (radioConfigResult != null && radioConfigResult.Length == LWR_RADIO_CONFIG_LENGTH)
			{
				return Option.Some( (WiFiRadioConfig)radioConfigResult[0] );
			}

			return Option.None<WiFiRadioConfig>();
		}

		public Option<WiFiRadioConfig> SetLwrRadioConfig(WiFiRadioConfig config)
		{
			if (IsIP || !IsConnected)
			{
				return Option.None<WiFiRadioConfig>();
			}

			// Sends the config as a single byte. The returned value is the config read back from
			// the reply, not the value that was sent.
			var radioConfigResult = PrintingSupportGateway.SetPrinterControlObject(Name, (int)ControlObjectID.WiFiRadioConfig, new[] { (byte)config }, true, 200);

			if (radioConfigResult != null && radioConfigResult.Length == LWR_RADIO_CONFIG_LENGTH)
			{
				return Option.Some((WiFiRadioConfig)radioConfigResult[0]);
			}

			return Option.None<WiFiRadioConfig>();
		}

		/// <summary>
		/// Only for networked printers. The first four bytes of a reply of at least eight bytes
		/// fill the config, and any further bytes are ignored.
		/// </summary>
		public Option<LwrWiFiConfig> GetLwWirelessStatus()
		{
			if (!IsIP)
			{
				return Option.None<LwrWiFiConfig>();
			}

			var snmpResult = PrintingSupportGateway.GetLabelWriterStatusWireless(Name);

			if (snmpResult != null && snmpResult.Length >= LWR_SNMP_STATUS_LENGTH)
			{
				var config = new LwrWiFiConfig()
				{
					CBBStatus = snmpResult[0],
					WirelessNetworkStatus = snmpResult[1],
					WiredNetworkStatus = snmpResult[2],
					ErrorCode = snmpResult[3]
				};

				return Option.Some( config );
			}

			return Option.None<LwrWiFiConfig>();
		}

		#endregion

		/// <summary>
		/// A name without a leading double backslash is opened as a local queue. Otherwise a local
		/// queue with exactly that name is searched for, and failing that, the name is split into
		/// server and queue. For "\\srv\lw", IndexOf('\\', 2) is 5, so the server is "\\srv" and
		/// the queue is "lw". A name with no backslash after the server part returns null.
		/// </summary>
		public static CalrorexPrintQueue GetPrintQueue(string printerName)
		{
			var ps = new LocalPrintServer();

			//try local installed printers
			if (!printerName.StartsWith("\\\\"))
			{
				return new CalrorexPrintQueue(ps, printerName);
			}

			//try local shared printer queues
			PrintQueue queue = ps.GetPrintQueues().FirstOrDefault(pq => pq.Name == printerName);
			if (queue != null)
			{
				return new CalrorexPrintQueue(ps, queue);
			}

			// The local server is disposed only on this path. In the two branches above it is
			// handed to CalrorexPrintQueue, so it must stay open there.
			ps.Dispose();

			//try network printers
			int serverNameEndIndex = printerName.IndexOf('\\', 2);
			// IndexOf returns -1 when no backslash follows the server name, and otherwise a value
			// of at least 2, so this test only rejects the not-found case.
			if (serverNameEndIndex > 0)
			{
				string server = printerName.Substring(0, serverNameEndIndex);
				string queueName = printerName.Substring(serverNameEndIndex + 1);
				return new CalrorexPrintQueue(new PrintServer(server), queueName);
			}

			//printer not found
			return null;
		}
	}
	#endregion
}
