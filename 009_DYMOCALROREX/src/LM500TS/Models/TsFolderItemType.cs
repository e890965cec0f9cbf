namespace DYMO.CALROREX.LM500TS.Models
{
    /// <summary>What a node of the device tree is: a plain folder or file, or one of the fixed folders.</summary>
    public enum TsFolderItemType
    {
        TsFolder,
        TsFile,
        TsInclude,
        TsLabel,
        TsFolderClipart,
        TsFolderDownloads,
        TsFolderSavedLabels,
        TsFolderPrintedLabels
    }

    /// <summary>The two halves of the file manager.</summary>
    public enum TsFolderCategoryType
    {
        TsLabels,
        TsClipart
    }

    /// <summary>A category the file manager lists, with its shown name.</summary>
    public class TsFolderCategory
    {
        public TsFolderCategory(string name, TsFolderCategoryType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }

        public TsFolderCategoryType Type { get; private set; }
    }

    /// <summary>The items copied or cut in the file manager, with the folder they came from.</summary>
    public class CopiedItemsList
    {
        public CopiedItemsList(System.Collections.Generic.List<TsFolderItem> items, TsFolderItem itemsParentFolder, bool isCut)
        {
            Items = items;
            ItemsParentFolder = itemsParentFolder;
            IsCut = isCut;
        }

        public System.Collections.Generic.List<TsFolderItem> Items { get; private set; }

        public TsFolderItem ItemsParentFolder { get; private set; }

        public bool IsCut { get; private set; }

        public int Count
        {
            get { return Items.Count; }
        }
    }
}
