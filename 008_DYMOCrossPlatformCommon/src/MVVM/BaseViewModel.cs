/*
 * View-model base that remembers its creating thread's synchronization context to marshal work
 * back, and offers helpers that compare view-models by runtime type or map a boolean to itself or
 * null.
 */
using System;
using System.Threading;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.ServiceLocator;


namespace DYMO.CrossPlatform.Common.MVVM
{
	public class BaseViewModel : BasePropertyNotify
	{
		SynchronizationContext SynchronizationContext { get; set; }

		public BaseViewModel() : base()
		{
			// Captured once, so the instance should be constructed on the UI thread.
			SynchronizationContext = SynchronizationContext.Current;
		}

		protected void RunOnUIThread(Action action)
		{
			// Post queues the action and returns without waiting for it.
			SynchronizationContext.Post(o => action(), null);
		}

		public bool IsSameAs(object otherVM)
		{
			// Two distinct instances of one class count as the same.
			if (this.GetType() == otherVM.GetType())
			{
				return true;
			}
			return false;
		}

		public bool IsNotSameAs(object otherVM)
		{
			return !this.IsSameAs(otherVM);
		}

		public object ConvertBack(bool val)
		{
			if (val)
			{
				return this;
			}
			return null;
		}

		public object ReverseConvertBack(bool val)
		{
			if (val)
			{
				return null;
			}
			return this;
		}
	}
}
