/*
 * Lets callers ask for command re-evaluation, and raises RequerySuggested to subscribers when
 * commands should be rechecked.
 */
using System;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface ICommandManagerHelper
	{
		void InvalidateRequerySuggested();
		event EventHandler RequerySuggested;		
	}
}
