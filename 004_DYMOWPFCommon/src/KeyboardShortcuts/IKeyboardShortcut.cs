using System.Windows;
using System.Windows.Input;

using DYMO.Common;

namespace DYMO.WPFCommon.KeyboardShortcuts
{
	#region IKeyboardShortcut
	/// <summary>
	/// IKeyboardShortcut
	/// </summary>
	public interface IKeyboardShortcut
	{
		#region Properties
		/// <summary>
		/// Content
		/// </summary>
		string Content { get; }
		
		/// <summary>
		/// Command
		/// </summary>
		ICommand Command { get; }
		
		/// <summary>
		/// CommandParameter
		/// </summary>
		object CommandParameter { get; }
		
		/// <summary>
		/// HideTilesAfterCommand
		/// </summary>
		bool HideTilesAfterCommand { get; set; }
		
		/// <summary>
		/// Control
		/// </summary>
		FrameworkElement Control { get; }
		
		/// <summary>
		/// Clone
		/// </summary>
		IKeyboardShortcut Clone();
		
		/// <summary>
		/// These limit which tiles are shown when the shortcut is active; each is a string compared
		/// against element names.
		/// </summary>
		string LimitTilesToChildrenOf { get; }
		string LimitTilesToChildrenOfAnother { get; }
		/// <summary>
		/// When true, only this shortcut's own tiles are shown.
		/// </summary>
		bool ShowOnlyMyTiles { get; }

		/// <summary>
		/// The shortcut is unregistered when this object is disposed, tying its lifetime to that
		/// owner.
		/// </summary>
		IEventedDisposable UnRegisterOnDispose { get; }

		#endregion Properties
	}
	#endregion IKeyboardShortcut
}
