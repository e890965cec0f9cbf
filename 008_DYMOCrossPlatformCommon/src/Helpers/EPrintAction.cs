/*
 * Tells whether a print runs as a single normal job or as a batch.
 */
namespace DYMO.CrossPlatform.Common.Helpers
{
	public enum EPrintAction
	{
		Normal,
		Batch
	}
}
