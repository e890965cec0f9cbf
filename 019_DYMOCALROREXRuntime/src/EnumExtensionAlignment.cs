/*
 * Converts text alignment values both ways between the runtime's TextVerticalAlignment and
 * TextAlignment enums and the WPF VerticalAlignment and HorizontalAlignment enums, as extension
 * methods that each map one value through a switch with a fallback default. A round trip can lose
 * information: CenterBlock goes out as Center and comes back as Center, and Stretch has no runtime
 * counterpart, so the reverse conversions throw for it.
 */
using System;
using System.Windows;

namespace DYMO.CALROREX.Runtime
{
	//These conversions need to be extracted from the WPF logic so appearance can
	//be replicated when converting between CALROREX and LW
	public static class EnumExtensionAlignment
	{
		public static VerticalAlignment SystemVerticalAlignment(this TextVerticalAlignment vert)
		{
			// Bottom is also returned for any TextVerticalAlignment value that has no case below.
			VerticalAlignment vertic = VerticalAlignment.Bottom;
			switch (vert)
			{
				case TextVerticalAlignment.Bottom:
					vertic = VerticalAlignment.Bottom;
					break;
				case TextVerticalAlignment.Middle:
					vertic = VerticalAlignment.Center;
					break;
				case TextVerticalAlignment.Top:
					vertic = VerticalAlignment.Top;
					break;
			}
			return vertic;
		}

		public static TextVerticalAlignment CALROREXVerticalAlignment(this VerticalAlignment vert)
		{
			// The fallback here is Top, unlike the Bottom fallback of the opposite conversion.
			TextVerticalAlignment vert2 = TextVerticalAlignment.Top;
			switch (vert)
			{
				case VerticalAlignment.Bottom:
					vert2 = TextVerticalAlignment.Bottom;
					break;
				case VerticalAlignment.Center:
					vert2 = TextVerticalAlignment.Middle;
					break;
				case VerticalAlignment.Stretch:
					// Callers passing WPF values must keep Stretch out or catch
					// NotSupportedException.
					throw new NotSupportedException();
				case VerticalAlignment.Top:
					vert2 = TextVerticalAlignment.Top;
					break;
			}
			return vert2;
		}

		public static HorizontalAlignment SystemHorizontalAlignment(this TextAlignment align)
		{
			HorizontalAlignment align2 = HorizontalAlignment.Center;
			switch (align)
			{
				case TextAlignment.Center:
					align2 = HorizontalAlignment.Center;
					break;
				// CenterBlock also becomes Center, so converting back yields Center, not
				// CenterBlock.
				case TextAlignment.CenterBlock:
					align2 = HorizontalAlignment.Center;
					break;
				case TextAlignment.Left:
					align2 = HorizontalAlignment.Left;
					break;
				case TextAlignment.Right:
					align2 = HorizontalAlignment.Right;
					break;
			}
			return align2;
		}

		public static TextAlignment CALROREXHorizontalAlignment(this HorizontalAlignment align)
		{
			TextAlignment align2 = TextAlignment.Center;
			switch (align)
			{
				case HorizontalAlignment.Center:
					align2 = TextAlignment.Center;
					break;
				case HorizontalAlignment.Left:
					align2 = TextAlignment.Left;
					break;
				case HorizontalAlignment.Right:
					align2 = TextAlignment.Right;
					break;
				case HorizontalAlignment.Stretch:
					// Stretch throws here too, so a stretched element cannot be converted.
					throw new NotSupportedException();
			}
			return align2;
		}
	}
}
