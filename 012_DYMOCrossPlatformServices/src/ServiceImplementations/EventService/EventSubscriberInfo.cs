/*
 * Describes a subscription by its publish phase and the caller that registered it; EventSubscriber
 * derives from it, and DYMOEvent exposes it through Subscribers and ToString.
 */
using System;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.EventService
{
	public class EventSubscriberInfo
	{
		public EventSubscriberInfo(EDYMOEventType eventType, string memberName, string fileFullPath, int lineNumber)
		{
			EventType = eventType;
			CallerInfo = new CallerInfo(fileFullPath, memberName, lineNumber);
		}

		public EDYMOEventType EventType { get; set; }

		public CallerInfo CallerInfo
		{
			get { return _callerInfo; }
			protected set { _callerInfo = value;}
		}

		CallerInfo _callerInfo;

		public override bool Equals(object obj)
		{
			// Any object that is not an EventSubscriberInfo, null included, is unequal.
			var other = obj as EventSubscriberInfo;
			if (other == null)
				return false;
			
			// Equal only when both the phase and the caller info match.
			if(EventType.Equals(other.EventType) && 
				CallerInfo.Equals(other._callerInfo))
				return true;

			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("{0} {1}", EventType.ToString(), CallerInfo.ToString());
		}
	}
}
