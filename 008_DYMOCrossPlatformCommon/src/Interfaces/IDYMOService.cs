namespace DYMO.CrossPlatform.Common.Interfaces
{
	/// <summary>
	/// Marks a singleton application service, resolved through ServiceLocator.CreateServiceFromInterface.
	/// </summary>
	public interface IDYMOService
	{
	}
}
