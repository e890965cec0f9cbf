/*
 * Static WPF helpers. It edits a window's title-bar buttons through Win32 style bits, reads the
 * rendering tier, and walks the visual and logical trees to find ancestors, descendants and
 * hit-test targets. It removes adorners and opens Explorer or a browser. The tree walkers only
 * read the trees.
 */
using DYMO.CALROREX.Runtime;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace DYMO.CALROREX {
	internal static class UiUtils {

		#region Natives

		/// <summary>
		/// Indexes passed to GetWindowLong and SetWindowLong to pick the normal style word and the
		/// extended style word.
		/// </summary>
		private const int GWL_STYLE = -16;
		private const int GWL_EXSTYLE = -20;

		private const int WS_MINIMIZEBOX = 0x20000;
		private const int WS_MAXIMIZEBOX = 0x10000;
		private const int WS_SYSMENU = 0x80000;

		private const int WS_EX_CONTEXTHELP = 0x00000400;

		[DllImport("User32.DLL", EntryPoint = "SetWindowLong")]
		private static extern int SetWindowLong(IntPtr hwnd, int index, int value);

		[DllImport("User32.DLL", EntryPoint = "GetWindowLong")]
		private static extern int GetWindowLong(IntPtr hwnd, int index);

		#endregion


		#region -- Properties ------------------------------------------------------------

		/// <summary>
		/// RenderCapability.Tier keeps the tier in its high word, so shifting by 16 turns
		/// 0x00020000 into tier 2.
		/// </summary>
		public static RenderingTier RenderingTier {
			get { return (RenderingTier)(RenderCapability.Tier >> 16); }
		}

		#endregion


		#region -- Methods ---------------------------------------------------------------

		/// <summary>
		/// Needs a window whose native handle already exists, because WindowInteropHelper.Handle is
		/// zero before that. Each flag sets or clears one style bit and leaves the other bits
		/// alone. For example, a style of 0xCF0000 with maximizeBox false becomes 0xCE0000.
		/// </summary>
		public static void SetWindowIcons(this Window window, bool sysMenu, bool minimizeBox, bool maximizeBox, bool helpBox) {
			var interopHelper = new WindowInteropHelper(window);
			int wsFlags = GetWindowLong(interopHelper.Handle, GWL_STYLE);
			int exWsFlags = GetWindowLong(interopHelper.Handle, GWL_EXSTYLE);
			if (sysMenu)
				wsFlags |= WS_SYSMENU;
			else
				wsFlags &= ~WS_SYSMENU;
			if (minimizeBox)
				wsFlags |= WS_MINIMIZEBOX;
			else
				wsFlags &= ~WS_MINIMIZEBOX;
			if (maximizeBox)
				wsFlags |= WS_MAXIMIZEBOX;
			else
				wsFlags &= ~WS_MAXIMIZEBOX;
			if (helpBox)
				exWsFlags |= WS_EX_CONTEXTHELP;
			else
				exWsFlags &= ~WS_EX_CONTEXTHELP;

			SetWindowLong(interopHelper.Handle, GWL_STYLE, wsFlags);
			SetWindowLong(interopHelper.Handle, GWL_EXSTYLE, exWsFlags);
		}


		/// <summary>
		/// Walks up visual parents recursively, so any ancestor matches, not just the direct
		/// parent. A null parent matches the root's missing parent, so any non-null child then
		/// gives true.
		/// </summary>
		public static bool IsVisualChild(DependencyObject child, DependencyObject parent) {
			if (child == null) return false;
			var v_parent = VisualTreeHelper.GetParent(child);
			if (v_parent == parent) return true;
			return IsVisualChild(v_parent, parent);
		}

		public static bool IsLogicalChild(DependencyObject child, DependencyObject parent) {
			if (child == null) return false;
			var v_parent = LogicalTreeHelper.GetParent(child);
			if (v_parent == parent)
				return true;
			return IsLogicalChild(v_parent, parent);
		}

		/// <summary>
		/// Returns the nearest visual ancestor of type T, never the child itself, or null when the
		/// root is reached.
		/// </summary>
		public static T GetParent<T>(DependencyObject child) where T : class {
			if (child == null)
				return null;
			//get parent item
			var parent = VisualTreeHelper.GetParent(child);

			//we've reached the end of the tree
			if (parent == null)
				return null;

			//check if the parent matches the type we're looking for
			return parent as T ?? GetParent<T>(parent);
		}

		public static T GetParentWithName<T>(DependencyObject child, string parentName)
			where T : FrameworkElement {
			if (child == null)
				return null;

			// Ancestors of type T with a different name are skipped, and the walk goes on to the
			// next one up.
			for (var parent = VisualTreeHelper.GetParent(child);
				parent != null;
				parent = VisualTreeHelper.GetParent(parent)) {
				if (parent is T) {
					if (((FrameworkElement)parent).Name == parentName)
						return parent as T;
				}
			}
			return null;
		}

		/// <summary>
		/// Same search as GetParent, but it follows logical parents, which can differ from visual
		/// ones inside templates.
		/// </summary>
		public static T GetLogicalParent<T>(DependencyObject child) where T : class
		{
			if (child == null)
				return null;
			//get parent item
			var parent = LogicalTreeHelper.GetParent(child);

			//we've reached the end of the tree
			if (parent == null)
				return null;

			//check if the parent matches the type we're looking for
			return parent as T ?? GetLogicalParent<T>(parent);
		}

		public static void RemoveAllAdorners(UIElement element) {
			var adornerLayer = AdornerLayer.GetAdornerLayer(element);
			// GetAdorners gives null when the element has no adorners, so there is then nothing to
			// remove.
			var adorners = adornerLayer.GetAdorners(element);
			if (adorners != null) {
				foreach (Adorner adorner in adorners) {
					adornerLayer.Remove(adorner);
				}
			}
		}

		public static void ShowInExplorer(string fileName) {
			// The /select switch opens a new Explorer window with the file highlighted; the quotes
			// keep paths with spaces whole.
			System.Diagnostics.Process.Start("Explorer", "/n,/select,\"" + fileName + "\"");
		}

		public static void ShowInBrowser(string targetUrl) {
			new Process {
				StartInfo = {
					UseShellExecute = true,
					FileName = targetUrl
				}
			}.Start();
		}

		public static void ShowInBrowserUI(string targetUrl)
		{
			try {
				ShowInBrowser(targetUrl);
			}
			catch (Exception ex) {
				Trace.TraceWarning("Unable to start browser: {0}", ex.Message);
				// Failures are shown to the user instead of being raised to the caller.
				MessageBox.Show(string.Format(Strings.Error_UnableToStartBrowser, ex.Message));
			}
		}

		/// <summary>
		/// Depth-first, pre-order search that returns the first descendant of type T, or null when
		/// none exists; obj itself is never returned.
		/// </summary>
		public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject {
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++) {
				var child = VisualTreeHelper.GetChild(obj, i);
				if (child != null && child is T)
					return (T)child;
				var childOfChild = FindVisualChild<T>(child);
				if (childOfChild != null)
					return childOfChild;
			}
			return null;
		}

		/// <summary>
		/// Iterative walk up visual parents that returns the nearest ancestor of type T, or null.
		/// </summary>
		public static T FindVisualParent<T>(DependencyObject obj) where T : DependencyObject {
			var parent = VisualTreeHelper.GetParent(obj);
			while (parent != null) {
				if (parent is T)
					break;
				parent = VisualTreeHelper.GetParent(parent);
			}

			return parent as T;
		}

		public static T HitTest<T>(Visual obj, Point point) where T : DependencyObject {
			DependencyObject result = null;
			// Hit results come topmost first, and the callback stops at the first visual of type
			// T; with no match the result stays null.
			VisualTreeHelper.HitTest(obj, null, r => {
				if (r.VisualHit is T) {
					result = r.VisualHit;
					return HitTestResultBehavior.Stop;
				}
				return HitTestResultBehavior.Continue;
			}, new PointHitTestParameters(point));
			return result as T;
		}

		#endregion

	}
}
