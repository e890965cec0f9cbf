/*
 * Raises RequerySuggested to its subscribers whenever InvalidateRequerySuggested is called.
 */
using System;

using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Common.Mac
{
	[DYMOExport(typeof(ICommandManagerHelper), false)]
	public class CommandManagerHelper : ICommandManagerHelper
	{
		public event EventHandler RequerySuggested;
		public void InvalidateRequerySuggested()
		{
			// With no subscribers the event is null, so the call is skipped.
			if (null != RequerySuggested)
			{
				RequerySuggested(this, new EventArgs());
			}
		}
	}
}
