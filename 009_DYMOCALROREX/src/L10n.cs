/*
 * Maps the configured location setting to a market region and tells whether the current region
 * includes given region flags, also exposed as a Visibility for XAML.
 */
using System;
using System.Diagnostics;
using System.Windows;
using DYMO.Common;

namespace DYMO.CALROREX {

	public static class L10n {

		public static MarketRegion MarketRegion {
			get { return GetMarketRegionForLocation(Properties.Settings.Default.CurrentLocation); }
		}

		public static MarketRegion GetMarketRegionForLocation(string location) {
			string loc = location;

			if (Locations.Default.Contains(loc))
				return Locations.Default[loc].MarketRegion;

			// An unknown location is not an error: a warning is traced and EMEA is returned.
			Trace.TraceWarning("L10n.GetMarketRegionForLocation: unable to get info for '{0}', returns default EMEA", loc);
			return MarketRegion.EMEA;
		}

		public static bool IsIncluded(MarketRegion region) {
			MarketRegion regions = L10n.MarketRegion;
			// Bitwise test, true when the two values share any flag, so a combined argument
			// matches if any one of its regions is current.
			return ((regions & region) != MarketRegion.None);
		}

		//Can be used in xaml
		public static Visibility USVisiblity {
			get {
				if (IsIncluded(MarketRegion.US))
					return Visibility.Visible;
				else
					return Visibility.Collapsed;
			}
		}
	}
}
