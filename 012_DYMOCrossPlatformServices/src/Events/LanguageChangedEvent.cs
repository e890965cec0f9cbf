/*
 * A language-change event with a string payload, and a CloseMapEditBox event with a bool payload.
 */
namespace DYMO.CrossPlatform.Services.Events
{
    public class LanguageChangedEvent : ServiceImplementations.EventService.DYMOEvent<string>
    {
    }

    public class CloseMapEditBox : ServiceImplementations.EventService.DYMOEvent<bool>
    {        
    }
}
