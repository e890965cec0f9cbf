/*
 * Keeps one event instance per event type, created on first request, so all callers of GetEvent<T>
 * with the same T share that object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.EventService
{
	[DYMOServiceExport(typeof(IDYMOEventService))]
	public class DYMOEventService:IDYMOEventService
	{
		Dictionary<Type, object> _eventsDictionary = new Dictionary<Type, object>();

		public T GetEvent<T>() where T : DYMOBaseEvent, new()
		{
			T evt;
			lock (this)
			{
				// The check and the insert run under one lock, so concurrent first requests can't
				// create two instances.
				if (!_eventsDictionary.Keys.Contains(typeof(T)))
				{
					_eventsDictionary[typeof(T)] = new T();
				}
				evt = (T)_eventsDictionary[typeof(T)];
			}
			return evt;
		}
	}
}
