using Resources = DYMO.LabelAPI.Resources.Resource_en;

namespace DYMO.LabelAPI.Public.Interfaces
{
	/// <summary>
	/// Cutter control; the Expose and Hide methods return true on success.
	/// </summary>
	public interface ICutter
	{
		/// <summary>
		/// Returns true if the cutter is currently exsposed
		/// </summary>
		/// <returns></returns>
		bool IsCutterExposed();

		/// <summary>
		/// Forces the printer to extend the cutter outside the printer case
		/// </summary>
		/// <returns>true on success</returns>
		bool ExposeCutter();

		/// <summary>
		/// Hides the Cutter
		/// </summary>
		bool HideCutter();
	}
}
