using System.Windows.Forms;

namespace DYMO.CALROREX.Printing.Host
{
	/// <summary>
	/// Tray menu renderer that does not highlight disabled items (the status line).
	/// </summary>
	class NoDisabledHighlightRenderer : ToolStripProfessionalRenderer
	{
		protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
		{
			if (e.Item.Enabled)
				base.OnRenderMenuItemBackground(e);
		}
	}
}
