namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IDefaultTextHelper
	{
		// setter property to indicate the WPF renderer should ignore the font text stretch setting
		bool IgnoreRender { get; }
		/// <summary>
		/// Sets the value that IgnoreRender returns.
		/// </summary>
		void SetIgnoreRender( bool ignoreRender );
	}
}
