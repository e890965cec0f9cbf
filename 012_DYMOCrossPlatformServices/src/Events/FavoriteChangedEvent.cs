/*
 * Change events for favorites and for recent or favorite images, plus the kind-and-item payload
 * used by FavoriteChangedEvent.
 */
namespace DYMO.CrossPlatform.Services.Events
{
    public class FavoriteChangedEvent : ServiceImplementations.EventService.DYMOEvent<FavoriteChangedArgs>
    {
    }

    /// <summary>
    /// These three events take an object payload, so subscribers get no typed data from them.
    /// </summary>
    public class RecentImagesChangedEvent : ServiceImplementations.EventService.DYMOEvent<object>
    {
    }
    public class FavoriteClipArtChangedEvent : ServiceImplementations.EventService.DYMOEvent<object>
    {
    }
    public class FavoriteImagesChangedEvent : ServiceImplementations.EventService.DYMOEvent<object>
    {
    }

    public enum EFavoriteType
    {
        Label,
        Consumable,
        Image,
        ClipArt
    }
    public class FavoriteChangedArgs
    {
        /// <summary>
        /// Is Label, the zero member, if the sender never sets it.
        /// </summary>
        public EFavoriteType FavType { get; set; }
        public string Item { get; set; }
    }
}
