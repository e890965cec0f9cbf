/*
 * Delivers named notifications to registered handlers while holding observers, handler targets and
 * senders only through weak references, so registering does not keep them alive. AddObserver
 * records an ObserverInfo filtered by name, by sender or by both. SendNotification walks the list,
 * skips entries whose filter does not match or whose references have died, rebuilds each handler
 * delegate from its stored method and target, and calls it. Dead entries are pruned after every
 * send, and the removal methods match observers by reference.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DYMO.Common
{
	[NoCoverage]
	public class Notification
	{
		private readonly string _name;
		private readonly object _sender;
		private readonly TDictionary _userData;

		public string Name { get { return _name; } }
		public object Sender { get { return _sender; } }
		public TDictionary UserData { get { return _userData; } }

		public Notification(string name, object sender, TDictionary userData)
		{
			_name = name;
			_sender = sender;
			_userData = userData;
		}
	}

	public class NotificationManager
	{
		/// <summary>
		/// Keeps the delegate's target weakly and its MethodInfo strongly, so the handler can be
		/// rebuilt later without the delegate itself pinning its target.
		/// </summary>
		private class DelegateInfo
		{
			internal readonly WeakReference Target;

			internal readonly MethodInfo Method;

			internal DelegateInfo(Delegate d)
			{
				Target = new WeakReference(d.Target, false);

				Method = d.Method;
			}
		}

		private class ObserverInfo
		{
			private readonly WeakReference _observer;

			private readonly DelegateInfo _handler;

			private readonly string _notificationName;

			private readonly WeakReference _sender;

			internal WeakReference Observer
			{
				get
				{
					return _observer;
				}
			}

			internal DelegateInfo Handler
			{
				get
				{
					return _handler;
				}
			}

			internal string NotificationName
			{
				get
				{
					return _notificationName;
				}
			}

			internal WeakReference Sender
			{
				get
				{
					return _sender;
				}
			}

			internal object SenderTarget
			{
				get
				{
					if (_sender != null)
						return _sender.Target;
					return null;
				}
			}

			internal ObserverInfo(object observer, string notificationName, object sender, NotificationHandler notificationHandler)
			{
				_observer = new WeakReference(observer, false);
				_notificationName = notificationName;

				// A null sender stays a null reference, which later means any sender; a sender
				// that was given and then collected leaves a dead WeakReference instead.
				if (sender != null)
					_sender = new WeakReference(sender, false);

				_handler = new DelegateInfo(notificationHandler);
			}

			internal bool IsAlive
			{
				get
				{
					if (!Observer.IsAlive)
						return false;

					// Static handlers have no target, so only instance handlers need a live one.
					if (!Handler.Method.IsStatic && !Handler.Target.IsAlive)
						return false;

					if (Sender == null)
						return true;

					return Sender.IsAlive;
				}
			}
		}

		private readonly List<ObserverInfo> _observerInfos;

		private List<ObserverInfo> ObserverInfos
		{
			get
			{
				return _observerInfos;
			}
		}

		public NotificationManager()
		{
			_observerInfos = new List<ObserverInfo>();
		}

		private static NotificationManager gDefaultManager;

		public static NotificationManager DefaultManager
		{
			get
			{
				if (gDefaultManager == null)
				{
					gDefaultManager = new NotificationManager();
				}

				return gDefaultManager;
			}
		}

		public void AddObserver(object observer, NotificationHandler notificationHandler, string notificationName, object notificationSender)
		{
			// A registration with neither a name nor a sender, or with no observer, is dropped
			// without notice.
			if ((string.IsNullOrEmpty(notificationName) && notificationSender == null)
				|| observer == null)
				return;

			ObserverInfos.Add(new ObserverInfo(observer, notificationName, notificationSender, notificationHandler));
		}

		public void RemoveObserver(object observer)
		{
			ObserverInfos.RemoveAll((observerInfo) => { return observer == observerInfo.Observer.Target; });
		}

		internal void RemoveDeadObservers()
		{
			ObserverInfos.RemoveAll((observerInfo) => { return !observerInfo.IsAlive; });
		}

		public void RemoveObserver(object observer, string notificationName, object notificationSender)
		{
			// All three must match exactly. A null sender matches registrations made without one,
			// and names compare by value, so null and empty differ.
			ObserverInfos.RemoveAll((observerInfo) => { return observer == observerInfo.Observer.Target && notificationSender == observerInfo.SenderTarget && notificationName == observerInfo.NotificationName; });
		}

		public void SendNotification(Notification notification)
		{
			if ((string.IsNullOrEmpty(notification.Name) && notification.Sender == null))
				return;

			foreach (var observerInfo in ObserverInfos)
			{
				// An empty stored name accepts every notification name; a non-empty one must equal
				// it.
				if (!string.IsNullOrEmpty(observerInfo.NotificationName) && observerInfo.NotificationName != notification.Name)
					continue;

				// A stored sender must be the very same object, compared by reference.
				if (observerInfo.Sender != null && observerInfo.SenderTarget != notification.Sender)
					continue;

				if (!observerInfo.IsAlive)
					continue;

				NotificationHandler handlerShadow = null;
				if (observerInfo.Handler.Method.IsStatic)
				{
					handlerShadow = Delegate.CreateDelegate(typeof(NotificationHandler), observerInfo.Handler.Method) as NotificationHandler;
				}	
				else
				{
					// The target is read once into a local, which keeps it alive for the call even
					// if it could be collected after IsAlive ran.
					var delegateTarget = observerInfo.Handler.Target.Target;
					if (delegateTarget != null)
						handlerShadow = Delegate.CreateDelegate(typeof(NotificationHandler), delegateTarget, observerInfo.Handler.Method.Name) as NotificationHandler;
				}

				if (handlerShadow != null)
					handlerShadow(notification);
			}

			// Pruning after the loop leaves the list unchanged while it is being enumerated.
			RemoveDeadObservers();
		}

		public void SendNotification(string name, object sender, TDictionary userData)
		{
			SendNotification(new Notification(name, sender, userData));
		}

		public void ClearObservers()
		{
			ObserverInfos.Clear();
		}
	}
}
