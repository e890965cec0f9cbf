namespace DYMO.WPFCommon.AttachedProperties
{
	/// <summary>
	/// Raised with the name of the control that should render again.
	/// </summary>
	public delegate void RenderRequestedHandler(string name);

	/// <summary>
	/// A data context that asks named controls bound to it (RenderProperties.AcceptsRenderRequests)
	/// to render again.
	/// </summary>
	public interface IRequestRender
	{
		event RenderRequestedHandler RenderRequested;
	}
}
