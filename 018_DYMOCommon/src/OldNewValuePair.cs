/*
 * Holds a value from before and after a change; both are settable.
 */
namespace DYMO.Common
{
	public class OldNewValuePair<T>
	{
		public T OldValue { get; set; }
		public T NewValue { get; set; }
	}
}
