/*
 * Publish-subscribe event carrying a payload of type T, where each subscription keeps its
 * handler's target object only through a weak reference. Subscribe wraps the handler in an
 * EventSubscriber and returns it as the ticket that Unsubscribe takes back. Publish runs three
 * passes over the list, Preview, Normal and then Postview, and each pass invokes only the
 * subscribers registered for that phase. Optional callbacks run between the passes. Subscribers
 * whose target has been collected or whose handler throws are removed during publishing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DYMO.CrossPlatform.Common;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.EventService
{
	public class DYMOEvent<T> : DYMOBaseEvent
	{
		/// <summary>
		/// Adds and removes go through lock(this); removal matches entries through
		/// EventSubscriber.Equals.
		/// </summary>
		List<EventSubscriber<T>> _subscribers = new List<EventSubscriber<T>>();


		/// <summary>
		/// The compiler fills in caller member, file and line unless they are passed explicitly;
		/// they become the subscriber's CallerInfo and take part in equality.
		/// </summary>
		public virtual object Subscribe(Action<T> action,
																		EDYMOEventType eventType = EDYMOEventType.Normal,
																		[CallerMemberName] string memberName = null,
																		[CallerFilePath] string fullFilePath = null,
																		[CallerLineNumber] int lineNumber = 0)
		{
			var newSubscriber = new EventSubscriber<T>(action, eventType, memberName, fullFilePath, lineNumber);
			AddSubscriber(newSubscriber);
			return newSubscriber;
		}

		public virtual bool Unsubscribe(object ticket)
		{
			// The ticket must be the object Subscribe returned; any other type fails the cast with
			// InvalidCastException. Returns false if the subscriber was already removed, for
			// example after its target died during a publish.
			return RemoveSubscriber((EventSubscriber<T>) ticket);
		}

		bool RemoveSubscriber(EventSubscriber<T> sub)
		{
			bool removed = false;
			lock (this)
			{
				removed = _subscribers.Remove(sub);
			}
			return removed;
		}

		void AddSubscriber(EventSubscriber<T> sub)
		{
			lock (this)
			{
				_subscribers.Add(sub);
			}
		}

	  /// <summary>
	  /// Filtered lazily on each enumeration, so subscribers whose targets were collected but not
	  /// yet removed are left out.
	  /// </summary>
	  public IEnumerable<EventSubscriberInfo> Subscribers
		{
			get
			{
				return _subscribers.Where(a => a.IsAlive);
			}
		}

		/// <summary>
		/// Example: with afterPreviewAction set, Preview subscribers run, then the callback, then
		/// Normal subscribers, then Postview ones; a null callback is skipped.
		/// </summary>
		public virtual void Publish(T eventArg, Action afterPreviewAction = null, Action beforePostviewAction = null)
		{
			Publish(eventArg, EDYMOEventType.Preview);

			if(afterPreviewAction != null)
				afterPreviewAction();

			Publish(eventArg, EDYMOEventType.Normal);

			if(beforePostviewAction != null)
				beforePostviewAction();

			Publish(eventArg, EDYMOEventType.Postview);
		}

		void Publish(T eventArg, EDYMOEventType eventType)
		{
			// ToArray takes a snapshot before any handler runs, so handlers that subscribe or
			// unsubscribe, and the removals below, don't invalidate the enumeration.
			foreach (var sub in _subscribers.Where(a =>  a.EventType.Equals(eventType)).ToArray())
			{
				if (sub.IsAlive)
				{
					// Invoke returns false when the target died or the handler threw, and either
					// way the subscriber is dropped.
					if(!sub.Invoke(eventArg))
						RemoveSubscriber(sub);
				}
				else
				{
					RemoveSubscriber(sub);
				}
			}
		}

		public override string ToString()
		{
			// Type name followed by one line per live subscriber, each from
			// EventSubscriberInfo.ToString.
			string returnVal = GetType().ToString();
			foreach (EventSubscriberInfo sub in Subscribers)
				returnVal += string.Format("{0}{1}", Environment.NewLine, sub.ToString());
			return returnVal;
		}

		#region EventSubscriber
		/// <summary>
		/// Holds the handler as a delegate and, for instance methods, the target only through a
		/// WeakReference, so a subscription does not keep its target alive.
		/// </summary>
		class EventSubscriber<U> : EventSubscriberInfo
		{
			public EventSubscriber(Delegate action, EDYMOEventType eventType, string memberName, string fileFullPath, int lineNumber)
				: base(eventType, memberName, fileFullPath, lineNumber)
			{
			  var targetObj = action.Target;
				if (targetObj != null)
				{
					CallerInfo.CallerClassName = targetObj.GetType().FullName;
					WeakReference = new WeakReference(targetObj);
					// Rebuilds the method as an open delegate taking the target as its first
					// argument, so the stored delegate holds no reference to it; a handler on
					// LabelApplicationService taking ILabelInfo<IPaperInfo> yields
					// Action<LabelApplicationService, ILabelInfo<IPaperInfo>>.
					Type actionType = typeof (Action<,>).MakeGenericType(targetObj.GetType(), typeof (U));
          Method = action.GetMethodInfo().CreateDelegate(actionType);
					ReferenceIsStatic = false;
				}
				else
				{
					// A null Target means a static method: the delegate is stored as is and the
					// subscriber never expires.
					CallerInfo.CallerClassName = @"Unknown class name, static method";
					ReferenceIsStatic = true;
					Method = action;
				}
			}

			WeakReference WeakReference { get; set; }

			Delegate Method { get; set; }

			public bool IsAlive
			{
				get
				{
					if (ReferenceIsStatic)
						return true;

					return WeakReference.IsAlive;
				}
			}

			bool ReferenceIsStatic { get; set; }

			/// <summary>
			/// DynamicInvoke wraps an exception thrown by the handler in TargetInvocationException,
			/// which is logged and reported as false so Publish removes the subscriber. For
			/// instance handlers, the weakly held target is passed as the open delegate's first
			/// argument.
			/// </summary>
			public bool Invoke(U payload)
			{
			  bool result = false;
				try
				{
					if (!IsAlive)
						return false;

					if (ReferenceIsStatic)
					{
						Method.DynamicInvoke(payload);
						result = true;
					}
					else
					{
						var target = WeakReference.Target;
						Method.DynamicInvoke(WeakReference.Target, payload);
						result = true;
					}
				}
				catch (TargetInvocationException e)
				{
					DYMOLog.Error(e);
					result = false;
				}
				return result;
			}

			public override bool Equals(object obj)
			{
				var otherSub = obj as EventSubscriber<U>;
				if (otherSub == null)
					return false;

				bool result = false;

				if (base.Equals(obj))
				{
					// A match needs equal event type and caller info, equal delegates and the same
					// static flag. Instance subscribers must also share the very WeakReference
					// object, which only the constructor sets, so for them only the same
					// subscriber matches.
					if (Method == otherSub.Method && ReferenceIsStatic == otherSub.ReferenceIsStatic)
					{
						if (ReferenceIsStatic == false && WeakReference != otherSub.WeakReference)
						{
							result = false;
						}
						else
						{
							result = true;
						}
					}
				}

				return result;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
		}
		#endregion
	}
}
