/*
 * Edits and places the objects of a DieCut label in a WPF label editor: grouping, aligning and
 * arranging the selected frames, building new text, barcode, shape and image objects, and fitting
 * their bounds to the printable area. Selection is read from the IObjectEditFrame entries of an
 * EditObjectFrameList, and moves go through each frame's Relocate. New objects flow from
 * CreateLabelObject into AddObjectsToLabel, which names them, sizes them with the default width
 * and height helpers and clamps them with CalculateBound. Objects added by click rather than by
 * drop are cascaded using static counters that persist across calls. Colors and default text
 * formatting come from the LabelEditFrameMediator singleton, so that mediator must be set up
 * before objects are created.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.Controls;
using System.Windows.Media.Imaging;
using DYMO.WPFCommon.Controls.FormattingBarControls;
using System.IO;
using Label = DYMO.CALROREX.Runtime.Label;

namespace DYMO.WPFCommon.HelperClasses
{
	/// <summary>
	/// Stateless helpers apart from the click-placement offsets and counters below, which are
	/// shared by every caller for the life of the process.
	/// </summary>
	public static class LabelObjectHelpers
	{
		/// <summary>
		/// Offset added per repeated click of the same object type, 10 units horizontally and 5
		/// vertically, so consecutive objects cascade instead of stacking exactly.
		/// </summary>
		private static int _pointX = 10;
		private static int _pointY = 5;
		/// <summary>
		/// Counts consecutive click-added objects of one type; adding an object of another type
		/// resets the other three counters to zero.
		/// </summary>
		private static int _objTCount = 0;
		private static int _objSCount = 0;
		private static int _objICount = 0;
		private static int _objBCount = 0;

		/// <summary>
		/// A GroupID of -1 means ungrouped. The new ID is the smallest non-negative value not used
		/// by any unselected object; for example, with unselected groups {0, 1, 3} the selection
		/// gets 2. IDs held only by selected objects don't count, so those IDs can be reused.
		/// </summary>
		public static void AddToGroup( EditObjectFrameList frameList )
		{
			var selectedOEF = from oef in frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>()
							  where oef.IsSelected
							  select oef;
			var selectedGroups = ( from oef in frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>()
								   where ( oef.IsSelected == false && oef.LabelObject.GroupID > -1 )
								   select oef.LabelObject.GroupID ).Distinct();
			// The Distinct query is lazy and is re-evaluated on each Contains check; the loop
			// always ends because the set of used IDs is finite.
			int newGroupID = 0;
			while ( selectedGroups.Contains( newGroupID ) ) newGroupID++;
			foreach ( var oef in selectedOEF )
			{
				oef.LabelObject.GroupID = newGroupID;
			}
		}

		/// <summary>
		/// Ungroups every selected object by setting its GroupID to -1, the value AddToGroup treats
		/// as "no group".
		/// </summary>
		public static void RemoveFromGroup( EditObjectFrameList frameList )
		{
			var selectedOEF = from oef in frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>()
							  where oef.IsSelected
							  select oef;
			foreach ( var oef in selectedOEF )
			{
				oef.LabelObject.GroupID = -1;
			}
		}

		/// <summary>
		/// Label* types align each selected object against the current label bounds, and Object*
		/// types against the combined extent of the selection. Any other value does nothing.
		/// </summary>
		public static void AlignObjects( AlignType type, EditObjectFrameList frameList )
		{
			switch ( type )
			{
				case AlignType.LabelTop:
				case AlignType.LabelVCenter:
				case AlignType.LabelBottom:
				case AlignType.LabelLeft:
				case AlignType.LabelHCenter:
				case AlignType.LabelRight:
					AlignToLabel( type, frameList );
					break;
				case AlignType.ObjectTop:
				case AlignType.ObjectVCenter:
				case AlignType.ObjectBottom:
				case AlignType.ObjectLeft:
				case AlignType.ObjectHCenter:
				case AlignType.ObjectRight:
					AlignToObject( type, frameList );
					break;
			}
		}

		/// <summary>
		/// Each selected frame is moved on its own axis only; its width, height and the other
		/// coordinate are kept.
		/// </summary>
		private static void AlignToLabel( DYMO.WPFCommon.Controls.AlignType type, EditObjectFrameList frameList )
		{
			var selectedOEF = from oef in frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>()
							  where oef.IsSelected
							  select oef;
			// ToList fixes the selected set before any frame is relocated, so the loop doesn't
			// depend on the lazy query while frames change.
			foreach ( var oef in selectedOEF.ToList() )
			{
				Rect newBound;
				if ( type == DYMO.WPFCommon.Controls.AlignType.LabelLeft )
				{
					newBound = new Rect( frameList.CurrentlabelBounds.Left, oef.ObjectBounds.Y, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
				}
				else if ( type == DYMO.WPFCommon.Controls.AlignType.LabelHCenter )
				{
					// Centers the object in the label; for example, label Left 0 and Width 200
					// with an object Width 50 gives x = 100 - 25 = 75.
					double xPosition = frameList.CurrentlabelBounds.Left + frameList.CurrentlabelBounds.Width / 2 - oef.ObjectBounds.Width / 2;
					newBound = new Rect( xPosition, oef.ObjectBounds.Y, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
				}
				else if ( type == DYMO.WPFCommon.Controls.AlignType.LabelRight )
				{
					// Right alignment is floored to a whole unit, so the object's right edge never
					// passes the label's right edge by a fraction. Center alignment isn't floored.
					double xPosition = Math.Floor( frameList.CurrentlabelBounds.Left + frameList.CurrentlabelBounds.Width - oef.ObjectBounds.Width );
					newBound = new Rect( xPosition, oef.ObjectBounds.Y, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
				}
				else if ( type == DYMO.WPFCommon.Controls.AlignType.LabelTop )
				{
					newBound = new Rect( oef.ObjectBounds.X, frameList.CurrentlabelBounds.Top, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
				}
				else if ( type == DYMO.WPFCommon.Controls.AlignType.LabelVCenter )
				{
					double yPosition = frameList.CurrentlabelBounds.Top + frameList.CurrentlabelBounds.Height / 2 - oef.ObjectBounds.Height / 2;
					newBound = new Rect( oef.ObjectBounds.X, yPosition, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
				}
				else
				{
					// Reached for LabelBottom, the last label case AlignObjects sends here. As
					// with right alignment, the value is floored.
					double yPosition = Math.Floor( frameList.CurrentlabelBounds.Top + frameList.CurrentlabelBounds.Height - oef.ObjectBounds.Height );
					newBound = new Rect( oef.ObjectBounds.X, yPosition, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
				}
				// Relocate receives the full new rectangle; how the frame applies it is up to the
				// frame.
				oef.Relocate( newBound );
			}
		}

		/// <summary>
		/// The reference edge or center is computed once over all selected frames before any frame
		/// moves. With no selected frame, Min and Max on the empty sequence throw
		/// InvalidOperationException.
		/// </summary>
		private static void AlignToObject( DYMO.WPFCommon.Controls.AlignType type, EditObjectFrameList frameList )
		{
			var selectedOEF = from oef in frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>()
							  where oef.IsSelected
							  select oef;
			// Left and top use the smallest X or Y in the selection; right and bottom use the
			// largest far edge; the centers use the midpoint of the whole selection's extent.
			if ( type == DYMO.WPFCommon.Controls.AlignType.ObjectLeft )
			{
				// align left
				var left = selectedOEF.Select( oef => oef.ObjectBounds.X ).Min();
				// ToList takes the selection snapshot after the shared left edge has been found,
				// so every frame lines up with the same value.
				foreach ( var oef in selectedOEF.ToList() )
				{
					Rect newBound = new Rect( left, oef.ObjectBounds.Y, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
					oef.Relocate( newBound );
				}

			}
			else if ( type == DYMO.WPFCommon.Controls.AlignType.ObjectTop )
			{
				// align top
				var top = selectedOEF.Select( oef => oef.ObjectBounds.Y ).Min();
				foreach ( var oef in selectedOEF.ToList() )
				{
					Rect newBound = new Rect( oef.ObjectBounds.X, top, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
					oef.Relocate( newBound );
				}
			}
			else if ( type == DYMO.WPFCommon.Controls.AlignType.ObjectRight )
			{
				// align right
				var right = selectedOEF.Select( oef => oef.ObjectBounds.X + oef.ObjectBounds.Width ).Max();
				foreach ( var oef in selectedOEF.ToList() )
				{
					// The right edge is moved to the shared maximum by shifting X; for example,
					// right = 120 and Width 30 gives newX = 90.
					double newX = right - oef.ObjectBounds.Width;
					Rect newBound = new Rect( newX, oef.ObjectBounds.Y, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
					oef.Relocate( newBound );
				}

			}
			else if ( type == DYMO.WPFCommon.Controls.AlignType.ObjectBottom )
			{
				// align bottom
				var bottom = selectedOEF.Select( oef => oef.ObjectBounds.Y + oef.ObjectBounds.Height ).Max();
				foreach ( var oef in selectedOEF.ToList() )
				{
					// Same as right alignment on the vertical axis: the bottom edge goes to the
					// largest bottom in the selection.
					double newY = bottom - oef.ObjectBounds.Height;
					Rect newBound = new Rect( oef.ObjectBounds.X, newY, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
					oef.Relocate( newBound );
				}

			}
			else if ( type == DYMO.WPFCommon.Controls.AlignType.ObjectHCenter )
			{
				var leftMost = selectedOEF.Select( oef => oef.ObjectBounds.X ).Min();
				var rightMost = selectedOEF.Select( oef => oef.ObjectBounds.X + oef.ObjectBounds.Width ).Max();
				// For example, a selection spanning x 10 to 110 has its center at 60; an object of
				// Width 40 then gets newX = 40.
				var centerHorizontal = ( leftMost + rightMost ) / 2;

				foreach ( var oef in selectedOEF.ToList() )
				{
					double newX = centerHorizontal - oef.ObjectBounds.Width / 2;
					Rect newBound = new Rect( newX, oef.ObjectBounds.Y, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
					oef.Relocate( newBound );
				}
			}
			else if ( type == DYMO.WPFCommon.Controls.AlignType.ObjectVCenter )
			{
				var topMost = selectedOEF.Select( oef => oef.ObjectBounds.Y ).Min();
				var bottomMost = selectedOEF.Select( oef => oef.ObjectBounds.Y + oef.ObjectBounds.Height ).Max();
				// Vertical center of the whole selection's extent, found the same way as the
				// horizontal center.
				var centerVertical = ( topMost + bottomMost ) / 2;

				foreach ( var oef in selectedOEF.ToList() )
				{
					double newY = centerVertical - oef.ObjectBounds.Height / 2;
					Rect newBound = new Rect( oef.ObjectBounds.X, newY, oef.ObjectBounds.Width, oef.ObjectBounds.Height );
					oef.Relocate( newBound );
				}

			}
		}

		/// <summary>
		/// Only the first selected object is arranged, even when several are selected. The label
		/// must be a DieCutLabel that contains that object; the move itself is delegated to the
		/// list's ArrangeStrategy.
		/// </summary>
		public static void ArrangeObject( DYMO.Common.ELabelObjectArrangeType arrangeType, EditObjectFrameList frameList )
		{
			LabelObject selectedObject =
				( from oef in frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>()
				  where oef.IsSelected
				  select oef.LabelObject ).FirstOrDefault();
			DieCutLabel actionLabel = frameList.CurrentLabel as DieCutLabel;
			if ( actionLabel == null )
			{
				throw new ArgumentException( "EditObjectFrameList label must be of type DieCutLabel" );
			}
			// Rejects a selected object that isn't in the label's ObjectInfoCollection before the
			// strategy is called.
			if ( actionLabel.ObjectInfoCollection.IndexOf( selectedObject ) < 0 )
			{
				throw new ArgumentOutOfRangeException( "Index is out of range." );
			}
			frameList.ArrangeStrategy.Arrange( actionLabel, selectedObject, arrangeType );
		}

		/// <summary>
		/// Label elements default naming has three fixed prefix 'Text', 'Barcode', 'Image'
		/// </summary>
		/// <param name="label">All the elements information</param>
		/// <param name="prefix">Default prefix for all element type</param>
		/// <returns>New name</returns>
		private static String GetObjectName( DieCutLabel label, String prefix )
		{
			// Tries prefix0, prefix1, prefix2 and so on until no object on the label has that
			// name; for example, with Text0 and Text1 taken the result is Text2. Each try scans
			// the whole collection, and a name that is free is never changed.
			String newName = String.Format( "{0}0", prefix );
			Boolean duplicate = ( from info in label.ObjectInfoCollection.Cast<DieCutLabel.ObjectInfo>() where info.LabelObject.Name == newName select info ).Count() > 0;
			int i = 1;
			while ( duplicate )
			{
				newName = String.Format( "{0}{1}", prefix, i );
				duplicate = ( from info in label.ObjectInfoCollection.Cast<DieCutLabel.ObjectInfo>() where info.LabelObject.Name == newName select info ).Count() > 0;
				i++;
			}
			return newName;
		}

		/// <summary>
		/// Clamps a rectangle into the printable area. Oversize sides are shrunk to the area's size
		/// minus 0.3, with at least 2 used as that size. An edge past the area is then moved back
		/// inside. For example, area (0,0,100,50) and bounds (90,10,30,20): the right edge 120
		/// exceeds 100, so X becomes 70.
		/// </summary>
		public static Rect CalculateBound( Rect objInfoBounds, Rect PrintableArea )
		{
			Rect modifiedBound = objInfoBounds;
			if ( modifiedBound.Width > PrintableArea.Width )
				modifiedBound.Width = Math.Max( 2, PrintableArea.Width ) - 0.3;
			if ( modifiedBound.Height > PrintableArea.Height )
				modifiedBound.Height = Math.Max( 2, PrintableArea.Height ) - 0.3;
			// Left is checked before right, so a rectangle still wider than the area after
			// shrinking keeps its left edge on the area's left edge.
			if ( modifiedBound.Left < PrintableArea.Left )
				modifiedBound.X = PrintableArea.Left;
			else if ( modifiedBound.Right > PrintableArea.Right )
				modifiedBound.X -= Math.Abs( PrintableArea.Right - modifiedBound.Right );
			if ( modifiedBound.Top < PrintableArea.Top )
				modifiedBound.Y = PrintableArea.Y;
			else if ( modifiedBound.Bottom > PrintableArea.Bottom )
				modifiedBound.Y -= Math.Abs( PrintableArea.Bottom - modifiedBound.Bottom );
			return modifiedBound;
		}

		/// <summary>
		/// Places a click-added object near the center of the printable area, cascading repeated
		/// clicks of the same type. Clamping runs both before and after the offset so the final
		/// rectangle stays inside the area.
		/// </summary>
		private static Rect CalculateClickObjBound( DieCutLabel.ObjectInfo objInfo, Rect PrintableArea )
		{
			Rect modifiedBound = objInfo.Bounds;

			modifiedBound = CalculateBound( modifiedBound, PrintableArea );
			// Half the spare room on each axis. For example, area 200 by 100 and object 60 by 48
			// give left 70 and top 26.
			double left = Math.Abs( PrintableArea.Width / 2 - ( modifiedBound.Width / 2 ) );
			double top = Math.Abs( PrintableArea.Height / 2 - ( modifiedBound.Height / 2 ) );
			if ( objInfo.LabelObject is TextObject )
			{
				// X is added to the clamped X while Y replaces it. The third consecutive text
				// click adds 2 * 10 to X and 2 * 5 to Y.
				modifiedBound.X += left + ( _objTCount * _pointX );
				modifiedBound.Y = top + ( _objTCount * _pointY );
				_objTCount++;
				_objBCount = _objICount = _objSCount = 0;
			}
			if ( objInfo.LabelObject is ShapeObject )
			{
				modifiedBound.X += left + ( _objSCount * _pointX );
				modifiedBound.Y = top + ( _objSCount * _pointY );
				_objSCount++;
				_objBCount = _objICount = _objTCount = 0;
			}
			if ( objInfo.LabelObject is BarcodeObject )
			{
				modifiedBound.X += left + ( _objBCount * _pointX );
				modifiedBound.Y = top + ( _objBCount * _pointY );
				_objBCount++;
				_objTCount = _objICount = _objSCount = 0;
			}
			if ( objInfo.LabelObject is ImageObject )
			{
				modifiedBound.X += left + ( _objICount * _pointX );
				modifiedBound.Y = top + ( _objICount * _pointY );
				_objICount++;
				_objBCount = _objTCount = _objSCount = 0;
			}
			modifiedBound = CalculateBound( modifiedBound, PrintableArea );
			return modifiedBound;
		}

		/// <summary>
		/// Builds a new unplaced object for a toolbox item. It returns null for an unmatched shape
		/// description, for an image that fails to load (the error is traced), and for any other
		/// item type. An unknown barcode name in additionalData makes Enum.Parse throw here.
		/// </summary>
		public static LabelObject CreateLabelObject( ToolboxItemType TBoxItem, String objDesc, String additionalData )
		{
			LabelObject returnObject = null;

			switch ( TBoxItem )
			{
				case ToolboxItemType.Text:
					{
						returnObject = CreateTextObject();
						break;
					}
				case ToolboxItemType.Barcode:
					{
						// The barcode starts with the text "123" and a human-readable line at the
						// bottom. QRCode gets Medium size and every other type gets Small.
						string name = "Barcode";
						BarcodeType barcodeType = BarcodeType.Code128Auto;
						if(!string.IsNullOrEmpty(additionalData))
							barcodeType = (BarcodeType)Enum.Parse(typeof(BarcodeType), additionalData);
						BarcodeSize barcodeSize = barcodeType == BarcodeType.QRCode ? BarcodeSize.Medium : BarcodeSize.Small;
						BarcodeObject newBarcodeObject = new BarcodeObject( name, barcodeType, "123", barcodeSize, HumanReadablePosition.Bottom,
							new FontInfo( LabelEditFrameMediator.Instance._dymoFont, 8, FontInfo.Style.None, true ) );
						// The checksum font is set as its own FontInfo instance with the same
						// settings as the human-readable font.
						newBarcodeObject.BarcodeHRTFontCheckSum = new FontInfo( LabelEditFrameMediator.Instance._dymoFont, 8, FontInfo.Style.None, true );

						newBarcodeObject.BackgroundColor = LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors.BackgroundColor;
						newBarcodeObject.ForegroundColor = LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors.ForegroundColor;
						newBarcodeObject.BarcodeAlignment = Alignment.Left;
						returnObject = newBarcodeObject;
						break;
					}
				case ToolboxItemType.Shape:
					{
						var transparent = Colors.Transparent;
						var blackCl = Colors.Black;
						ShapeObject shpObj = null;

						// The names given here (Rect, VLine, HLine and so on) are temporary;
						// AddObjectsToLabel renames shapes using the ShapeType enum name.
						if ( objDesc == "Rectangle" )
						{
							shpObj = new ShapeObject( "Rect", transparent, blackCl, ShapeType.Rectangle, Utils.PointsToDip( 1 ) );
						}
						else if ( objDesc == "Ellipse" )
						{
							shpObj = new ShapeObject( "Ellipse", transparent, blackCl, ShapeType.Ellipse, Utils.PointsToDip( 1 ) );
						}
						else if ( objDesc == "Triangle" )
						{
							shpObj = new ShapeObject( "Triangle", transparent, blackCl, ShapeType.Triangle, Utils.PointsToDip( 1 ) );
						}
						else if ( objDesc == "VerticalLine" )
						{
							shpObj = new ShapeObject( "VLine", transparent, blackCl, ShapeType.VerticalLine, Utils.PointsToDip( 1 ) );
						}
						else if ( objDesc == "RectangleRounded" )
						{
							shpObj = new ShapeObject( "RectRounded", transparent, blackCl, ShapeType.RectangleRounded, Utils.PointsToDip( 1 ) );
						}
						else if ( objDesc == "Diamond" )
						{
							shpObj = new ShapeObject( "Diamond", transparent, blackCl, ShapeType.Diamond, Utils.PointsToDip( 1 ) );
						}
						else if ( objDesc == "HorizontalLine" )
						{
							shpObj = new ShapeObject( "HLine", transparent, blackCl, ShapeType.HorizontalLine, Utils.PointsToDip( 1 ) );
						}
						returnObject = shpObj;
						break;
					}
				case ToolboxItemType.Image:
					{
						string impath = additionalData;

						try
						{
							// Paths without the application pack URI scheme are treated as file
							// paths and passed to ImageObject as is. Pack URIs are decoded into a
							// BitmapSource first.
							if ( !impath.Contains( "pack://application" ) )
							{
								ImageObject imgObj = new ImageObject( "Img", impath.ToString() );
								string Imgname = Path.GetFileName( impath );
								imgObj.ImageReferenceName = Imgname;
								returnObject = imgObj;
							}
							else
							{
								var customImage = new System.Windows.Controls.Image();
								customImage.Source = new BitmapImage( new Uri( impath, UriKind.RelativeOrAbsolute ) );
								BitmapSource targetSource = customImage.Source as BitmapSource;

								ImageObject imgObj = new ImageObject( "Img", targetSource );
								// The reference name is the last segment after either a forward
								// slash or a backslash, so both separators are handled.
								string Imgname = impath.Split( '/' ).Last();
								Imgname = Imgname.Split( '\\' ).Last();
								imgObj.ImageReferenceName = Imgname;
								returnObject = imgObj;
							}
						}
						catch ( Exception ex )
						{
							// A null path also ends up here, because the Contains call throws
							// inside the try block.
							Trace.TraceError( "Unable to load Image file Path: {0}, {1}", impath, ExceptionUtils.GetExceptionTraceInfo( ex ) );
						}
						break;
					}
			}
			return returnObject;
		}

		/// <summary>
		/// Names, sizes and places a new object, adds it to the label and returns the added
		/// ObjectInfo. currentLabel must be a DieCutLabel. Drop placement uses P and then clamps;
		/// click placement ignores P and uses the centered cascade.
		/// </summary>
		public static DieCutLabel.ObjectInfo AddObjectsToLabel( LabelObject selectedObject, Label currentLabel, DataMappingListCollection mappings, Rect PrintableArea, Point P, bool IsObjectDropped , bool isDieCut ,string bcType="")
		{
			DieCutLabel.ObjectInfo newObjInfo = null;
			Rect finalBounds = new Rect();
			DieCutLabel label = currentLabel as DieCutLabel;
			// Default sizes depend on the object type and the printable area; see
			// CalculateDefaultWidth and CalculateDefaultHeight.
			double width = LabelObjectHelpers.CalculateDefaultWidth( PrintableArea, isDieCut, selectedObject );
			double height = LabelObjectHelpers.CalculateDefaultHeight( PrintableArea, selectedObject );
			if ( selectedObject is TextObject )
			{
				( (TextObject)selectedObject ).Name = GetObjectName( (DieCutLabel)currentLabel, "Text" );

				// set inner backgroundcolor to transparent

				if ( LabelEditFrameMediator.Instance.LabelEditFrame != null && LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors != null )
				{
					// Color is a struct, so changing this copy's alpha makes the text background
					// fully transparent while keeping the label's background RGB.
					var tranparentColor = LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors.BackgroundColor;
					tranparentColor.A = 0;
					( (TextObject)selectedObject ).BackgroundColor = tranparentColor;
				}

				// The object is centered horizontally on P, and its top edge is at P.Y.
				newObjInfo = new DieCutLabel.ObjectInfo( (TextObject)selectedObject, new Rect( P.X - width / 2, P.Y, width, height ) );
			}
			if ( selectedObject is BarcodeObject )
			{
				( (BarcodeObject)selectedObject ).Name = GetObjectName( (DieCutLabel)currentLabel, "Barcode" );
				( (BarcodeObject)selectedObject ).BarcodeAlignment = Alignment.Left;

				( (BarcodeObject)selectedObject ).BackgroundColor = LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors.BackgroundColor;
				( (BarcodeObject)selectedObject ).ForegroundColor = LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors.ForegroundColor;

				// A non-empty bcType overrides the barcode type chosen when the object was
				// created.
				if(!string.IsNullOrEmpty(bcType))
                {
					( (BarcodeObject)selectedObject ).BarcodeType = (BarcodeType)Enum.Parse(typeof(BarcodeType), bcType);
				}

				newObjInfo = new DieCutLabel.ObjectInfo( (BarcodeObject)selectedObject, new Rect( P.X - width / 2, P.Y, width, height ) );
				// The barcode gets a data mapping keyed by its new name and holding the same "123"
				// default text, so the mapping and the object name must stay in step.
				DataMapping textObjectDataMapping = new DataMapping( ( (BarcodeObject)selectedObject ).Name );
				DataMappingTextItem textItem = new DataMappingTextItem( new TextData( "123" ) );
				textObjectDataMapping.Items.Add( textItem );
				mappings.Add( textObjectDataMapping );
			}
			if ( selectedObject is ShapeObject )
			{
				( (ShapeObject)selectedObject ).Name = GetObjectName( (DieCutLabel)currentLabel, ( (ShapeObject)selectedObject ).ShapeType.ToString() );

				// Lines get a fixed thickness of 7 points converted to DIPs, and their length is
				// the default width. They are anchored at P instead of centered on it.
				if ( ( (ShapeObject)selectedObject ).ShapeType == ShapeType.VerticalLine )
				{
					newObjInfo = new DieCutLabel.ObjectInfo( (ShapeObject)selectedObject, new Rect( P.X, P.Y, Utils.PointsToDip( 7 ), width ) );
				}
				else if ( ( (ShapeObject)selectedObject ).ShapeType == ShapeType.HorizontalLine )
				{
					newObjInfo = new DieCutLabel.ObjectInfo( (ShapeObject)selectedObject, new Rect( P.X, P.Y, width, Utils.PointsToDip( 7 ) ) );
				}
				else
				{
					newObjInfo = new DieCutLabel.ObjectInfo( (ShapeObject)selectedObject, new Rect( P.X - width / 2, P.Y, width, height ) );
				}
			}
			if ( selectedObject is ImageObject )
			{
				// Only the height is honored: for example, a 300 by 150 image with height 48 gets
				// 96 by 48, keeping its aspect ratio.
				var scale = LabelObjectHelpers.Resize( ( (ImageObject)selectedObject ).Image, width, height );

				( (ImageObject)selectedObject ).ScaleMode = ScaleMode.Uniform;
				( (ImageObject)selectedObject ).Name = GetObjectName( (DieCutLabel)currentLabel, "Img" );

				newObjInfo = new DieCutLabel.ObjectInfo( (ImageObject)selectedObject,  new Rect( P.X - scale.Width / 2, P.Y, scale.Width, scale.Height ) );
			}
			// Click placement moves the count-based offsets forward through the static counters;
			// drop placement doesn't touch them.
			if ( !IsObjectDropped )
			{
				finalBounds = CalculateClickObjBound( newObjInfo, PrintableArea );
			}
			else
			{
				finalBounds = CalculateBound( newObjInfo.Bounds, PrintableArea );
			}

			// A new ObjectInfo holding the final bounds is what the label receives; newObjInfo is
			// used only to derive those bounds.
			DieCutLabel.ObjectInfo objinfo = new DieCutLabel.ObjectInfo( selectedObject, finalBounds );

			if ( objinfo != null )
			{
				label.Add( objinfo );
			}

			return objinfo;
		}

		/// <summary>
		/// Return a Textobject without any Text content
		/// </summary>
		/// <returns></returns>
		public static TextObject CreateTextObject()
		{
			// The default formatting model is cloned so that setting up this object can't change
			// the mediator's shared default.
			TextFormattingModel formattingModel = TextEditorHelper.CloneTextFormattingModel( LabelEditFrameMediator.Instance.DefaultTextFormattingModel );
			TextObject newTextObject = new TextObject( "Text", new StyledText( "", formattingModel.textStyle ) );

			try
			{
				// if editframe is null or LabelColors is null it gets Exception in Set ( Foreground = black Background = transparent )
				if ( LabelEditFrameMediator.Instance.LabelEditFrame != null && LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors != null )
				{
					// Text color and the default style override follow the label's foreground
					// color. The background is the label background with alpha 0.
					newTextObject.DefaultTextStyleOverride = new TextStyle( formattingModel.textStyle.FontInfo, LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors.ForegroundColor );
					newTextObject.ForegroundColor = LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors.ForegroundColor;

					// transparent dymowork area
					Color transparentColor = LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors.BackgroundColor;
					transparentColor.A = 0;
					newTextObject.BackgroundColor = transparentColor;
				}
			}
			catch ( NullReferenceException )
			{
				//do nothing catch exception occured if LABEL no Colors
			}

			// These settings are applied whether or not the label colors were available.
			newTextObject.FitMode = formattingModel.fitMode;
			newTextObject.UseFullFontHeight = false;
			newTextObject.DymoTextBlock.HorizontalAlignment = formattingModel.HAlignment.Value;
			newTextObject.DymoTextBlock.VerticalAlignment = formattingModel.VAlignment.Value;
			return newTextObject;
		}

		public static void UpdateTextObject( LabelContentData lblContentData, DataMappingListCollection mappings )
		{
		}

		public static void UpdateObjectByPasteData( LabelContentDataList clipboardContentData, DataMappingListCollection mappings )
		{
			LabelEditFrameMediator.Instance.Pastehandler( clipboardContentData );
		}

		/// <summary>
		/// Makes a renamed copy of lblObj for pasting onto a label. It returns null when the
		/// toolbox filter excludes the object's type or an image clone fails. The copy's bounds are
		/// shifted and clamped into the printable area, and are nudged off any object of the same
		/// type that has identical bounds.
		/// </summary>
		public static DieCutLabel.ObjectInfo CreateObjectInfo( LabelObject lblObj, DataMapping objMapping, Rect objBound, DieCutLabel label, int newGroupID, ToolBoxItems tList, Rect PrintableArea, LabelColors colors, DataMappingListCollection mappingCollection, bool IsTapChanged )
		{
			DieCutLabel.ObjectInfo checkInfo = null;

			if ( tList == ToolBoxItems.None )
				return checkInfo;

			Rect currentBounds;

			if ( lblObj is TextObject )
			{
				if ( tList.ValueIsExist( ToolBoxItems.Text ) )
				{
					TextObject objTxt = (TextObject)lblObj.Clone();
					objTxt.Name = GetObjectName( label, "Text" );
					objTxt.TextData = ( (TextObject)lblObj ).TextData;
					// Grouped objects move to the caller's newGroupID so pasted groups stay
					// together; ungrouped objects stay at -1.
					if ( objTxt.GroupID != -1 )
					{
						objTxt.GroupID = newGroupID;
					}
					// When IsTapChanged is set, the text is rebuilt from its first styled element
					// only, recolored to the new foreground color, and its font is kept. Any other
					// elements are dropped.
					if ( IsTapChanged && objTxt.StyledText.Elements.Count() > 0 )
					{
						var firstElement = objTxt.StyledText.Elements.First();
						objTxt.ForegroundColor = colors.ForegroundColor;
						objTxt.StyledText = new StyledText( firstElement.String, new TextStyle( firstElement.Attributes.FontInfo, colors.ForegroundColor ) );

						if ( objMapping != null )
						{
						// The mapping is rebuilt under the new object name from a clone. Text and
						// field items are recolored, new-line items are reused as they are, and
						// other item types are not copied. The caller's objMapping itself isn't
						// added in this branch.
						var objMappingClone = objMapping.Clone() as DataMapping;
						var objDataMapping = new DataMapping( objTxt.Name );
						foreach ( DataMappingItem item in objMappingClone.Items )
						{
							if ( item is DataMappingTextItem )
							{
								DataMappingTextItem txtItem = (DataMappingTextItem)item;
								objDataMapping.Items.Add( new DataMappingTextItem( new TextData( new StyledText( txtItem.Text.Text, new TextStyle( txtItem.Text.StyledText.FontInfo, colors.ForegroundColor ) ) ) ) );
							}
							else if ( item is DataMappingFieldItem )
							{
								DataMappingFieldItem fieldItem = (DataMappingFieldItem)item;
								objDataMapping.Items.Add( new DataMappingFieldItem( fieldItem.FieldName, new TextStyle( fieldItem.FieldStyle.FontInfo, colors.ForegroundColor ) ) );
							}
							else if ( item is DataMappingNewLineItem )
							{
								objDataMapping.Items.Add( item as DataMappingNewLineItem );
							}

						}

						mappingCollection.Add( objDataMapping );
						}
					}
					else
					{
						if ( objMapping != null )
						{
							// In this branch the caller's mapping object itself is retargeted to
							// the new name and added, so the caller's instance is changed.
							objMapping.TargetFieldName = objTxt.Name;

							mappingCollection.Add( objMapping );
						}
					}
					checkInfo = new DieCutLabel.ObjectInfo( (TextObject)objTxt, objBound );
				}
			}
			else if ( lblObj is BarcodeObject )
			{
				if ( tList.ValueIsExist( ToolBoxItems.Barcode ) )
				{
					BarcodeObject objBarcode = (BarcodeObject)lblObj.Clone();
					objBarcode.Name = GetObjectName( label, "Barcode" );
					if ( objBarcode.GroupID != -1 )
					{
						objBarcode.GroupID = newGroupID;
					}
					if ( objMapping != null )
					{
						objMapping.TargetFieldName = objBarcode.Name;

						mappingCollection.Add( objMapping );
					}
					checkInfo = new DieCutLabel.ObjectInfo( (BarcodeObject)objBarcode, objBound );
				}
			}
			else if ( lblObj is ShapeObject )
			{
				if ( tList.ValueIsExist( ToolBoxItems.Shape ) )
				{
					ShapeObject objShape = (ShapeObject)lblObj.Clone();

					// Shape names use the same short prefixes CreateLabelObject gives, such as
					// Rect, VLine and HLine. A ShapeType not listed keeps its cloned name.
					if ( ( (ShapeObject)lblObj ).ShapeType == ShapeType.Rectangle )
						objShape.Name = GetObjectName( label, "Rect" );
					else if ( ( (ShapeObject)lblObj ).ShapeType == ShapeType.Ellipse )
						objShape.Name = GetObjectName( label, "Ellipse" );
					else if ( ( (ShapeObject)lblObj ).ShapeType == ShapeType.Triangle )
						objShape.Name = GetObjectName( label, "Triangle" );
					else if ( ( (ShapeObject)lblObj ).ShapeType == ShapeType.VerticalLine )
						objShape.Name = GetObjectName( label, "VLine" );
					else if ( ( (ShapeObject)lblObj ).ShapeType == ShapeType.RectangleRounded )
						objShape.Name = GetObjectName( label, "RectRounded" );
					else if ( ( (ShapeObject)lblObj ).ShapeType == ShapeType.Diamond )
						objShape.Name = GetObjectName( label, "Diamond" );
					else if ( ( (ShapeObject)lblObj ).ShapeType == ShapeType.HorizontalLine )
						objShape.Name = GetObjectName( label, "HLine" );

					if ( objShape.GroupID != -1 )
					{
						objShape.GroupID = newGroupID;
					}
					// The fill becomes transparent unless ShapeColors equals the new background
					// color.
					if ( !objShape.ShapeColors.Equals( colors.BackgroundColor ) )
						objShape.FillColor = Colors.Transparent;

					checkInfo = new DieCutLabel.ObjectInfo( (ShapeObject)objShape, objBound );
				}
			}
			else if ( lblObj is ImageObject )
			{
				if ( tList.ValueIsExist( ToolBoxItems.Image ) )
				{
					try
					{
						ImageObject objImage = ( ImageObject )lblObj.Clone();

						objImage.Name = GetObjectName( label, "Img" );

						if ( objImage.GroupID != -1 )
						{
							objImage.GroupID = newGroupID;
						}
						objImage.ScaleMode = ScaleMode.Uniform;
	
						checkInfo = new DieCutLabel.ObjectInfo( ( ImageObject )objImage, objBound );
					}
					catch ( Exception ex )
					{
						Trace.TraceError( "Unable to load Image file Path: {0}", ExceptionUtils.GetExceptionTraceInfo( ex ) );
					}
				}
			}
			if ( checkInfo == null )
				return checkInfo;

			currentBounds = checkInfo.Bounds;

			// Only when the printable area starts beyond 10 units: X is offset by PrintableArea.X
			// and then undone if it ends past twice that value. So only X values up to
			// PrintableArea.X get shifted; with area X 20, X 5 becomes 25 and X 30 stays 30.
			if ( PrintableArea.X > 10 )
			{
				currentBounds.X = PrintableArea.X + currentBounds.X;

				if ( ( currentBounds.X ) > ( 2 * ( PrintableArea.X ) ) )
					currentBounds.X = currentBounds.X - PrintableArea.X;
			}


			currentBounds = CalculateBound( currentBounds, PrintableArea );

			Rect oldCurrentBounds = currentBounds; ;

			// Only objects of exactly the same runtime type are compared when looking for a bounds
			// collision.
			var labels = label.ObjectInfoCollection.Cast<DieCutLabel.ObjectInfo>().Where( o => o.LabelObject.GetType() == lblObj.GetType() ).ToList();
			if ( labels != null && labels.Count > 0 && labels != null )
			{
				for ( int i = 0; i < labels.Count; i++ )
				{
					// On an exact match the bounds move by 10 and 10, and setting i to -1 restarts
					// the scan. The loop ends only when no same-type object has the new bounds,
					// which covers chains of earlier pastes.
					if ( labels[i].Bounds == currentBounds )
					{
						currentBounds.X = currentBounds.X + 10;
						currentBounds.Y = currentBounds.Y + 10;
						i = -1;
					}
				}
				// The nudge can push the object past the area, so it is clamped again. The clamp
				// can land it back on an occupied position.
				if ( oldCurrentBounds != currentBounds )
				{
					currentBounds = CalculateBound( currentBounds, PrintableArea );
				}
			}


			// A fresh ObjectInfo carries the adjusted bounds; the object isn't added to the label
			// here.
			checkInfo = new DieCutLabel.ObjectInfo( checkInfo.LabelObject, currentBounds );
						return checkInfo;
		}

		/// <summary>
		/// Scales uniformly by the smaller of the two ratios so the image fits inside RWidth by
		/// RHeight, then clamps at the ObjBounds position. For example, 400 by 200 into 100 by 100
		/// uses ratio 0.25 and gives 100 by 50. FBarSettingChanged doesn't affect the result.
		/// </summary>
		public static Size Resize( BitmapSource image, double RWidth, double RHeight, bool FBarSettingChanged, Rect ObjBounds, Rect PrintableArea )
		{
			double widthRatio = (double)RWidth / (double)image.Width;
			double heightRatio = (double)RHeight / (double)image.Height;

			double actualRatio = (widthRatio < heightRatio) ? widthRatio : heightRatio;

			// Sizes are rounded to whole units with Convert.ToInt32, which uses banker's rounding.
			int newHeight = System.Convert.ToInt32( image.Height * actualRatio );
			int newWidth = System.Convert.ToInt32( image.Width * actualRatio );
			Rect objBound = new Rect( ObjBounds.X, ObjBounds.Y, newWidth, newHeight );
			Rect currentBounds = LabelObjectHelpers.CalculateBound( objBound, PrintableArea );

			return new Size( currentBounds.Width, currentBounds.Height );
		}

		/// <summary>
		/// The result's height is RHeight and its width is RHeight times the image's
		/// width-to-height ratio; the value passed as RWidth doesn't affect the result.
		/// </summary>
		public static Size Resize( BitmapSource image, double RWidth, double RHeight )
		{
			var aspRatio = image.Width / image.Height;

			double nH = RHeight;
			double nW = RWidth;
			
			nW = nH * aspRatio;
			
			return new Size( nW, nH );
		}

		/// <summary>
		/// Text gets the full width on die-cut labels and a third of it otherwise. Barcodes get
		/// 160, shapes 48, and images the image's own Width. Any other object gets 0.
		/// </summary>
		public static double CalculateDefaultWidth( Rect LableBound, bool isDieCut, LabelObject currentObject )
		{
			double defaultValue = 0;
			if ( currentObject is TextObject )
			{
				if ( isDieCut )
				{
					defaultValue = LableBound.Width;
				}
				else
				{
					defaultValue = LableBound.Width / 3;
				}
			}
			if ( currentObject is BarcodeObject )
			{
				defaultValue =  160;
			}
			// Both branches give shapes 48, so the label height doesn't change the result.
			if ( currentObject is ShapeObject )
			{
				if ( LableBound.Height > 48 )
				{
					defaultValue = 48;
				}
				else
				{
					defaultValue = 48;
				}
			}
			if ( currentObject is ImageObject )
			{
					defaultValue = ( (ImageObject)currentObject ).Image.Width;
			}
			return defaultValue;
		}

		/// <summary>
		/// Text, shapes and images get the smaller of 48 and the label height, and barcodes get 30.
		/// On labels taller than 48, ellipses, rectangles and rounded rectangles get 28. Any other
		/// object gets 0.
		/// </summary>
		public static double CalculateDefaultHeight( Rect LableBound, LabelObject currentObject )
		{
			double defaultValue = 0;
			if ( currentObject is TextObject )
			{
				if ( LableBound.Height > 48 )
				{
					defaultValue = 48;
				}
				else
				{
					defaultValue = LableBound.Height;
				}
			}
			if ( currentObject is BarcodeObject )
			{
				defaultValue = 30;
			}
			if ( currentObject is ShapeObject )
			{
				if ( LableBound.Height > 48 )
				{
					defaultValue = 48;
				}
				else
				{
					defaultValue = LableBound.Height;
				}
                if ( ( (ShapeObject)currentObject ).ShapeType == ShapeType.Ellipse ||
                    ( (ShapeObject)currentObject ).ShapeType == ShapeType.Rectangle ||
                    ( (ShapeObject)currentObject ).ShapeType == ShapeType.RectangleRounded )
                {
                     if ( LableBound.Height > 48)
                    {
                        defaultValue = defaultValue - 20;
                    }
                }
			}
			if ( currentObject is ImageObject )
			{
				if ( LableBound.Height > 48 )
				{
					defaultValue = 48;
				}
				else
				{
					defaultValue = LableBound.Height;
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// Recalculate all object bounds,
		/// if the label is different from the label when save the label file.
		/// </summary>
		/// <param name="PrintableBoundary"></param>
		/// <param name="label"></param>
		public static void CheckObjectboundary( Rect PrintableBoundary, DieCutLabel label )
		{
			// Snaps objects that stick out of the printable boundary by more than 0 and at most 2
			// units; objects further out are left alone. Left and top overhangs move the object
			// and keep its size. Right and bottom overhangs shrink it by rebuilding the rectangle
			// from two corners. For example, with boundary X 10, an object at X 8.5 moves to 10
			// and one at X 7 stays.
			foreach ( DieCutLabel.ObjectInfo i in label.ObjectInfos.Where( i => i.Bounds.X < PrintableBoundary.X && ( Math.Abs( PrintableBoundary.X - i.Bounds.X ) ) > 0 && ( Math.Abs( PrintableBoundary.X - i.Bounds.X ) ) <= 2 ).ToList() )
				i.SetNewBounds( new Rect( PrintableBoundary.X, i.Bounds.Y, i.Bounds.Width, i.Bounds.Height ) );
			foreach ( DieCutLabel.ObjectInfo i in label.ObjectInfos.Where( i => i.Bounds.Y < PrintableBoundary.Y && ( Math.Abs( PrintableBoundary.Y - i.Bounds.Y ) ) > 0 && ( Math.Abs( PrintableBoundary.Y - i.Bounds.Y ) ) <= 2 ).ToList() )
				i.SetNewBounds( new Rect( i.Bounds.X, PrintableBoundary.Y, i.Bounds.Width, i.Bounds.Height ) );
			// This pass runs after the left snap, so an object that the left snap pushed past the
			// right edge by up to 2 units is trimmed here. ToList takes the matching set before
			// any bounds change.
			foreach ( DieCutLabel.ObjectInfo i in label.ObjectInfos.Where( i => i.Bounds.Right > PrintableBoundary.Right && ( Math.Abs( i.Bounds.Right - PrintableBoundary.Right ) ) > 0 && ( Math.Abs( i.Bounds.Right - PrintableBoundary.Right ) ) <= 2 ).ToList() )
				i.SetNewBounds( new Rect( new Point( i.Bounds.X, i.Bounds.Y ), new Point( PrintableBoundary.Right, i.Bounds.Bottom ) ) );
			foreach ( DieCutLabel.ObjectInfo i in label.ObjectInfos.Where( i => i.Bounds.Bottom > PrintableBoundary.Bottom && ( Math.Abs( i.Bounds.Bottom - PrintableBoundary.Bottom ) ) > 0 && ( Math.Abs( i.Bounds.Bottom - PrintableBoundary.Bottom ) ) <= 2 ).ToList() )
				i.SetNewBounds( new Rect( new Point( i.Bounds.X, i.Bounds.Y ), new Point( i.Bounds.Right, PrintableBoundary.Bottom ) ) );
		}
	}
}
