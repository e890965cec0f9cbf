/*
 * Works out where a label's printable area starts on die-cut paper, using two static tables keyed
 * by exact paper name. The static constructor fills both tables once, and after that every
 * instance only reads them. GetLabelOffsets chooses between a durable-paper offset, the paper's
 * own Offset and the layout bounds' top-left. GetFlippedLabelOffsets mirrors that result inside
 * the label, and GetOffsetFix returns a separate per-paper correction. Each table entry holds the
 * portrait point in Item1 and the point for any other orientation in Item2.
 */
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Collections.Generic;

namespace DYMO.LabelAPI.Papers
{
  public class LabelOffsetsHelper
  {
    /// <summary>
    /// Durable-paper offsets in pixels at 300 dpi; GetLabelOffsets converts them to inches through
    /// ResolutionHelper.
    /// </summary>
    private static Dictionary<string, Tuple<DYMOPoint, DYMOPoint>> _durableOffsets;
    private static Dictionary<string, Tuple<DYMOPoint, DYMOPoint>> _offsetFixes;

    #region Constructor

    static LabelOffsetsHelper()
    {
      InitDurableOffsets();
      InitOffsetFixes();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns (0,0) with custom false for any label whose info is not die-cut. For die-cut paper
    /// with a nonzero Offset, it adds the paper offset to the difference between the chosen
    /// top-left and the layout bounds' X and Y, and sets custom to true. Otherwise custom stays
    /// false and the chosen top-left itself is returned.
    /// </summary>
    public DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom)
    {
      custom = false;
      DYMOPoint pt = new DYMOPoint();
      if (label.LabelInfo is IDieCutLabelInfo)
      {
        IDieCutPaperInfo dieCutPaperInfo = label.LabelInfo.PaperInfo as IDieCutPaperInfo;

        /// this value compensate logic related to diferences in unity arround a resolution of 300dpi
        DYMOPoint durableOffsets = ResolutionHelper.ToInchFromPixel(GetOffsetsForDurables(dieCutPaperInfo.Name, label.Orientation), new Resolution(300));

        DYMOPoint labelBoundsTopLeft = label.LayoutBounds.TopLeft;
        // A durable-table hit replaces the layout top-left; a paper missing from the table yields
        // (0,0), which keeps LayoutBounds.TopLeft.
        if (durableOffsets.X > 0 || durableOffsets.Y > 0)
        {
          labelBoundsTopLeft = durableOffsets; //now offsets for durables are oriented
        }

        if ((0 != dieCutPaperInfo.Offset.X) || (0 != dieCutPaperInfo.Offset.Y))
        {
          // This paper name skips the custom branch and falls through to the plain top-left
          // result; its correction comes from _offsetFixes instead.
          if (dieCutPaperInfo.Name != "1933085 Drbl 3/4 x 2-1/2 in")
          {
            if (label.Orientation == ELabelOrientation.Portrait)
            {
              pt = new DYMOPoint(labelBoundsTopLeft.X - label.LayoutBounds.X + dieCutPaperInfo.Offset.X,
                labelBoundsTopLeft.Y - label.LayoutBounds.Y + dieCutPaperInfo.Offset.Y);
            }
            else
            {
              // In landscape the axes are swapped: the paper offset's Y is added to X and its X to
              // Y.
              pt = new DYMOPoint(labelBoundsTopLeft.X - label.LayoutBounds.X + dieCutPaperInfo.Offset.Y,
                labelBoundsTopLeft.Y - label.LayoutBounds.Y + dieCutPaperInfo.Offset.X);
            }

            custom = true;
            return pt;
          }
        }
        
        pt = new DYMOPoint(labelBoundsTopLeft.X, labelBoundsTopLeft.Y);
      }
      return pt;
    }

    /// <summary>
    /// Mirrors the offsets from GetLabelOffsets so they count from the opposite edge. A custom
    /// portrait offset with nonzero Y becomes LabelSize.Height minus layout height minus Y; for
    /// example, height 2.0, layout height 1.5 and Y 0.1 give 0.4. A custom landscape offset is
    /// returned unchanged.
    /// </summary>
    public DYMOPoint GetFlippedLabelOffsets(ILabel<ILayoutManager> label, out bool custom)
    {
      DYMOPoint pt = GetLabelOffsets(label, out custom);

      if (custom && label.Orientation == ELabelOrientation.Portrait && pt.Y != 0)
        pt = new DYMOPoint(pt.X, label.LabelSize.Height - label.LayoutBounds.Size.Height - pt.Y);

      // A non-custom offset gains the label size minus the layout's far and near edges. This is
      // applied to Y in portrait and to X in landscape.
      if (!custom)
      {
        if (label.Orientation == ELabelOrientation.Portrait)
        {
          pt = new DYMOPoint(pt.X, pt.Y + (label.LabelSize.Height - label.LayoutBounds.Bottom - label.LayoutBounds.Top));
        }
        else
        {
          pt = new DYMOPoint(pt.X + (label.LabelSize.Width - label.LayoutBounds.Right - label.LayoutBounds.Left), pt.Y);
        }
      }

      return pt;
    }

    /// <summary>
    /// Returns the orientation's entry of _offsetFixes for the label's paper name, or (0,0) in four
    /// cases: the label is not die-cut, it has no paper info, or the name has no entry. The fourth
    /// case is when all three of these hold together: the paper name equals the first _offsetFixes
    /// key, the printer name equals the given literal, and the OS platform is Win32NT.
    /// </summary>
    public DYMOPoint GetOffsetFix(ILabel<ILayoutManager> label, string printerName)
    {
      IDieCutLabelInfo diLabelInfo = label.LabelInfo as IDieCutLabelInfo;
      
      if (diLabelInfo != null)
      {
        IDieCutPaperInfo paperInfo = diLabelInfo.PaperInfo;
        if (paperInfo != null)
        {
          if (paperInfo.Name != "2166659 DHL Labels" || printerName != "DYMO LabelWriter 4XL" || System.Environment.OSVersion.Platform!= PlatformID.Win32NT)
          {
            if (_offsetFixes.ContainsKey(paperInfo.Name))
            {
              if (label.Orientation == ELabelOrientation.Portrait)
              {
                return _offsetFixes[paperInfo.Name].Item1;
              }
              
              return _offsetFixes[paperInfo.Name].Item2;
            }
          }
        }
      }

      return new DYMOPoint();
    }

    #endregion

    #region Private Methods

    protected DYMOPoint GetOffsetsForDurables(string paperName, ELabelOrientation orientation)
    {
      DYMOPoint offsets = new DYMOPoint();
      if (_durableOffsets.ContainsKey(paperName))
      {
        // Item1 is used for portrait and Item2 for every other orientation, matching the layout of
        // both tables.
        offsets = (orientation == ELabelOrientation.Portrait) ? _durableOffsets[paperName].Item1 : _durableOffsets[paperName].Item2;
      }
      return offsets;
    }

    /// <summary>
    /// Keys must match the paper's Name exactly, and Dictionary.Add throws on a repeated key, so
    /// each name can appear only once.
    /// </summary>
    private static void InitDurableOffsets()
    {
      _durableOffsets = new Dictionary<string, Tuple<DYMOPoint, DYMOPoint>>();
      _durableOffsets.Add("1933083 Drbl 1 x 1 in", new Tuple<DYMOPoint, DYMOPoint>(new DYMOPoint(3.8f, 9.6f), new DYMOPoint(5.4f, 9.6f)));
      _durableOffsets.Add("1933086 Drbl 4 x 6 in", new Tuple<DYMOPoint, DYMOPoint>(new DYMOPoint(5.1f, 21.1f), new DYMOPoint(5.4f, 21.1f)));
      _durableOffsets.Add("1933087 Drbl 2-5/16 x 7-1/2 in", new Tuple<DYMOPoint, DYMOPoint>(new DYMOPoint(3.8f, 21.1f), new DYMOPoint(5.4f, 21.1f)));
      _durableOffsets.Add("1933088 Drbl 2-5/16 x 4 in", new Tuple<DYMOPoint, DYMOPoint>(new DYMOPoint(3.8f, 22.4f), new DYMOPoint(5.4f, 22.4f)));
    }

    private static void InitOffsetFixes()
    {
      _offsetFixes = new Dictionary<string, Tuple<DYMOPoint, DYMOPoint>>();
      // GetOffsetFix returns these points as stored, with no unit conversion.
      _offsetFixes.Add("2166659 DHL Labels", new Tuple<DYMOPoint, DYMOPoint>(new DYMOPoint(30, 0), new DYMOPoint(0, 30)));
      _offsetFixes.Add("1933085 Drbl 3/4 x 2-1/2 in", new Tuple<DYMOPoint, DYMOPoint>(new DYMOPoint(40, 0), new DYMOPoint(0, 30)));
    }
    #endregion
  }
}
