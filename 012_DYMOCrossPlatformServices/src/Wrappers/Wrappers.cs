using System;
using System.IO;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Services.Wrappers
{
    /// <summary>
    /// A favourite or recent entry kept in the preference store: the path of the file it names. An entry whose file is gone
    /// is no longer valid and is dropped when the list is read.
    /// </summary>
    public abstract class ItemWrapper : IDYMOXMLSerializable, IValid
    {
        public string Item { get; set; }

        public virtual bool IsValid() => File.Exists(Item);

        public void Serialize(XmlWriter writer) => writer.WriteElementString("Item", Item);

        public void Deserialize(XmlReader reader) => Item = reader.ReadElementContentAsString();

        public override bool Equals(object obj) => obj != null && obj.GetType() == GetType() && ((ItemWrapper)obj).Item == Item;

        public override int GetHashCode() => Item?.GetHashCode() ?? 0;
    }

    public class FavoriteLabelWrapper : ItemWrapper { }

    public class FavoriteImageWrapper : ItemWrapper { }

    public class FavoriteClipArtWrapper : ItemWrapper { }

    public class RecentImageWrapper : ItemWrapper { }

    public class DataFileWrapper : ItemWrapper { }
}
