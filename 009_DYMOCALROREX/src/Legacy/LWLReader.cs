/*
 * Parses the legacy binary label file format into public fields and converts its Pascal-style
 * encodings (length-prefixed strings, rectangles, colors, pictures and enum bytes) into the
 * runtime's types. A constructor hands a byte buffer or a file to LoadLWLLabel. It reads the
 * header, the label stock geometry, nine region records, the foldline, the cutout shapes and then
 * the object list, passing each object by its type byte to an object class whose Read uses the
 * static helpers here. The region queries only make sense after loading, since they walk RegionDef
 * up to the first non-drawable entry. Most static mapping methods come in read/write pairs, and
 * several legacy codes collapse onto one runtime value, so writing back picks a single code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows; // Point, Rect, Size, Color
using System.Drawing;

using System.Windows.Media.Imaging; // BitmapSource
using System.Windows.Interop; // Imaging

using DYMO.Common;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.Legacy
{
	public class LWLReader
	{
		#region LabelStockFile
        /// <summary>
        /// Fixed number of region records stored in the file; LoadLWLLabel reads exactly this many,
        /// whatever RegionsCount later reports.
        /// </summary>
        public const int MAXREGIONS = 9;

		/// <summary>
		/// Filled in place by LoadLWLLabel in file order; the region queries treat the first entry
		/// that is not drawable as the end of the list.
		/// </summary>
		public CALROREXRegion[] RegionDef = new CALROREXRegion[MAXREGIONS];

        /// <summary>
        /// Header text decoded from the first 128 bytes up to the first zero byte; loading fails
        /// unless it contains the expected signature.
        /// </summary>
        public string ProgID;

        public ushort ProgVersionMinor;
        public ushort ProgVersionMajor;

        public uint LabelStockVersion;
        public uint LabelObjectVersion;

        public string LabelName;
        public string PaperName;

        /// <summary>
        /// Raw orientation byte; PaperOrientation maps 0 to Landscape and any other value to
        /// Portrait.
        /// </summary>
        public byte Orientation;

        public uint Width;
        public uint Height;

        public int LabelsCount;

        public uint LabelSizeX;
        public uint LabelSizeY;
        public uint LabelOffsetX;
        public uint LabelOffsetY;

        /// <summary>
        /// Flag byte as read; Foldline is read from the file whether or not this is set.
        /// </summary>
        public byte hasFoldline;
        public System.Drawing.Rectangle Foldline;

        /// <summary>
        /// Count as read from the file; CutoutShapes stays null when it is zero or less.
        /// </summary>
        public int CutoutShapesCount;
        public CutoutShape[] CutoutShapes;

        public int ObjectsCount;

        /// <summary>
        /// Holds one entry per object with a known type byte, in file order; objects with unknown
        /// types are skipped, so its Count can be smaller than ObjectsCount.
        /// </summary>
        public List<object> ObjList;
        #endregion
        #region LWLWizard
        /// <summary>
        /// Whole stock size built from Width and Height exactly as read, with no unit conversion.
        /// </summary>
        public System.Windows.Size LabelSize
        {
            get
            {
                return new System.Windows.Size(this.Width, this.Height);
            }
        }

        /// <summary>
        /// Size of one label from LabelSizeX and LabelSizeY; the label offsets are not part of it.
        /// </summary>
        public System.Windows.Size LabelOneSize
        {
            get
            {
                return new System.Windows.Size(this.LabelSizeX, this.LabelSizeY);
            }
        }

        public PaperOrientation PaperOrientation
        {
            get
            {
                return (this.Orientation == 0) ? PaperOrientation.Landscape : PaperOrientation.Portrait;
            }
        }

        /// <summary>
        /// Counts only the leading run of drawable regions and stops at the first one that is not
        /// drawable. For example drawable, drawable, not drawable, drawable gives 2.
        /// </summary>
        public int RegionsCount()
        {
            int count = 0;

            for (int i = 0; i < MAXREGIONS; i++)
            {
                 if (!RegionDef[i].IsDrawableRegion)
                    break;
                 count++;
            }
            return count;
        }

        /// <summary>
        /// Returns false if any region in the leading drawable run uses operation 1 or 2
        /// (difference or exclude); a run of only unions, or of other codes, stays true. The loop
        /// goes on after a false result but can never turn it back to true.
        /// </summary>
        public bool AreRegionsRectangleCovertable()
        {
            bool result = true;

            for (int i = 0; i < MAXREGIONS; i++)
            {
                if (!RegionDef[i].IsDrawableRegion)
                    break;

                if (RegionDef[i].regionOp == 1 || RegionDef[i].regionOp == 2) //difference or exclude
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Checks, in file order, that each difference or exclude region lies entirely inside the
        /// bounding box of the union regions listed before it; one that comes before any union is
        /// not checked. For example, a union at (0,0,100,100) followed by an exclude at
        /// (10,10,20,20) passes, but an exclude at (90,90,20,20) has Right 110, past 100, so the
        /// result becomes false.
        /// </summary>
        public bool AreRegionsPathCovertable()
        {
            bool result = true;
            // Starts empty; an empty rectangle means no union region has been seen yet.
            System.Drawing.Rectangle unionRect = new System.Drawing.Rectangle();

            for (int i = 0; i < MAXREGIONS; i++)
			{
                if (!RegionDef[i].IsDrawableRegion)
                    break;

                if (RegionDef[i].regionOp == 1 || RegionDef[i].regionOp == 2) //difference or exclude
                {
                    System.Drawing.Rectangle rect = RegionDef[i].bounds;
                    if (!unionRect.IsEmpty)
                    {
                        if (rect.Left < unionRect.Left || rect.Top < unionRect.Top ||
                            rect.Right > unionRect.Right || rect.Bottom > unionRect.Bottom)
                        {
                            result = false;
                        }
                    }
                }

                // Union regions grow the bounding box only after the check above, so a union never
                // covers a difference region listed before it.
                if (RegionDef[i].regionOp == 0) // assume it's union
                {
                    if (unionRect.IsEmpty)
                        unionRect = RegionDef[i].bounds;
                    else
                        unionRect = System.Drawing.Rectangle.Union(unionRect, RegionDef[i].bounds);
                }
                            
			}
            return result;
        }
        #endregion
        #region LWLTools

        /// <summary>
        /// Reads the 128-byte header and, when it holds the signature, the two version words that
        /// follow, minor first; any other header gives version 0.0. A buffer that has the signature
        /// but ends before the version words makes BinaryReader throw EndOfStreamException.
        /// </summary>
        public static VersionNumber GetLWLVersion(byte[] buffer)
        {
            ushort minorVer = 0;
            ushort majorVer = 0;

			using (BinaryReader reader = new BinaryReader(new MemoryStream(buffer)))
			{
				byte[] header = new byte[128];

				// The returned count is not checked; if fewer bytes are read, the rest of the
				// header stays zero, which ConvertBytesToAsciiString treats as the end of the
				// text.
				reader.Read(header, 0, 128);
				string id = ConvertBytesToAsciiString(header);

				if (id.Contains("Dymo CALROREX Label File"))
				{
					minorVer = reader.ReadUInt16();
					majorVer = reader.ReadUInt16();
				}

				reader.Close();
			}

            // The last two version parts are always zero.
            return new VersionNumber(majorVer, minorVer, 0, 0);
        }

        /// <summary>
        /// Reads 132 bytes, the 128-byte header plus the two 16-bit version words; a file shorter
        /// than that leaves zeros in the buffer, so a truncated version reads as zero instead of
        /// throwing.
        /// </summary>
        public static VersionNumber GetLWLVersion(string file)
        {
			using (FileStream stream = System.IO.File.Open(file, FileMode.Open, FileAccess.Read))
			{
				byte[] buf = new byte[132];

				stream.Read(buf, 0, buf.Length);

				return GetLWLVersion(buf);
			}
        }
        #endregion
        #region Legacy LWL Loader

        /// <summary>
        /// Reads the layout in a fixed order, each number in BinaryReader's little-endian form:
        /// signature header, minor and major program version, stock and object versions, label and
        /// paper names, one ignored byte, orientation, size, label count, single-label size and
        /// offset, the nine regions, the foldline, the cutout shapes and then the objects.
        /// Disposing the reader at the end also closes the input stream. Reading any field past the
        /// end of the stream throws EndOfStreamException.
        /// </summary>
        protected void LoadLWLLabel(Stream input)
        {
            using (BinaryReader reader = new BinaryReader(input))
            {
                int i;
                byte[] header = new byte[128];

                reader.Read(header, 0, 128);
                ProgID = ConvertBytesToAsciiString(header);

                // The signature check is a substring test, so other text around it inside the 128
                // bytes is accepted.
                if (!ProgID.Contains("Dymo CALROREX Label File"))
                {
                    throw new Exception("Invalid Dymo Label file.");
                }

                ProgVersionMinor = reader.ReadUInt16();
                ProgVersionMajor = reader.ReadUInt16();

                LabelStockVersion = reader.ReadUInt32();
                LabelObjectVersion = reader.ReadUInt32();

                LabelName = ReadPascalString(reader);
                PaperName = ReadPascalString(reader);

                // This byte comes before the orientation and is read only to move past it.
                reader.ReadByte();
                Orientation = reader.ReadByte();

                Width = reader.ReadUInt32();
                Height = reader.ReadUInt32();

                LabelsCount = reader.ReadInt32();

                LabelSizeX = reader.ReadUInt32();
                LabelSizeY = reader.ReadUInt32();
                LabelOffsetX = reader.ReadUInt32();
                LabelOffsetY = reader.ReadUInt32();

                // All nine records are read even when fewer are drawable, because the fields that
                // follow come after all of them.
                for (i = 0; i < MAXREGIONS; i++)
                {
                    RegionDef[i].Read(reader);
                }

                hasFoldline = reader.ReadByte();
                Foldline = ReadPascalTRect(reader);

                CutoutShapesCount = reader.ReadInt32();
                // Each entry takes at least one byte, so a count larger than the bytes left is
                // rejected before an array of that size is allocated. On a stream that cannot
                // seek, RemainingBytes gives int.MaxValue and this test always passes.
                if (CutoutShapesCount > RemainingBytes(reader))
                {
                    throw new Exception("Invalid Dymo Label file.");
                }
                if (CutoutShapesCount > 0)
                {
                    CutoutShapes = new CutoutShape[CutoutShapesCount];
                    for (i = 0; i < CutoutShapesCount; i++)
                    {
                        CutoutShapes[i].Read(reader);
                    }
                }

                // Same bound as for the cutout shapes, and a negative count is also rejected,
                // since it would make the List capacity throw.
                ObjectsCount = reader.ReadInt32();
                if (ObjectsCount < 0 || ObjectsCount > RemainingBytes(reader))
                {
                    throw new Exception("Invalid Dymo Label file.");
                }
                ObjList = new List<object>(ObjectsCount);

                long position = 0;
                for (i = 0; i < ObjectsCount; i++)
                {
                    // Each object record starts with a type byte and a 32-bit absolute stream
                    // offset of the next record, followed by the object's own data.
                    byte objType = reader.ReadByte();
                    uint objPtr = reader.ReadUInt32();

                    // Types 0 to 8 each build their object class and let it read its own data,
                    // passing the program version read from the header.
                    switch (objType)
                    {
                        case 0:
                            {
                                TTextObj obj = new TTextObj();
                                obj.Read(reader, ProgVersionMajor, ProgVersionMinor);
                                ObjList.Add(obj);
                                break;
                            }
                        case 1:
                            {
                                TAddressObj obj = new TAddressObj();
                                obj.Read(reader, ProgVersionMajor, ProgVersionMinor);
                                ObjList.Add(obj);
                                break;
                            }
                        case 2:
                            {
                                TGraphObj obj = new TGraphObj();
                                obj.Read(reader, ProgVersionMajor, ProgVersionMinor);
                                ObjList.Add(obj);
                                break;
                            }
                        case 3:
                            {
                                TRectObj obj = new TRectObj();
                                obj.Read(reader, ProgVersionMajor, ProgVersionMinor);
                                ObjList.Add(obj);
                                break;
                            }
                        case 4:
                            {
                                TLineObj obj = new TLineObj();
                                obj.Read(reader, ProgVersionMajor, ProgVersionMinor);
                                ObjList.Add(obj);
                                break;
                            }
                        case 5:
                            {
                                TBarcodeObj obj = new TBarcodeObj();
                                obj.Read(reader, ProgVersionMajor, ProgVersionMinor);
                                ObjList.Add(obj);
                                break;
                            }
                        case 6:
                            {
                                TCounterObj obj = new TCounterObj();
                                obj.Read(reader, ProgVersionMajor, ProgVersionMinor);
                                ObjList.Add(obj);
                                break;
                            }
                        case 7:
                            {
                                TDateTimeObj obj = new TDateTimeObj();
                                obj.Read(reader, ProgVersionMajor, ProgVersionMinor);
                                ObjList.Add(obj);
                                break;
                            }
                        case 8:
                            {
                                TCircularTextObj obj = new TCircularTextObj();
                                obj.Read(reader, ProgVersionMajor, ProgVersionMinor);
                                ObjList.Add(obj);
                                break;
                            }
                        // Unknown types are not added to ObjList; the seek to objPtr skips their
                        // data, so the pointer check below passes for them.
                        default:
                            // unknown object - jump to the next one
                            reader.BaseStream.Seek(Convert.ToInt64(objPtr), SeekOrigin.Begin);
                            break;
                    }

                    // After each object except the last, the stream must sit exactly at the
                    // pointer read before it. A mismatch means the object reader used the wrong
                    // number of bytes, and loading stops with an exception: with a pointer of
                    // 1200, a reader that stops at 1196 fails.
                    position = reader.BaseStream.Position;
                    if (position != objPtr && i != ObjectsCount - 1)
                    {
                        reader.Close();
                        throw new Exception("Objects pointers mismatch. LWL file couldn't be read properly");
                    }
                }

                reader.Close();
            }
        }

        /// <summary>
        /// The MemoryStream is closed when LoadLWLLabel finishes, so the reader holds no stream
        /// afterwards.
        /// </summary>
        public LWLReader(byte[] buffer)
        {
            LoadLWLLabel(new System.IO.MemoryStream(buffer));
        }

        /// <summary>
        /// Opens the file read-only; LoadLWLLabel's using block releases the handle, also when
        /// loading throws.
        /// </summary>
        public LWLReader(string file)
        {
            LoadLWLLabel(System.IO.File.Open(file, FileMode.Open, FileAccess.Read));
        }
        #endregion
        #region Tools

        /// <summary>
        /// Decodes the bytes up to, but not including, the first zero byte with Encoding.Default,
        /// so the result depends on that encoding. For example the bytes for 'A', 'B', zero, 'C'
        /// give "AB", and an array starting with zero gives an empty string.
        /// </summary>
        public static string ConvertBytesToAsciiString(byte[] bytes)
        {
            System.Text.Encoding enc = System.Text.Encoding.Default;
			int count = 0;
			foreach (byte b in bytes)
			{
				if (b == 0)
				{
					break;
				}
				count++;
			}
			char[] chars = new char[enc.GetCharCount(bytes, 0, count)];
			enc.GetChars(bytes, 0, count, chars, 0);
			string res = new string(chars);

			return res;
        }

        /// <summary>
        /// Gives the bytes left in a seekable stream, clamped to 0..int.MaxValue. For a stream that
        /// cannot seek it returns int.MaxValue, so the callers' bounds checks reject nothing.
        /// </summary>
        private static int RemainingBytes(BinaryReader reader)
        {
            Stream stream = reader.BaseStream;
            if (!stream.CanSeek)
            {
                return int.MaxValue;
            }
            long remaining = stream.Length - stream.Position;
            return (int)Math.Max(0, Math.Min(remaining, int.MaxValue));
        }

        /// <summary>
        /// Reads a 32-bit length and then that many bytes, cut down to what remains in the stream,
        /// and decodes them up to the first zero. A length of 0 gives an empty string; a negative
        /// length makes ReadBytes throw ArgumentOutOfRangeException.
        /// </summary>
        public static string ReadPascalString(BinaryReader reader)
        {
            int len = reader.ReadInt32();
            byte[] bytes = reader.ReadBytes(Math.Min(len, RemainingBytes(reader)));
			return ConvertBytesToAsciiString(bytes);
        }

        /// <summary>
        /// An empty description gives null rather than a FontInfo with default values, so callers
        /// must handle null.
        /// </summary>
        public static FontInfo ReadPascalStringAsFontInfo(BinaryReader reader)
        {
            string desc = ReadPascalString(reader);
            if (desc == string.Empty)
            {
                return null;
            }
            return StringIntoFontInfo(desc);
        }

        /// <summary>
        /// The comparison ignores case, so "bold" in the list matches "BOLD".
        /// </summary>
        private static bool FindStyle(List<string> listStyles, string style)
        {
            // Search for the substring in the list  
            if (listStyles.FindIndex(attrib => string.Compare(attrib, style, true) == 0) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits on spaces and '|' and sets one flag per known keyword; unknown words are ignored
        /// and repeats add nothing. For example "BOLD ITALIC " gives Bold | Italic.
        /// </summary>
        private static FontInfo.Style ParseStyles(string styles)
        {
            FontInfo.Style resStyles = FontInfo.Style.None;
            string[] substrings = styles.Split(new char[] { ' ', '|' }, StringSplitOptions.RemoveEmptyEntries);

            List<string> listStyles = new List<string>(substrings);
            if (FindStyle(listStyles, "BOLD"))
            {
                resStyles |= FontInfo.Style.Bold;
            }
            if (FindStyle(listStyles, "ITALIC"))
            {
                resStyles |= FontInfo.Style.Italic;
            }
            if (FindStyle(listStyles, "UNDERLINE"))
            {
                resStyles |= FontInfo.Style.Underline;
            }
            if (FindStyle(listStyles, "STRIKEOUT"))
            {
                resStyles |= FontInfo.Style.Strikeout;
            }
            return resStyles;
        }

        /// <summary>
        /// Parses "family, size, style, style..." with Arial and 8 points as defaults for missing
        /// parts. The second part is taken as the size only if it holds just digits and dots;
        /// otherwise it counts as the first style. For example "Times New Roman, 12, Bold, Italic"
        /// gives size 12 with Bold and Italic, while "Arial, Bold" keeps size 8 and sets Bold.
        /// </summary>
        public static FontInfo StringIntoFontInfo(string description)
        {
            string fontFamily = "Arial";
            double sizeInPoints = 8.0;
            FontInfo.Style compositStyle = FontInfo.Style.None;
            int styleIndex = 2;

            // Empty entries are dropped, so ",," adds nothing, but a part made only of spaces is
            // kept and trims to an empty string.
            string [] substrings = description.Split(new char [] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (substrings.Length > 0)
            {
                fontFamily = substrings[0].Trim();
            }
            if (substrings.Length > 1)
            {
                string str = substrings[1].Trim();
                // A second part of only spaces trims to "", which IsAllDigits accepts;
                // StringToDouble then fails to parse it and the size stays 8.
                if (IsAllDigits(str))
                    sizeInPoints = StringToDouble(substrings[1].Trim(), 8.0);
                else
                    styleIndex = 1;
            }

            // Style parts are upper-cased and joined with spaces so ParseStyles can split them
            // again.
            if (substrings.Length > styleIndex)
            {
                StringBuilder styles = new StringBuilder();
                for (int i = styleIndex; i < substrings.Length; i++)
                {
                    string str = substrings[i].Trim();
                    if (!string.IsNullOrEmpty(str))
                        styles.AppendFormat("{0} ", str.ToUpper());
                }
                compositStyle = ParseStyles(styles.ToString());
            }

            return new FontInfo(fontFamily, sizeInPoints, compositStyle, true);
        }

        /// <summary>
        /// Joins with ", " but leaves the first item bare, so "Bold" then "Italic" gives "Bold,
        /// Italic".
        /// </summary>
        static private string AppendCommaSeparatedString(string target, string str)
        {
            if (target == string.Empty)
            {
                target = str;
            }
            else
            {
                target = string.Format("{0}, {1}", target, str);
            }
            return target;
        }

        /// <summary>
        /// Flags are written in the fixed order Bold, Italic, Underline, Strikeout; no flags give
        /// an empty string.
        /// </summary>
        static public string Style2String(FontInfo.Style style)
        {
            string res = string.Empty;

            if ((style & FontInfo.Style.Bold) == FontInfo.Style.Bold)
            {
                res = AppendCommaSeparatedString(res, "Bold");                
            }
            if ((style & FontInfo.Style.Italic) == FontInfo.Style.Italic)
            {
                res = AppendCommaSeparatedString(res, "Italic");
            }
            if ((style & FontInfo.Style.Underline) == FontInfo.Style.Underline)
            {
                res = AppendCommaSeparatedString(res, "Underline");
            }
            if ((style & FontInfo.Style.Strikeout) == FontInfo.Style.Strikeout)
            {
                res = AppendCommaSeparatedString(res, "Strikeout");
            }

            return res;
        }

        /// <summary>
        /// Produces "family, size" or "family, size, styles"; Arial at 8 points with Bold and
        /// Italic gives "Arial, 8, Bold, Italic", which StringIntoFontInfo reads back as the same
        /// family, size and styles.
        /// </summary>
        static public string FontInfoToString(FontInfo info)
        {
            StringBuilder res = new StringBuilder();
            if (info.CompositStyle == FontInfo.Style.None)
            {
                res.AppendFormat("{0}, {1}", info.FontFamily, info.SizeInPoints);
            }
            else
            {
                res.AppendFormat("{0}, {1}, {2}", info.FontFamily, info.SizeInPoints, Style2String(info.CompositStyle));
            }
            return res.ToString();
        }

        /// <summary>
        /// The file stores left, top, right and bottom, and width and height are derived from them:
        /// 10, 20, 110, 70 gives a 100 by 50 rectangle at (10, 20).
        /// </summary>
        public static Rectangle ReadPascalTRect(BinaryReader reader)
        {
            int left = reader.ReadInt32();
            int top = reader.ReadInt32();
            int width = reader.ReadInt32() - left;
            int height = reader.ReadInt32() - top;
            return new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Two 32-bit values, x first, then y.
        /// </summary>
        public static System.Drawing.Point ReadPascalTPoint(BinaryReader reader)
        {
            int x = reader.ReadInt32();
            int y = reader.ReadInt32();
            return new System.Drawing.Point(x, y);
        }

        // actually 3 bytes - COLORREF structure
        public static System.Drawing.Color ReadPascalTColorAsGDIColor(BinaryReader reader)
        {
			// Reads four bytes as one Win32 color integer; ColorTranslator.FromWin32 takes red
			// from the low byte, then green, then blue.
			int rgb = reader.ReadInt32();
			return ColorTranslator.FromWin32(rgb);
        }

        /// <summary>
        /// Reads red, green, blue and a mode byte in that order. Mode 0 gives an opaque color; any
        /// other mode gives the same channels with alpha 0, which is fully transparent.
        /// </summary>
        public static System.Windows.Media.Color ReadPascalTColor(BinaryReader reader)
        {
			byte r = reader.ReadByte(); //red
			byte g = reader.ReadByte(); //green
			byte b = reader.ReadByte(); //blue
			byte reserved = reader.ReadByte(); //reserved flag

			//reserved = 0 - INDEXED
			//reserved = 1 - PC256
			//rererved = 2 - RGB      //not used
			
			if (reserved == 0)
			{
				return System.Windows.Media.Color.FromRgb(r, g, b);
			}
			
			return System.Windows.Media.Color.FromArgb(0, r, g, b);
        }

        /// <summary>
        /// The count is used as the absolute stream offset where the picture data ends, not as a
        /// length: after the type byte, everything up to that offset is read. With count 5000 and
        /// the stream at 4000 after the type byte, 1000 bytes are read. A count of 0 or less reads
        /// nothing more and gives null. The type byte is read but not used here.
        /// </summary>
        public static System.Drawing.Bitmap ReadPascalPicture(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            if (count > 0)
            {
                byte type = reader.ReadByte();
                int len = count - Convert.ToInt32(reader.BaseStream.Position);
                byte[] bytes = reader.ReadBytes(len);

                // A GDI+ Bitmap built from a stream needs that stream to stay open for the
                // bitmap's lifetime, so it must not be disposed here.
                MemoryStream streamImage = new MemoryStream(bytes);
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(streamImage);
                return bitmap;
            }
            return null;
        }

		/// <summary>
		/// GetThumbnailImage requires this abort callback; returning false means the rendering is
		/// never cancelled.
		/// </summary>
		public static bool ThumbnailCallback()
		{
			return false;
		}

		/// <summary>
		/// Copies the locked pixel rows into a byte array and builds a 96-dpi BitmapSource from
		/// them, labeled Pbgra32 with the source stride; the copied bytes are passed through
		/// unchanged. A null image gives null.
		/// </summary>
		private static System.Windows.Media.Imaging.BitmapSource ConvertImageToBitmapSource(System.Drawing.Bitmap image)
		{
			if (image == null)
			{
				return null;
			}

			Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
			System.Drawing.Imaging.BitmapData bitmapData = image.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, image.PixelFormat);

			IntPtr ptr = bitmapData.Scan0;
			int stride = bitmapData.Stride;
			// Stride times height covers every row including its padding; a 10-pixel-wide 32-bit
			// image has a stride of 40, so 5 rows give 200 bytes.
			int numbytes = bitmapData.Stride * image.Height;
			byte[] imageBytes = new byte[numbytes];
			System.Runtime.InteropServices.Marshal.Copy(ptr, imageBytes, 0, numbytes);
			// Unlocking right after the copy releases the bits before the BitmapSource is built
			// from the copy.
			image.UnlockBits(bitmapData);


			System.Windows.Media.Imaging.BitmapSource bitmapSource = System.Windows.Media.Imaging.BitmapSource.Create(image.Width, image.Height, 96.0, 96.0,
				System.Windows.Media.PixelFormats.Pbgra32, null, imageBytes, stride);
			return bitmapSource;
		}

		/// <summary>
		/// Same layout as ReadPascalPicture: the count is the end offset of the picture data, and
		/// the type byte selects the decoder, with 1 and 2 going through WPF's BitmapImage and 3
		/// rendered as a metafile. Any other type, or a count of 0 or less, gives null; for an
		/// unknown type the data bytes are still consumed.
		/// </summary>
		public static System.Windows.Media.Imaging.BitmapSource ReadPascalPictureAsBitmapSource(BinaryReader reader)
		{
            int count = reader.ReadInt32();
            if (count > 0)
            {
				byte type = reader.ReadByte();
                int len = count - Convert.ToInt32(reader.BaseStream.Position);
                byte[] bytes = reader.ReadBytes(len);

                MemoryStream streamImage = new MemoryStream(bytes);
				if (type == 1) // BMP
				{
					BitmapImage image = new BitmapImage();
					image.BeginInit();
					image.StreamSource = streamImage; // Assumes this open MemoryStream is your image
					image.EndInit();
					// Freezing makes the image read-only and usable from other threads.
					image.Freeze();
					return image;
				}
				else if (type == 2) // ICO
				{
					BitmapImage image = new BitmapImage();
					image.BeginInit();
					image.StreamSource = streamImage; // Assumes this open MemoryStream is your image
					image.EndInit();
					image.Freeze();
					return image;
				}
				else if (type == 3) // EMF
				{
					// The metafile is drawn at its own width and height into a bitmap through
					// GetThumbnailImage; a metafile with zero width or height gives null.
					System.Drawing.Imaging.Metafile emf = new System.Drawing.Imaging.Metafile(streamImage);
					if (emf.Width > 0 && emf.Height > 0)
					{
						System.Drawing.Image.GetThumbnailImageAbort myCallback = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
						System.Drawing.Image img = emf.GetThumbnailImage(emf.Width, emf.Height, myCallback, System.IntPtr.Zero);
						return ConvertImageToBitmapSource(img as System.Drawing.Bitmap);
					}		
					return null;
				}
            }
            return null;
		}

        /// <summary>
        /// Ignores the style byte and returns Solid for every value.
        /// </summary>
        public static DashStyle PascalToDashStyle(byte style)
        {
            return DashStyle.Solid;	//Not supported in this version
        }

        static double StringToDouble(string str, double defaultValue)
        {
            try
            {
                return System.Convert.ToDouble(str);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Accepts only digits and '.', so "12" and "12.5" pass and "12pt" fails; an empty string
        /// passes because the loop never runs.
        /// </summary>
        static bool IsAllDigits(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (!Char.IsDigit(str[i]) && str[i] != '.')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Unknown codes fall back to 1.0, the same as code 1.
        /// </summary>
        public static double PascalTBorderToBorderWidth(byte value)
        {
            switch (value)
            {
                case 0: // empty
                    return 0.0;
                case 1: // wide border      (really thin border in calrorex !!!)
                    return 1.0;
                case 2: // thick
                    return 3.0;
                default:
                    break;
            }
            return 1.0;
        }

        /// <summary>
        /// Codes 0 to 3 map to themselves, 4 and 5 jump to 5.0 and 7.0, and anything else gives
        /// 1.0.
        /// </summary>
        public static double PascalTThicknessToDouble(byte value)
        {
            switch (value)
            {
                case 0:
                    return 0.0;
                case 1:
                    return 1.0;
                case 2:
                    return 2.0;
                case 3:
                    return 3.0;
                case 4:
                    return 5.0;
                case 5:
                    return 7.0;
                default:
                    break;
            }
            return 1.0;
        }

        /// <summary>
        /// Unknown codes give no rotation.
        /// </summary>
        public static WidgetRotation PascalRotationEnumToRotation(byte value)
        {
            switch (value)
            {
                case 0: // rotateNone
                    return WidgetRotation.Rotation0;
                case 1: // rotate90
                    return WidgetRotation.Rotation90;
                case 2: // rorate180
                    return WidgetRotation.Rotation180;
                case 3: // rotate270
                    return WidgetRotation.Rotation270;
                default:
                    break;
            }
            return WidgetRotation.Rotation0;
        }

        /// <summary>
        /// Legacy order is left, center, right, full, with 2 for right and 3 for full; unknown
        /// codes give Left. TextAlignmentToPascalJustify maps the same four values back to the same
        /// codes.
        /// </summary>
        public static DYMO.CALROREX.Runtime.TextAlignment PascalJustifyEnumToTextAlignment(byte value)
        {
            switch (value)
            {
				case 0:	//jtLeft
					return DYMO.CALROREX.Runtime.TextAlignment.Left;
				case 1:	//jtCenter
					return DYMO.CALROREX.Runtime.TextAlignment.Center;
				case 3:	//jtFull
					return DYMO.CALROREX.Runtime.TextAlignment.CenterBlock;
				case 2:	//jtRight
					return DYMO.CALROREX.Runtime.TextAlignment.Right;
                default:
                    break;
            }
            return DYMO.CALROREX.Runtime.TextAlignment.Left;
        }

		public static int TextAlignmentToPascalJustify(DYMO.CALROREX.Runtime.TextAlignment value)
		{
			switch (value)
			{
				case DYMO.CALROREX.Runtime.TextAlignment.Left: //jtLeft
					return 0;
				case DYMO.CALROREX.Runtime.TextAlignment.Center: //jtCenter
					return 1;					
				case DYMO.CALROREX.Runtime.TextAlignment.CenterBlock: //jtFull
					return 3;
				case DYMO.CALROREX.Runtime.TextAlignment.Right: //jtRight
					return 2;
				default:
					break;
			}
			return 0; //jtLeft
		}	   

        /// <summary>
        /// Full justification (3) becomes Center, so writing it back with BarcodeAlignmentToInt32
        /// yields 1.
        /// </summary>
        public static Alignment PascalJustifyEnumToCommonAlignment(byte value)
        {
            switch (value)
            {
			case 0:	//jtLeft
				return Alignment.Left;
			case 1:	//jtCenter
				return Alignment.Center;
			case 2:	//jtRight
				return Alignment.Right;
			case 3:	//jtFull
				return Alignment.Center; // not available - fallback alignment
			default:
                break;
            }
            return Alignment.Left;
        }

		/// <summary>
		/// Any other Alignment value is written as 0, the left code.
		/// </summary>
		public static int BarcodeAlignmentToInt32(Alignment align)
		{
			switch (align)
			{
				case Alignment.Left:
					return 0;
				case Alignment.Center:
					return 1;
				case Alignment.Right:
					return 2;
				default:
					break;
			}
			return 0;	// Left
		}

        /// <summary>
        /// Unknown codes give Top; TextVerticalAlignmentToPascalJustifyVert maps the three values
        /// back to the same codes.
        /// </summary>
        public static TextVerticalAlignment PascalJustifyVertEnumToTextVerticalAlignment(byte value)
        {
            switch (value)
            {
				case 0:	//jvTop
					return TextVerticalAlignment.Top;
				case 1:	//jvCenter
					return TextVerticalAlignment.Middle;
				case 2:	//jvBottom
					return TextVerticalAlignment.Bottom;
				default:
                    break;
            }
            return TextVerticalAlignment.Top;
        }

		public static int TextVerticalAlignmentToPascalJustifyVert(DYMO.CALROREX.Runtime.TextVerticalAlignment value)
		{
			switch (value)
			{
				case TextVerticalAlignment.Top: 
					return 0; // jvTop
				case TextVerticalAlignment.Middle:
					return 1; // jvCenter
				case TextVerticalAlignment.Bottom:
					return 2; // jvBottom
				default:
					break;
			}
            return 0; // jvTop
		}

		/// <summary>
		/// Several legacy codes collapse onto one runtime type (0, 1, 3, 4 and 12 all give
		/// Code2of5), so reading and then writing with BarcodeTypeToInt32 can change the code: code
		/// 7 reads as Code39 and is written as 6. Codes outside 0 to 19 give Unknown.
		/// </summary>
		public static BarcodeType PascalBarcodeTypeToCommonType(int value)
		{
			switch (value)
			{
			case 0:   //bt2of5
				return BarcodeType.Code2of5;
			case 1:	//iata2of5ctype
				return BarcodeType.Code2of5;
            case 2: //itf14ctype
                return BarcodeType.Itf14;
			case 3: //matrix2of5ctype
                return BarcodeType.Code2of5;
			case 4:	//interleaved2of5ctype
                return BarcodeType.Code2of5;
			case 5:	//codabarctype
				return BarcodeType.Codabar;
			case 6:	// code39ctype
				return BarcodeType.Code39;
			case 7:	// code39extctype
				return BarcodeType.Code39;
			case 8:	// code128_a_ctype
				return BarcodeType.Code128A;
			case 9:	// code128_b_ctype
				return BarcodeType.Code128B;
			case 10:	// code128_c_ctype
				return BarcodeType.Code128C;
			case 11:	// code128_auto_ctype
				return BarcodeType.Code128Auto;
			case 12:	// iata25ctype
				return BarcodeType.Code2of5;
			case 13:	// upcectype
				return BarcodeType.UpcE;
			case 14:	// upcactype
				return BarcodeType.UpcA;
			case 15:	// upcesctype
				return BarcodeType.UpcE;
			case 16:	// upcasctype
				return BarcodeType.UpcA;
			case 17:	// ean8type
				return BarcodeType.Ean8;
			case 18:	// ean13type
				return BarcodeType.Ean13;
			case 19:	// ean128type
				return BarcodeType.Code128Ean;
			default:
				break;
			}
			return BarcodeType.Unknown;
		}
		
		/// <summary>
		/// Each runtime type is written as the lowest legacy code that reads back to it; any other
		/// type, including Unknown, gives -1.
		/// </summary>
		public static int BarcodeTypeToInt32(BarcodeType type)
		{
			switch (type)
			{
                case BarcodeType.Code2of5:
                    return 0;
                case BarcodeType.Itf14:
                    return 2;
                case BarcodeType.Codabar:
                    return 5;
                case BarcodeType.Code39:
                    return 6;
                case BarcodeType.Code128A:
                    return 8;
                case BarcodeType.Code128B:
                    return 9;
                case BarcodeType.Code128C:
                    return 10;
                case BarcodeType.Code128Auto:
                    return 11;
                case BarcodeType.UpcE:
                    return 13;
                case BarcodeType.UpcA:
                    return 14;
                case BarcodeType.Ean8:
                    return 17;
                case BarcodeType.Ean13:
                    return 18;
                case BarcodeType.Code128Ean:
                    return 19;
				default:
					break;
			}
			return -1;
		}

		/// <summary>
		/// Unknown codes give Medium; BarcodeSizeToInt32 maps the three sizes back to the same
		/// codes and also falls back to Medium (1).
		/// </summary>
		public static BarcodeSize PascalBarcodeSizeToCommonType(int value)
		{
			switch (value)
			{
				case 0:  // bsSmall
					return BarcodeSize.Small;
				case 1: // bsMedium
					return BarcodeSize.Medium;
				case 2: // bsLarge
					return BarcodeSize.Large;
				default:
					break;
			}
			return BarcodeSize.Medium;
		}
		
		public static int BarcodeSizeToInt32(BarcodeSize size)
		{
			switch (size)
			{
				case BarcodeSize.Small:
					return 0;
				case BarcodeSize.Medium:
					return 1;
				case BarcodeSize.Large:
					return 2;
				default:
					break;
			}
			return 1;
		}

        /// <summary>
        /// Unknown codes give None; BarcodeHRTPositionToInt32 maps back to the same codes and gives
        /// 0 for any other value.
        /// </summary>
        public static HumanReadablePosition PascalHRPositionToCommonType(int value)
			{
				switch (value)
				{
					case 0:  //hrpNone
					return HumanReadablePosition.None;
				case 1:  //hrpTop
					return HumanReadablePosition.Top;
				case 2:  //hrpBottom
					return HumanReadablePosition.Bottom;
				default:
						break;
				}
			return HumanReadablePosition.None;
			}
			
        public static int BarcodeHRTPositionToInt32(HumanReadablePosition pos)
			{
				switch (pos)
				{
				case HumanReadablePosition.None:
						return 0;
				case HumanReadablePosition.Top:
						return 1;
				case HumanReadablePosition.Bottom:
						return 2;
				default:
						break;
				}
			return 0;
			}
			
		/// <summary>
		/// Codes 0 and 2 both place the barcode below the address, and unknown codes fall back to
		/// below, so only 1 places it above.
		/// </summary>
		public static AddressObject.PostnetBarcodePosition PascalPostnetBarcodePosToCommonType(byte value)
				{
					switch (value)
					{
				case 0: // postnetBottom
					return AddressObject.PostnetBarcodePosition.BelowAddress;
				case 1: // postnetAbove
					return AddressObject.PostnetBarcodePosition.AboveAddress;
				case 2: // postnetBelow
					return AddressObject.PostnetBarcodePosition.BelowAddress;
						default:
							break;
					}
                return AddressObject.PostnetBarcodePosition.BelowAddress;
				}
				
        /// <summary>
        /// Below is always written as 2, so a file that stored 0 comes back as 2 after reading and
        /// writing.
        /// </summary>
        public static int PostnetBarcodePositionToInt32(AddressObject.PostnetBarcodePosition value)
				{
					switch (value)
					{
                    case AddressObject.PostnetBarcodePosition.AboveAddress:
                        return 1;
                    case AddressObject.PostnetBarcodePosition.BelowAddress:
							return 2;
						default:
							break;
					}
					return 2;
			}

		/// <summary>
		/// Several indices share a format (4, 7, 9 and 12 all give MonthDayYear), and 13 and 14
		/// both give ShortSystemDate; unknown indices give LongMonthDayLongYear.
		/// </summary>
		static public DateFormat PascalDateTimeToDateTime(int index, bool includeTime, bool b24hoursFormat)
		{
			switch (index)
			{
				case 0: // dtMMMMddyyyy;
					return DateFormat.LongMonthDayLongYear;
				case 1: // dtMMddyyyy;
					return DateFormat.MonthDayLongYear;
				case 2: // dtDDMMMMyyyy;
					return DateFormat.DayLongMonthLongYear;
				case 3: // dtddmmmmyyyy;
					return DateFormat.DayMonthLongYear;
				case 4: // dtmmddyyyy;
					return DateFormat.MonthDayYear;
				case 5: //dtMddyyyy;
					return DateFormat.MonthDayLongYear;
				case 6: // dtMdyyyy;
					return DateFormat.MonthDayLongYear;
				case 7: // dtmddyyyy;
					return DateFormat.MonthDayYear;
				case 8: // dtMddyyyy;
					return DateFormat.AbbrMonthDayYear;
				case 9: // dtMdyy;
					return DateFormat.MonthDayYear;
				case 10: // dtMD;
					return DateFormat.AbbrMonthDayYear;
				case 11: // dtmmddyy;
					return DateFormat.DayMonthLongYear;
				case 12: // dtMddyy;
					return DateFormat.MonthDayYear;
				case 13: // dtHHmm;
					return DateFormat.ShortSystemDate;
				case 14: // dtHmm;
					return DateFormat.ShortSystemDate;
				default:
					break;
			}
			return DateFormat.LongMonthDayLongYear;
		}

		/// <summary>
		/// Many formats share a code, and formats without a legacy equivalent take the nearest
		/// code. For example, code 9 read and written back becomes 4. Unknown formats give 0.
		/// </summary>
		public static int DateTimeToInt32(DateFormat format)
		{
            switch (format)
			{
                case DateFormat.LongMonthDayLongYear:
					return 0;
                // LongSystemDate has no index of its own; it is written as 1, which reads back as
                // MonthDayLongYear.
                case DateFormat.LongSystemDate:
					return 1;
				case DateFormat.DayLongMonthLongYear:
					return 2;
				case DateFormat.DayMonthLongYear:
					return 3;				
                case DateFormat.MonthDayYear:
					return 4;
                case DateFormat.MonthDayLongYear:
					return 1;
                case DateFormat.AbbrMonthDayYear:
					return 8;
                case DateFormat.ShortSystemDate:
					return 14;
				default:
					break;
			}
			return 0;
		}
		#endregion
	}
}
