/*
 * Holds shared layout measures, border drawing sizes, the clipart symbol font settings and the
 * element names used in TS template XML. The numeric values are plain compile-time constants, so
 * code that uses them gets them built in. The tag names are the strings that TS objects pass to
 * CreateElement and SelectSingleNode when they write and read their XML.
 */
namespace DYMO.CALROREX.Runtime.TS
{
	internal static class Consts
	{

		/// <summary>
		/// MinLabelLength is a double, while the two device margins are int. Arithmetic that mixes
		/// them is therefore done in double. The inch figures in the trailing comments are notes
		/// only, and the code never reads them.
		/// </summary>
		internal const double MinLabelLength = 472; // 0.653"
        internal const int DeviceLeftMargin =  153; // 0.212"
        internal const int DeviceTopMargin = 10; // 0.01"
        internal const double InterObjectGap = 10; // 0.01"
        /// <summary>
        /// The vertical object gap is set apart from, and smaller than, the horizontal
        /// InterObjectGap.
        /// </summary>
        internal const double InterObjectGapVertical = 2;

        /// <summary>
        /// These drawing sizes are named after the Single, Thick, Dashed, Double and Rounded
        /// members of TsBorderType. TsBorderType.none has no size of its own.
        /// </summary>
        internal const double SingleBorderPenThickness = 1;
        internal const double ThickBorderPenThickness = 4;
        internal const double DashedBorderDashGap = 8;
        internal const double DoubleBorderGapBetweenLines = 3;
        internal const double RoundedBorderRadius = 6;


		/// <summary>
		/// This font name and point size go together for clipart drawn as a symbol glyph. The name
		/// is kept exactly as written.
		/// </summary>
		internal const string  ClipartSymbolFont = "DYMObvba";
		internal const double  ClipartSymbolSizePts  = 144;


		#region TS template tags

		/// <summary>
		/// Several tag strings repeat across groups, such as "code", "face", "size" and "style". A
		/// lookup by one of them finds the intended element only when it is made relative to the
		/// right parent node.
		/// </summary>
		internal const string LabelTag                  = "label";
		internal const string LabelAlignmentTag         = "alignment";
		internal const string LabelOrientationTag       = "orientation";
		internal const string LabelBorderTag            = "border";	
		internal const string LabelBarcodePositionTag   = "barcodeposition";
		internal const string LabelMarginLeftTag        = "marginleft";
		internal const string LabelMarginRightTag       = "marginright";
		internal const string LabelMarginTopTag         = "margintop";
		internal const string LabelMarginBottomTag      = "marginbottom";
		internal const string LabelAutofitTag           = "autofit";
		internal const string LabelLengthTag			= "length";

				
		/// <summary>
		/// Each TextAttribute*Tag has the same value as the matching Text*Tag below, so the two
		/// forms cannot be told apart by name alone.
		/// </summary>
		internal const string TextTag                   = "text";		
		internal const string TextAttributeFaceTag		= "face";
		internal const string TextAttributeSizeTag		= "size";	
		internal const string TextAttributeStyleTag		= "style";

		internal const string TextCharacterTag          = "character";	
		internal const string TextCodeTag				= "code";
		internal const string TextFaceTag				= "face";
		internal const string TextSizeTag				= "size";	
		internal const string TextStyleTag				= "style";

		/// <summary>
		/// TsBarcodeObject writes these four as child elements in the order code, type, layout,
		/// size. It reads them back by name under the same barcode node.
		/// </summary>
		internal const string BarcodeTag                = "barcode";
		internal const string BarcodeCodeTag            = "code";
		internal const string BarcodeTypeTag            = "type";
		internal const string BarcodeLayoutTag          = "layout";
		internal const string BarcodeSizeTag            = "size";

		internal const string ClipartTag                = "clipart";
		internal const string ClipartFilenameTag        = "filename"; 
		internal const string ClipartCodeTag = "code";

        internal const string Calrorex8Tag = "calrorex8";

		/// <summary>
		/// This tag is the only mixed-case one, and XML names are case-sensitive, so "tapewidth"
		/// would not match it.
		/// </summary>
		internal const string TapeWidthTag = "TapeWidth";

		internal const string TagTag = "tag";

        internal const string CustomClipartLoc = "customcliploc";

		#endregion
	}

}
