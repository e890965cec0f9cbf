/*
 * Declares five event types for the address data-mapping edit box. Each one only fixes the payload
 * type of DYMOEvent: a string, a list of strings, or a bool.
 */
namespace DYMO.CrossPlatform.Services.Events
{
    public class AddressDataMappingAddedEvent : ServiceImplementations.EventService.DYMOEvent<string>
    {
    }

    public class AddressAutoDataMappingAddedEvent : ServiceImplementations.EventService.DYMOEvent<System.Collections.Generic.List<string>>
    {
    }

    public class ResetAddressMapEditBoxEvent : ServiceImplementations.EventService.DYMOEvent<bool>
    {
    }

    public class AddressMapEditBoxGotFocusEvent : ServiceImplementations.EventService.DYMOEvent<bool>
    {
    }
    public class AddressMapEditBoxLostFocusEvent : ServiceImplementations.EventService.DYMOEvent<bool>
    {
    }
}
