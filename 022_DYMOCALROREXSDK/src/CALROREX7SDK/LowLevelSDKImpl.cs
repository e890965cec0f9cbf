/*
 * Implements the low-level label-engine calls on top of the shared HighLevelSDKImpl, reading and
 * replacing its current label, printer and file name and forwarding open, save, print and stream
 * calls to it. NewLabel turns a label type name into a die-cut label, first by display name and
 * then through the legacy converter. Drawing calls render the current label with WPF, rasterize it
 * at the target's DPI and draw it through GDI+ on a caller's device context; Zoom and Shadow
 * affect only DrawLabel. Apart from those two setters, each public method traces any exception and
 * returns false, null or zero instead.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using DYMO.CALROREX.Runtime;
using DYMO.Common;

// trace
using System.Diagnostics;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
	internal class LowLevelSDKImpl : ISDKLabelEngine
	{
		/// <summary>
		/// Shared implementation supplied by the constructor; every method here reads or changes
		/// its current label and printer, so changes made through the high-level SDK are seen here
		/// and the reverse.
		/// </summary>
		internal HighLevelSDKImpl _highLevelSDKImpl = null;

		/// <summary>
		/// Percentage scale used only on the DrawLabel path; the Zoom setter keeps it within 20 to
		/// 400.
		/// </summary>
		internal int _zoom = 100;

		/// <summary>
		/// Read only on the DrawLabel path: true uses the label's default Draw, false passes white,
		/// black and 0 to Draw.
		/// </summary>
		internal bool _shadow = true;


		internal LowLevelSDKImpl(HighLevelSDKImpl highLevelSDKImpl)
        {
            _highLevelSDKImpl = highLevelSDKImpl;
        }

		public ISDKLabelList LabelNames()
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.LabelNames()");

			ISDKLabelList l = null;

			try
			{
				// Builds a fresh list from the shared printer collection on each call; a failure
				// is traced and null returned.
				l = new CoLabelList(this._highLevelSDKImpl._calrorexPrinters);
			}
			catch (Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}

			return l;
		}

		public ISDKLblInfo LabelInfo()
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.LabelInfo()");

			ISDKLblInfo labelInfo = null;

			try
			{
				// Needs both a current label and a current printer; otherwise null is returned
				// without any exception.
				if (this._highLevelSDKImpl._currentLabel != null && this._highLevelSDKImpl._currentPrinter != null)
				{
					labelInfo = new CoLblInfo(this);
				}
			}
			catch (Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}

			return labelInfo;
		}

        public ISDKPrintObject PrintObject()
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.PrintObject2()");

			ISDKPrintObject pLabelObject = null;

			try
			{
				if ( this._highLevelSDKImpl._currentLabel != null)
				{
                    // Hands out the current label's own print objects; with no current label the
                    // result is null.
                    return this._highLevelSDKImpl._currentLabel.PrintObjects;
				}
			}
			catch (Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}

			return pLabelObject;
		}


        /// <summary>
        /// Runs a legacy label name through the converter and returns its die-cut info only when it
        /// can be both converted and opened; otherwise null.
        /// </summary>
        private DieCutLabelInfo GetDieCutLabelInfoFromCALROREX7Label(string labelName)
        {
            Legacy.LWLConverter converter = new Legacy.LWLConverter();

            Legacy.CALROREX7LabelMappingResult result = converter.ConvertCALROREX7LabelName(labelName);

            if (result.CanConvert && result.CanOpen)
            {
                return result.LabelInfo;
            }

            return null;
        }

		public void NewLabel(string LabelType)
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.NewLabel()");

			try
			{
                // The type list is rebuilt from the printers on each call, so which names are
                // accepted depends on the printers currently known.
                LabelTypes labelTypes = new LabelTypes(_highLevelSDKImpl._calrorexPrinters);

                DieCutLabelInfo newLabelInfo = null;
                DYMO.Common.PaperOrientation orientation = PaperOrientation.Portrait;
                // Each type is tested against its portrait and then its landscape display name;
                // the first match ends the search and fixes the orientation.
                foreach (LabelType type in labelTypes.Types)
                {
                    if (LabelType == CALROREX7SDK.CALROREX7LabelType.GetUserFriendlyName(type, DYMO.Common.PaperOrientation.Portrait))
                    {
                        newLabelInfo = type.LabelInfo.Info as DieCutLabelInfo;
                        orientation = DYMO.Common.PaperOrientation.Portrait;
                        break;
                    }

                    if (LabelType == CALROREX7SDK.CALROREX7LabelType.GetUserFriendlyName(type, DYMO.Common.PaperOrientation.Landscape))
                    {
                        newLabelInfo = type.LabelInfo.Info as DieCutLabelInfo;
                        orientation = DYMO.Common.PaperOrientation.Landscape;
                        break;
                    }
                }

                // Fallback for legacy names: the converted info is matched to an available type by
                // Id, so a legacy name succeeds only if that Id is among the current types.
                if (newLabelInfo == null)
                {
                    DieCutLabelInfo dcLabelInfo = this.GetDieCutLabelInfoFromCALROREX7Label(LabelType);
                    if (dcLabelInfo != null)
                    {
                        foreach (LabelType type in labelTypes.Types)
                        {
                            if (type.LabelInfo.Info.Id == ((DYMO.CALROREX.Runtime.LabelInfo)dcLabelInfo).Id)
                            {
                                newLabelInfo = type.LabelInfo.Info as DieCutLabelInfo;
                                // Orientation comes from the name, compared case-insensitively
                                // with the orientation strings: portrait is checked first, then
                                // landscape, and a name with neither takes the type's default
                                // orientation.
                                if (LabelType.ToLower().IndexOf(DYMO.CALROREX.SDK.CALROREX7SDK.CALROREX7LabelType.GetOrientationString(DYMO.Common.PaperOrientation.Portrait).ToLower()) >= 0)
                                {
                                    orientation = DYMO.Common.PaperOrientation.Portrait;
                                }
                                else if (LabelType.ToLower().IndexOf(DYMO.CALROREX.SDK.CALROREX7SDK.CALROREX7LabelType.GetOrientationString(DYMO.Common.PaperOrientation.Landscape).ToLower()) >= 0)
                                {
                                    orientation = DYMO.Common.PaperOrientation.Landscape;
                                }
                                else
                                {
                                    orientation = type.LabelInfo.DefaultOrientation;
                                }
                                break;
                            }
                        }
                    }
                }

                // If nothing matched, the current label and file name stay as they were; NewLabel
                // returns nothing either way.
                if (newLabelInfo != null)
                {
                    // Replaces the shared current label with a new die-cut label in the resolved
                    // orientation and default media type, and clears the stored file name
                    // alongside it.
                    this._highLevelSDKImpl._currentLabel = new DYMO.CALROREX.SDK.CALROREX7SDK.CALROREX7Label(new DieCutLabel(orientation, newLabelInfo, null, DYMO.Common.MediaType.Default, false));
                    this._highLevelSDKImpl._currentLabelFileName = string.Empty;
                }
			}
			catch (Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}
		}

		public bool OpenFile(string FileName)
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.OpenFile()");

			bool success = false;

			try
			{
				success = this._highLevelSDKImpl.Open(FileName);
			}
			catch (Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}

			return success;
		}

        public bool SaveFile(string FileName)
        {
            Trace.TraceInformation("method: LowLevelSDKImpl.SaveFile()");

            bool success = false;
			
            try
            {
            	success = this._highLevelSDKImpl.SaveAs(FileName);
            }
            catch (Exception e)
            {
                Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
            }
            
			return success;
        }

		public bool PrintLabel(string DeviceName, string Port, int Quantity,  bool bShowDialog)
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.PrintLabel()");

			bool success = false;

			try
			{
				// The print call takes no printer argument, so the named printer is selected
				// first; the roll is chosen automatically.
				this._highLevelSDKImpl.SelectPrinter(DeviceName);
                success = this._highLevelSDKImpl.PrintLabel(Quantity, RollSelection.Auto);
			}
			catch (Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}

			return success;
		}


		/// <summary>
		/// Shared drawing path for Output, OutputXY and DrawLabel. includeLabelDrawing chooses
		/// between Draw, scaled by zoom and shaped by shadow, and Render, unscaled. Without a
		/// current label the access throws, which is traced and reported as false.
		/// </summary>
		private bool RenderToGraphics(Graphics graphics, bool includeLabelDrawing, int x, int y)
		{
            Trace.TraceInformation("method: RenderLabelToGraphics.Output()");
			bool success = false;

			try
			{
                DrawingVisual drawingVisual = new DrawingVisual();
                LabelRenderParams labelRenderParams;

                using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    // Render parameters are built inside the open drawing context from the shared
                    // current label, current printer and flow direction.
                    labelRenderParams = LabelTemplateUtils.GetLabelTemplateRenderParams(
                                _highLevelSDKImpl._currentLabel.Label,
                                _highLevelSDKImpl._currentPrinter, 
                                drawingContext, 
                                _highLevelSDKImpl._flowDirection);

                    if (includeLabelDrawing)
                    {
                        // Zoom is a percentage, so 150 gives a scale of 1.5 on both axes; the
                        // transform applies to everything drawn after it in this context.
                        double scaleRatio = this._zoom / 100.0;
                        drawingContext.PushTransform(new ScaleTransform(scaleRatio, scaleRatio));
                        if (this._shadow)
                        {
                            _highLevelSDKImpl._currentLabel.Label.Draw(labelRenderParams);
                        }
                        else
                        {
                            _highLevelSDKImpl._currentLabel.Label.Draw(labelRenderParams, Colors.White, Colors.Black, 0);
                        }
                    }
                    else
                    {
                        // Output and OutputXY come here, so zoom and shadow do not apply to them.
                        _highLevelSDKImpl._currentLabel.Label.Render(labelRenderParams);
                    }
                } 

                // Size comes from the drawn content's bounds scaled to the target's DPI, rounded up
                // so partial pixels are not cut off. Example at 96 dpi: 200.3 by 99.1 becomes 201 by
                // 100. Empty content yields zero, and the bitmap constructor then throws.
                int width = System.Convert.ToInt32(Math.Ceiling(drawingVisual.Drawing.Bounds.Width * graphics.DpiX / 96.0));
                int height = System.Convert.ToInt32(Math.Ceiling(drawingVisual.Drawing.Bounds.Height * graphics.DpiY / 96.0));
                // The bitmap takes the target's DPI so WPF rasterizes at device resolution;
                // Pbgra32 is premultiplied, matching the GDI+ premultiplied format used below.
                RenderTargetBitmap bmp = new RenderTargetBitmap(width, height, graphics.DpiX, graphics.DpiY, PixelFormats.Pbgra32);
                
                bmp.Render(drawingVisual);

                // Bytes per row: Pbgra32 has 32 bits per pixel, so (32 + 7) / 8 = 4 bytes, and a
                // 201-pixel-wide image has a stride of 804; the buffer holds height times stride
                // bytes.
                int stride = width * ((bmp.Format.BitsPerPixel + 7) / 8);
                byte[] bits = new byte[height * stride];
                Bitmap gdiBmp = null;
                bmp.CopyPixels(bits, stride, 0);

                IntPtr ptr;
                // Requires the project to allow unsafe code; pinning keeps the array in place
                // while GDI+ reads it.
                unsafe
                {
                    fixed (byte* pBits = bits)
                    {
                        ptr = new IntPtr(pBits);
                        // The Bitmap wraps the pinned array without copying it; the pointer is
                        // only guaranteed valid inside the fixed block, so the bitmap is drawn
                        // before it ends.
                        gdiBmp = new System.Drawing.Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, ptr);

                        if (gdiBmp != null)
                        {
                            // Giving the bitmap the target's DPI makes DrawImage place it at its
                            // pixel size rather than rescaling it from another resolution.
                            gdiBmp.SetResolution(graphics.DpiX, graphics.DpiY);
                            graphics.DrawImage(gdiBmp, new PointF(x, y));
                        }
                    }
                }
				success = true;
			}
			catch (Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}

			return success;
		}

		public bool Output(int DC)
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.Output()");

			bool success = false;

			try
			{
				// The integer is treated as a GDI device context handle; disposing the Graphics
				// afterwards leaves the DC itself to the caller.
				using(Graphics graphics = Graphics.FromHdc(new IntPtr(DC)))
				{
                    success = RenderToGraphics(graphics, false, 0, 0);
				}
			}
			catch(Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}

			return success;
		}

		public bool OutputXY(int DC, int X, int Y)
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.OutputXY()");
			bool success = false;

			try
			{
				using(Graphics graphics = Graphics.FromHdc(new IntPtr(DC)))
				{
					// Same as Output, but the image's top-left corner is placed at X, Y.
					success = RenderToGraphics(graphics, false, X, Y);
				}
			}
			catch(Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}

			return success;
		}

		public void DrawLabel(int DC)
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.DrawLabel()");

			try
			{
				using(Graphics graphics = Graphics.FromHdc(new IntPtr(DC)))
				{
					// The only drawing call that applies Zoom and Shadow; the success flag is
					// dropped because the method returns nothing.
					RenderToGraphics(graphics, true, 0, 0);
				}
			}
			catch(Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}
		}

		public int Zoom
		{
			set
			{
				// Clamps to 20 to 400 percent: 500 becomes 400, 10 becomes 20, 150 stays 150.
				this._zoom = Math.Min(value, 400);
				this._zoom = Math.Max(this._zoom, 20);
			}
		}

        public bool Shadow
        {
            set
            {
				this._shadow = value;
            }
        }

		/// <summary>
		/// Maps the legacy barcode type code to a runtime type and validates Text with a temporary
		/// barcode object. Codes 10, 15 to 18 and anything outside 0 to 19 map to Unknown; then no
		/// validation runs and 0 is returned, as it is after a caught exception.
		/// </summary>
		public int ValidateBarCode(string Text, int BCType)
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.ValidateBarcode()");

			int value = 0;

			try
			{
                BarcodeType barcodeType = BarcodeType.Unknown;
                switch (BCType)
                {
                    case 0:
                        barcodeType = BarcodeType.Code39;
                        break;
                    case 1:
                        barcodeType = BarcodeType.Code128Auto;
                        break;
                    case 2:
                        barcodeType = BarcodeType.Code128A;
                        break;
                    case 3:
                        barcodeType = BarcodeType.Code128B;
                        break;
                    case 4:
                        barcodeType = BarcodeType.Code128C;
                        break;
                    case 5:
                        barcodeType = BarcodeType.Codabar;
                        break;
                    case 6:
                        barcodeType = BarcodeType.Ean8;
                        break;
                    case 7:
                        barcodeType = BarcodeType.Ean13;
                        break;
                    case 8:
                        barcodeType = BarcodeType.Code128Ean;
                        break;
                    case 9:
                        barcodeType = BarcodeType.Itf14;
                        break;
                    case 10:
                        barcodeType = BarcodeType.Unknown;
                        break;
                    case 11:
                        barcodeType = BarcodeType.Pdf417;
                        break;
                    case 12:
                        barcodeType = BarcodeType.Postnet;
                        break;
                    case 13:
                        barcodeType = BarcodeType.UpcE;
                        break;
                    case 14:
                        barcodeType = BarcodeType.UpcA;
                        break;
                    case 15:
                        barcodeType = BarcodeType.Unknown;
                        break;
                    case 16:
                        barcodeType = BarcodeType.Unknown;
                        break;
                    case 17:
                        barcodeType = BarcodeType.Unknown;
                        break;
                    case 18:
                        barcodeType = BarcodeType.Unknown;
                        break;
                    case 19:
                        barcodeType = BarcodeType.Code2of5;
                        break;
                    default:
                        barcodeType = BarcodeType.Unknown;
                        break;
                }

                if(barcodeType != BarcodeType.Unknown)
                {
    				BarcodeObject barCode = new BarcodeObject("temp", barcodeType, Text);
                    BarcodeError error = barCode.Validate();

                    // Several runtime errors collapse into one legacy code; for example, any
                    // character problem becomes InvalidCharacter. An error not listed here is
                    // reported as NoError.
                    switch (error)
			        {
			            case BarcodeError.None:
			                value = (int)ErrorType.NoError;
			                break;

			            case BarcodeError.InvalidChar:
			            case BarcodeError.HasControl:
			            case BarcodeError.HasLowerCase:
			            case BarcodeError.HasHighChars:
			                value = (int)ErrorType.InvalidCharacter;
			                break;

			            case BarcodeError.TooLong:
			                value = (int)ErrorType.TextTooLong;
			                break;

			            case BarcodeError.NoText:
			                value = (int)ErrorType.TextTooShort;
			                break;

			            case BarcodeError.ECLevel:
			                value = (int)ErrorType.InvalidPropertyValue;
			                break;

			            case BarcodeError.InvalidStartStop:
			                value = (int)ErrorType.InvalidStartCharacter;
			                break;

			            case BarcodeError.OddCount:
			            case BarcodeError.PostnetLength:
			            case BarcodeError.LibLength:
			            case BarcodeError.PlanetLength:
			                value = (int)ErrorType.InvalidLength;
			                break;

			            case BarcodeError.NumericOnly:
			                value = (int)ErrorType.InvalidDataMode;
			                break;

			            case BarcodeError.Unsupported:
			                value = (int)ErrorType.ErrorNA;
			                break;

			            default:
			                value = (int)ErrorType.NoError;
			                break;
			        }
                }
			}
			catch(Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}
			
			return value;
		}

		public bool PrintLabelEx(string DeviceName, string Port, int Quantity, bool bShowDlg, int Tray)
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.PrintLabelEx()");

			bool success = false;

			try
			{
				this._highLevelSDKImpl.SelectPrinter(DeviceName);
                RollSelection rollSelection;
                // Tray values other than right, left or auto fall back to automatic roll
                // selection, so an unknown tray still prints.
                switch (Tray)
                {
                    case (int)TrayType.Right:
                        rollSelection = RollSelection.Right;
                        break;
                    case (int)TrayType.Left:
                            rollSelection = RollSelection.Left;
                        break;
                    case (int)TrayType.Auto:
                        rollSelection = RollSelection.Auto;
                        break;
                    default:
                        rollSelection = RollSelection.Auto;
                        break;
                }
				success = this._highLevelSDKImpl.PrintLabel(Quantity, rollSelection);
			}
			catch(Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}

			return success;
		}

		public bool OpenStream(object Buffer)
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.OpenStream()");

			bool success = false;

			try
			{
				// The buffer is passed on as received; the shared implementation decides what form
				// it must take.
				success = this._highLevelSDKImpl.OpenStream(Buffer);
			}
			catch(Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}

			return success;
		}

		public object SaveStream()
		{
			Trace.TraceInformation("method: LowLevelSDKImpl.SaveStream()");

			object buffer = null;

			try
			{
				buffer = this._highLevelSDKImpl.SaveStream();
			}
			catch(Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}", e.Message, e.Source));
			}

			return buffer;
		}

		public void StartPrintJob()
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.StartPrintJob()");

			try
			{
				this._highLevelSDKImpl.StartPrintJob();
			}
			catch(Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}
		}

		public void EndPrintJob()
		{
            Trace.TraceInformation("method: LowLevelSDKImpl.EndPrintJob()");

			try
			{
				this._highLevelSDKImpl.EndPrintJob();
			}
			catch(Exception e)
			{
				Trace.TraceError(String.Format("Error: {0}, Error Source: {1}",e.Message, e.Source));
			}
		}
	}
}
