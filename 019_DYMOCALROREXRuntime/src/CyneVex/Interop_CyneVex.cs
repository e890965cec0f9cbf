/*
 * Declares the COM interop types for a tape collection. ITapes gives a count and returns an ITape
 * for each uint index. Each ITape reports its width category, its width and printable width as
 * uints, its margins for a given orientation and alignment, and a paper length derived from a full
 * label length. Through TypeIdentifier, these types are matched by GUID or by scope and name
 * rather than by assembly.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CyneVex
{
    [ComImport()]
    [TypeIdentifier()]
    [CompilerGenerated()]
    [Guid("FF1D39F5-9574-459B-A166-302FF85CA1F7")]
    public interface ITape
    {
        [DispId(1)]
        TapeWidth TapeWidth { get; }


        /// <summary>
        /// Margins come back only through the four out parameters, one per side, for the
        /// orientation and alignment passed in.
        /// </summary>
        [DispId(2)]
        void GetPrintableMargins([In()] PaperOrientation PaperOrientation, [In()] TapeAlignment TapeAlignment, out uint Left, out uint Top, out uint Right, out uint Bottom);


        [DispId(3)]
        uint Width { get; }


        [DispId(4)]
        uint PrintableWidth { get; }


        [DispId(5)]
        uint GetDevModePaperLength([In()] TapeAlignment TapeAlignment, [In()] uint FullLabelLength);

    }

    [ComImport()]
    [TypeIdentifier()]
    [CompilerGenerated()]
    [Guid("A777139B-F1EA-430E-88C8-0D2B918BDD19")]
    public interface ITapes
    {
        [DispId(1)]
        uint Count { get; }

        /// <summary>
        /// IndexerName makes this indexer appear under the name Tape rather than Item.
        /// </summary>
        [IndexerName("Tape")]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITape this[[In()] uint Index] { get; }
    }

    [TypeIdentifier("a2ad17dc-26db-4beb-bf79-07b63aea8e3d", "CyneVex.PaperOrientation")]
    public enum PaperOrientation
    {
        PaperOrientation_Portrait = 1,
        PaperOrientation_Landscape = 2,
    }

    [TypeIdentifier("a2ad17dc-26db-4beb-bf79-07b63aea8e3d", "CyneVex.TapeAlignment")]
    public enum TapeAlignment
    {
        /// <summary>
        /// Center is 0, so a TapeAlignment left at its default value means centered.
        /// </summary>
        TapeAlignment_Center = 0,
        TapeAlignment_Left = 1,
        TapeAlignment_Right = 2,
    }

    [TypeIdentifier("a2ad17dc-26db-4beb-bf79-07b63aea8e3d", "CyneVex.TapeWidth")]
    public enum TapeWidth
    {
        TapeWidth_6 = 0,
        TapeWidth_9 = 1,
        TapeWidth_12 = 2,
        TapeWidth_19 = 3,
        TapeWidth_24 = 4,
        TapeWidth_32 = 5,
    }
}
