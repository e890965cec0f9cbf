/*
 * Wraps an Action in a Delegate, for example to supply binding pre or post events.
 */
using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
	public interface IBindingEventsDelegateFactory
	{
		Delegate CreateDelegate( Action action );
	}
}
