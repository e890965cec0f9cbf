namespace DYMO.CrossPlatform.Common.Interfaces
{
	/// <summary>
	/// IDYMOCloneable is an interface to help guarantee how cloning should proceed.  It is designed
	/// to give us more control over how the process stores and retrieves bindings.
	/// </summary>
	public interface IDYMOCloneable
	{
		/// <summary>
		/// Returns object, so callers must cast the result to the concrete type.
		/// </summary>
		object Clone();
	}
}
