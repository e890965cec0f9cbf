namespace DYMO.LabelAPI.Interfaces
{
	/// <summary>
	/// Creates typed label objects; the overload with colors lets a new object take the label's
	/// background and foreground colors.
	/// </summary>
	public interface ILabelObjectFactory<T> where T : ILabelObject
	{
		#region Calls

		/// <summary>
		/// Create a typed <see cref="ILabelObject" />.
		/// </summary>
		/// <param name="name">
		/// The default name to use in the underlying <see cref="ILabelObject" />.
		/// </param>
		T CreateLabelObject( string name, ObjectLayout layout);
		/// <summary>
		/// Same as the two-argument form, with the label's background and foreground colors applied
		/// at creation.
		/// </summary>
		T CreateLabelObject( string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor);

		#endregion
	}
}
