/*
 * Declares the contact-selection event and its payload, which pairs a status with a DYMOContact.
 */
using DYMO.LabelAPI;

namespace DYMO.CrossPlatform.Services.Events
{
    public enum EContactPayloadStatus
    {
        Start,
        End,
        Cancel
    }

    public class SelectContactUIEvent : ServiceImplementations.EventService.DYMOEvent<SelectContactPayload>
    {
    }

    public class SelectContactPayload
    {
        /// <summary>
        /// Is Start, the enum's zero member, when never assigned.
        /// </summary>
        public EContactPayloadStatus Status { get; set; }
        public DYMOContact Contact { get; set; }
    }

}
