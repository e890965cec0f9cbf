/*
 * Names three event kinds; Normal is zero, so default(EDYMOEventType) is Normal.
 */
namespace DYMO.CrossPlatform.Services.ServiceImplementations.EventService
{
    using global::System;
    public enum EDYMOEventType
    {
        Normal = 0,
        Preview = 1,
        Postview = 2,
    }
}
