/*
 * An attribute carrying one Type, given through its constructor and exposed as
 * PreferenceEventType.
 */
using System;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	public class PreferenceAttribute: Attribute
	{
	    public Type PreferenceEventType { get; set; }

	    public PreferenceAttribute(Type preferenceEventType)
	    {
	        PreferenceEventType = preferenceEventType;
	    }
	}
}
