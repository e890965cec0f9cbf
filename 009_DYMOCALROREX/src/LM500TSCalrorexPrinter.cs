/*
 * Specializes the printer wrapper for one model by turning on the options button with a shared
 * icon and a localized tooltip, always showing the status icon, using one fixed image, and
 * building a management dialog when the options popup is requested.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using DYMO.Common;
using DYMO.CALROREX.LM500TS;
using DYMO.CALROREX.LM500TS.Views;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    public class LM500TSCalrorexPrinter : CalrorexPrinter
	{
		/// <summary>
		/// Created on first use and then shared by all instances.
		/// </summary>
		private static Lazy<ImageSource> _optionsIcon = new Lazy<ImageSource>(() =>
			new BitmapImage(new Uri("Resources/ButtonImages/LaunchTSWizard.png", UriKind.Relative)));

		public LM500TSCalrorexPrinter(Printers printers, Printer printer, RollSelection roll) : base(printers, printer, roll)
		{
		}

		public override bool HasOptions
		{
			get { return true; }
		}

		public override bool OptionsEnabled
		{
			get { return true; }
		}

		public override ImageSource OptionsIcon
		{
			get { return _optionsIcon.Value; }
		}

		public override string OptionsTooltip
		{
			get { return MainWindowLoc.LM500Options_ToolTip; }
		}

		public override string PrinterImageResource
		{
			get { return App.ResourcePrefix + "Resources\\LabelManager500TS.PNG"; }
		}

		public override bool ShouldShowPrinterStatusIcon
		{
			get { return true; }
		}

		/// <summary>
		/// Each call refreshes the shared mediator and points it at this printer before a new
		/// dialog is constructed and returned.
		/// </summary>
		public override Popup GetOptionsPopup()
		{
			ModelMediator.Instance.Refresh();
			ModelMediator.Instance.Printer = this;
			return new ManagerDialog();
		}
	}
}
