/*
 * Picks a ListViewItem style: Common by default, or, when the item sits inside a LabelEditFrame
 * that uses dynamic item margins, a new style based on Dynamic. That style shifts the item left by
 * the printer leader and pads it back by the same amount, with the trailer added as right padding
 * on the last item only.
 */
using System.Windows;
using System.Windows.Controls;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.ValueConverters
{
	public class LabelEditFrameItemStyleSelector : StyleSelector
	{
		public override Style SelectStyle(object item, DependencyObject container)
		{
			ListViewItem lvi = container as ListViewItem;
			if (lvi != null)
			{
				LabelEditFrame lef = GetOwner(lvi);
				if (lef != null && lef.UseDynamicItemMargins)
				{
					return GetDynamicStyle(Dynamic, lef, lvi);
				}
			}
			return Common;
		}

		private static Style GetDynamicStyle(Style baseStyle, LabelEditFrame lef, ListViewItem lvi)
		{
			ListView lv = lvi.FindVisualParent<ListView>();
			// With five items, only the container at index 4 counts as the last item and gets the
			// trailer padding.
			bool isLastItem = lv.ItemContainerGenerator.IndexFromContainer(lvi) == lv.ItemContainerGenerator.Items.Count - 1;

			// A new style is built on each call from Dynamic, so Dynamic's own setters still apply
			// beneath these margin and padding setters.
			Style style = new Style(typeof(ListViewItem), baseStyle);
			style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(-lef.CurrentPrinterLeader, 0, 0, 0)));
			style.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(lef.CurrentPrinterLeader, 0, isLastItem ? lef.CurrentPrinterTrailer : 0, 0)));
			return style;
		}

		private static LabelEditFrame GetOwner(DependencyObject lvi)
		{
			return lvi.FindVisualParent<LabelEditFrame>();
		}

		public Style Common { get; set; }
		public Style Dynamic { get; set; }
	}
}
