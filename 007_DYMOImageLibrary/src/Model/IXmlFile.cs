namespace DYMO.ImageLibrary.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Element names of a list file read and written by XmlListBaseClass.
    /// </summary>
    public interface IXmlFile
    {
        string HeadNodeName { get; }
        string ListNodeName { get; }
        string ItemNodeName { get; }
    }

    /// <summary>
    /// An entry of a categorized list that can be copied into the Favorites category.
    /// </summary>
    public interface IXmlItem
    {
        int CategoryId { get; }
        string CategoryName { get; }
        string FileName { get; }
        string FolderName { get; }
        bool IsFavorite { get; set; }
        object CloneToFavorite();
        object DefaultToFavorite();
    }

    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on every item of the sequence.
        /// </summary>
        public static void Update<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }
    }
}
