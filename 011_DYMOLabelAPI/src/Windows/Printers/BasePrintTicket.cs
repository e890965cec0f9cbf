/*
 * Wraps a print queue's print ticket for label printing and keeps two forms of it in step: the
 * PrintTicket object and an XML copy. The constructor refreshes the queue and takes the user
 * ticket, or the default one if there is none. It then loads the ticket XML and the capabilities
 * XML for that ticket, each with a namespace manager for the psf and psk prefixes. The typed
 * setters change the PrintTicket and reload the XML from it, while SetPaperSize edits the XML and
 * rebuilds the PrintTicket through UpdatePrintTicket. Subclasses supply the paper list and the
 * continuous-mode option.
 */
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Public;
using DYMO.PrinterCommands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Xml;

namespace DYMO.LabelAPI.Windows.Printers
{
	internal abstract class BasePrintTicket
	{
		public PrintTicket PrintTicket { get; protected set; }
		protected XmlDocument PrintTicketXml { get; private set; }
		protected XmlNamespaceManager PrintTicketNamespaceManager { get; private set; }
		protected XmlDocument PrintCapabilitiesXml { get; private set; }
		protected XmlNamespaceManager PrintCapabilitiesNamespaceManager { get; private set; }

		/// <summary>
		/// Only Landscape reads back as Landscape; any other PageOrientation reads as Portrait. The
		/// setter reloads PrintTicketXml so that later XML edits start from the new orientation.
		/// </summary>
		public ELabelOrientation Orientation
		{
			get
			{
				return PrintTicket.PageOrientation == PageOrientation.Landscape
					? ELabelOrientation.Landscape : ELabelOrientation.Portrait;
			}
			set
			{
				PrintTicket.PageOrientation = value == ELabelOrientation.Landscape
					? PageOrientation.Landscape : PageOrientation.Portrait;
				using (var stream = PrintTicket.GetXmlStream())
				{
					PrintTicketXml = new XmlDocument();
					PrintTicketXml.Load(stream);
				}
			}
		}

		/// <summary>
		/// The setter reloads PrintTicketXml so a later SetPaperSize, which rebuilds the ticket
		/// from that XML, keeps the new copy count instead of an older one.
		/// </summary>
		public int Copies
		{
			get
			{
				return (int)PrintTicket.CopyCount;
			}
			set
			{
				PrintTicket.CopyCount = value;
				using (var stream = PrintTicket.GetXmlStream())
				{
					PrintTicketXml = new XmlDocument();
					PrintTicketXml.Load(stream);
				}
			}
		}

		public bool Collate
		{
			get
			{
				return PrintTicket.Collation.Value == Collation.Collated;
			}
			set
			{
				PrintTicket.Collation = value ? Collation.Collated : Collation.Uncollated;
				using (var stream = PrintTicket.GetXmlStream())
				{
					PrintTicketXml = new XmlDocument();
					PrintTicketXml.Load(stream);
				}
			}
		}

		/// <summary>
		/// Return True if continuous mode is enabled, or False if it is turned off.
		/// </summary>
		public bool IsContinuousOption
		{
			get { return GetIsContinuousOption(); }
			set { SetIsContinuousOption(value); }
		}

		/// <summary>
		/// These are lower bounds for custom paper sizes in SetPaperSize. While they are zero,
		/// Math.Max leaves any non-negative size unchanged.
		/// </summary>
		protected int CustomMediaMinWidth { get; set; }
		protected int CustomMediaMinHeight { get; set; }

		/// <summary>
		/// For example, 2 inches is 2 × 25400 = 50800 microns.
		/// </summary>
		protected const int MICRONS_PER_INCH = 25400;

		/// <summary>
		/// These are the option names, with their namespace prefix, for the off and on states of
		/// continuous mode.
		/// </summary>
		protected const string CONT_OPTION_OFF = "ns0000:OptionOFF";
		protected const string CONT_OPTION_ON = "ns0000:OptionON";

		public BasePrintTicket(PrintQueue printQueue)
		{
			// The queue is refreshed first so that UserPrintTicket and DefaultPrintTicket reflect
			// its current settings.
			printQueue.Refresh();
			PrintTicket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;			
			// Get print capabilities xml document.
			var capabilitiesXml = printQueue.GetPrintCapabilitiesAsXml();
			var xmlDoc = new XmlDocument();
			xmlDoc.Load(capabilitiesXml);

			// This must run after PrintTicket is assigned, because it reads the ticket's XML and
			// asks for capabilities against that ticket.
			InitCapabilties(printQueue);
		}

		protected abstract bool GetIsContinuousOption();

		protected abstract void SetIsContinuousOption(bool value);

		/// <summary>
		/// Saves the edited XML to a stream, rewinds it to the start so the PrintTicket constructor
		/// reads the whole document, then replaces PrintTicket. Without this call, XML edits would
		/// not show through PrintTicket or the typed properties.
		/// </summary>
		protected void UpdatePrintTicket()
		{
			using (var memoryStream = new System.IO.MemoryStream())
			{
				PrintTicketXml.Save(memoryStream);
				memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
				PrintTicket = new PrintTicket(memoryStream);
			}

		}

		protected abstract List<PaperSizeInfo> GetSupportedPaperSizes();

		/// <summary>
		/// Finds the first supported size whose DisplayName equals paperName. For a known name, it
		/// writes that entry's option name and dimensions, and the width and height arguments are
		/// ignored. For an unknown name, it writes psk:CustomMediaSize with the arguments raised to
		/// the minimums. For example, a width of 100 with a CustomMediaMinWidth of 300 writes 300.
		/// If the feature, option or value nodes are missing, it only logs, and the ticket is left
		/// as it was.
		/// </summary>
		protected void SetPaperSize(string paperName, ELabelOrientation orientation, int width, int height)
		{
			var paperSizeInfos = GetSupportedPaperSizes();
			var paperSizeInfo = paperSizeInfos.Where(p => p.DisplayName == paperName).FirstOrDefault();

			var xPath = "psf:PrintTicket/psf:Feature[@name='psk:PageMediaSize']";
			var pageMediaSize = PrintTicketXml.SelectSingleNode(xPath, PrintTicketNamespaceManager);
			if (pageMediaSize is XmlNode pageMediaSizeNode)
			{
				var pageMediaSizevalueNode = pageMediaSizeNode.SelectSingleNode("psf:Option", PrintTicketNamespaceManager);
				if (pageMediaSizevalueNode is XmlNode pageMediaSizevalueXmlNode)
				{
					var widthNode = pageMediaSizevalueXmlNode.SelectSingleNode(
						"psf:ScoredProperty[@name='psk:MediaSizeWidth']/psf:Value", PrintCapabilitiesNamespaceManager);
					var heightNode = pageMediaSizevalueXmlNode.SelectSingleNode(
						"psf:ScoredProperty[@name='psk:MediaSizeHeight']/psf:Value", PrintCapabilitiesNamespaceManager);

					if (widthNode != null && heightNode != null)
					{
						if (paperSizeInfo != null)
						{
							pageMediaSizevalueXmlNode.Attributes["name"].Value = paperSizeInfo.OptionName;
							if (orientation == ELabelOrientation.Portrait)
							{
								widthNode.InnerText = paperSizeInfo.Width.ToString();
								heightNode.InnerText = paperSizeInfo.Height.ToString();
							}
							else
							{
								// Landscape swaps the entry's dimensions. For example, an entry
								// 100 wide and 50 high is written with width 50 and height 100.
								widthNode.InnerText = paperSizeInfo.Height.ToString();
								heightNode.InnerText = paperSizeInfo.Width.ToString();
							}
						}
						else
						{
							pageMediaSizevalueXmlNode.Attributes["name"].Value = "psk:CustomMediaSize";
							width = Math.Max(CustomMediaMinWidth, width);
							height = Math.Max(CustomMediaMinHeight, height);
							widthNode.InnerText = width.ToString();
							heightNode.InnerText = height.ToString();
						}
						// The rebuild happens only when both value nodes were found and edited.
						UpdatePrintTicket();
					}
					else
					{
						DYMOLog.Info("Unable to get MediaSizeWidth or MediaSizeHeight nodes from PageMediaSize option");
					}
				}
				else
				{
					DYMOLog.Info("Unable to get Option node from PageMediaSize feature");
				}
			}
			else
			{
				DYMOLog.Info("Unable to get PageMediaSize feature from PrintTicket");
			}
		}

		private void InitCapabilties(PrintQueue printQueue)
		{
			PrintTicketXml = new XmlDocument();
			PrintTicketXml.Load(PrintTicket.GetXmlStream());
			PrintTicketNamespaceManager = new XmlNamespaceManager(PrintTicketXml.NameTable);
			PrintTicketNamespaceManager.AddNamespace("psf",
				"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework");
			PrintTicketNamespaceManager.AddNamespace("psk",
				"http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords");

			// The capabilities are requested for the chosen ticket, so they describe the queue
			// under that ticket's settings.
			var capabilitiesXml = printQueue.GetPrintCapabilitiesAsXml(PrintTicket);
			PrintCapabilitiesXml = new XmlDocument();
			PrintCapabilitiesXml.Load(capabilitiesXml);

			PrintCapabilitiesNamespaceManager = new XmlNamespaceManager(PrintCapabilitiesXml.NameTable);
			PrintCapabilitiesNamespaceManager.AddNamespace("psf",
				"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework");
			PrintCapabilitiesNamespaceManager.AddNamespace("psk",
				"http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords");
		}
	}
}
