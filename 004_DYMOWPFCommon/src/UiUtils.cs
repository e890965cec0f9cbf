using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace DYMO.WPFCommon
{
	static class UiUtils
	{
		[System.Runtime.InteropServices.DllImport("User32.DLL", EntryPoint = "SetWindowLong")]
		static extern int SetWindowLong(IntPtr hwnd,
			int index,
			int value);

		[System.Runtime.InteropServices.DllImport("User32.DLL", EntryPoint = "GetWindowLong")]
		static extern int GetWindowLong(IntPtr hwnd,
			int index);

		const int GWL_STYLE = -16;
		const int GWL_EXSTYLE = -20;
		const long WS_MINIMIZEBOX = 0x00020000L;
		const long WS_MAXIMIZEBOX = 0x00010000L;
		const long WS_SYSMENU = 0x00080000L;
		const long WS_EX_CONTEXTHELP = 0x00000400L;

		/// <summary>
		/// Rewrites the style and extended style words of the window so each title-bar element is
		/// shown only when its flag is true; other style bits are kept as read.
		/// </summary>
		public static void SetWindowIcons(this Window window, bool sysMenu, bool minimizeBox, bool maximizeBox, bool helpBox)
		{
			var hwnd = new WindowInteropHelper(window);
			// The handle is only non-zero once the window has been created, so call this after the
			// window source exists.
			long oldStyle = GetWindowLong(hwnd.Handle, GWL_STYLE);
			long oldStyleEx = GetWindowLong(hwnd.Handle, GWL_EXSTYLE);

			if (sysMenu)
				oldStyle |= WS_SYSMENU;
			else
				oldStyle &= (~WS_SYSMENU);

			if (minimizeBox)
				oldStyle |= WS_MINIMIZEBOX;
			else
				oldStyle &= (~WS_MINIMIZEBOX);

			if (maximizeBox)
				oldStyle |= WS_MAXIMIZEBOX;
			else
				oldStyle &= (~WS_MAXIMIZEBOX);

			if (helpBox)
				oldStyleEx |= WS_EX_CONTEXTHELP;
			else
				oldStyleEx &= (~WS_EX_CONTEXTHELP);

			// Style and extended style are written back separately; the help box bit lives in the
			// extended style word only.
			SetWindowLong(hwnd.Handle, GWL_STYLE, unchecked((int)oldStyle));
			SetWindowLong(hwnd.Handle, GWL_EXSTYLE, unchecked((int)oldStyleEx));
		}

		/// <summary>
		/// This method is used when we need to find object's parent with the requested type.
		/// This method is replacement for VisualTreeHelpers.FindVisualParent(child as logical children EX: DataGridCell)
		/// </summary>
		/// <returns>Returns desired parent type or null if nothing is found</returns>
		public static T GetLogicalParent<T>(DependencyObject child) where T : class
		{
			// A null child returns null at once instead of walking.
			if (child == null) return default(T);
			var logicalParent = LogicalTreeHelper.GetParent(child);
			// Walks up the logical tree, not the visual tree, and returns the nearest ancestor of
			// type T.
			while (logicalParent != null)
			{
				var parent = logicalParent as T;
				if (parent != null) { return parent; }
				logicalParent = LogicalTreeHelper.GetParent(logicalParent);
			}
			return null; //if no parent of the requested type is found
		}
	}
}
