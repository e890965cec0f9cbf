using System;

namespace DYMO.CrossPlatform.Common.Helpers.ProgressHelper
{
	/// <summary>
	/// A part of a larger progress; disposing it reports the part as finished.
	/// </summary>
	public interface IComplexProgress : IProgress<double>, IDisposable
	{
	}
}
