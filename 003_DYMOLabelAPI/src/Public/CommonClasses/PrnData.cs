using System.Collections.Generic;

namespace DYMO.LabelAPI.Public.CommonClasses
{
    /// <summary>
    /// Used to store the generated PrinterCommands for the whole print job.
    /// </summary>
    public class PrnData
    {
        /// <summary>
        /// Start and end commands are held apart from pages so pages can be sent between them, raw
        /// or compressed.
        /// </summary>
        byte[] _startDocData;
        byte[] _endDocData;
        List<byte[]> _pages;
        List<byte[]> _compressedPages;

        /// <summary>
        /// Returns the Start doc printer command without compression.
        /// </summary>
        public byte[] StartDocData { get => _startDocData; }

        /// <summary>
        /// Returns the End doc printer command without compression.
        /// </summary>
        public byte[] EndDocData { get => _endDocData; }

        /// <summary>
        /// Returns a list of uncompressed pages.
        /// </summary>
        public List<byte[]> Pages { get => _pages; }

        /// <summary>
        /// Returns a list of compressed pages.
        /// </summary>
        public List<byte[]> CompressedPages { get => _compressedPages; }

        /// <summary>
        /// Creates a new instance of PrnData
        /// </summary>
        /// <param name="startDocData">Start document printer command</param>
        /// <param name="endDocData">End document printer command</param>
        public PrnData(byte[] startDocData, byte[] endDocData)
        {
            _startDocData = startDocData;
            _endDocData = endDocData;
            // Both page lists start empty; nothing keeps them the same length or in step.
            _pages = new List<byte[]>();
            _compressedPages = new List<byte[]>();
        }

        /// <summary>
        /// Appends a printer command for a page into list of pages.
        /// </summary>
        /// <param name="pageData">A page printer command for a label</param>
        public void AddPage(byte[] pageData)
        {
            // Pages are kept in the order added, which is the order they print.
            this.Pages.Add(pageData);
        }

        /// <summary>
        /// Appends compressed printer command for a page into list of compressed pages.
        /// </summary>
        /// <param name="pageData">A page printer command for a label</param>
        public void AddCompressedPage(byte[] pageData)
        {
            this.CompressedPages.Add(pageData);
        }
    }
}
