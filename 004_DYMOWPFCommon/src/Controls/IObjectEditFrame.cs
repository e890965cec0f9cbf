using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace DYMO.WPFCommon.Controls
{
  /// <summary>
  /// An edit frame around one label object on the editor canvas, as the editor, the mediator and
  /// the guideline and arrange helpers see it. Covariant, so a frame of a TextObject is also a
  /// frame of a LabelObject.
  /// </summary>
  public interface IObjectEditFrame<out T>
  {
    T LabelObject { get; }

    Rect ObjectBounds { get; set; }

    Rect LabelBounds { get; }

    bool IsSelected { get; set; }

    bool IsCurrent { get; set; }

    bool IsAspecRatio { get; set; }

    Rectangle ActiveBoard { get; set; }

    event ObjectFrameIsSelectedChangedEventHandler OnObjectFrameIsSelectedChanged;

    event RoutedEventHandler Unloaded;

    void Resize(Thumb thumb, DragDeltaEventArgs e);

    void SetFocus();

    void Relocate(Rect newRect);

    void UpdateHandles(bool isVisible);

    Control GetFormattingControl();

    void RefreshFormattingControl(Control content);

    void CleanUpFormattingControl(Control control);

    void ClearTextEditor();

    void ChangeShadowVisual(bool isVisible);
  }
}
