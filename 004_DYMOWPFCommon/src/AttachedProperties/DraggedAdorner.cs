/*
 * Shows an object through a DataTemplate in an adorner layer over an element, with a
 * ContentPresenter as the adorner's only visual child, which it measures and arranges.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace DYMO.WPFCommon.AttachedProperties
{
	/// <summary>
	/// Shows data through a template over an element, in the given adorner layer.
	/// </summary>
	public class DraggedAdorner : Adorner
	{
		private readonly ContentPresenter _contentPresenter;

		public DraggedAdorner(object dragDropData, DataTemplate dragDropTemplate, UIElement adornedElement, AdornerLayer adornerLayer)
			: base(adornedElement)
		{
			_contentPresenter = new ContentPresenter { Content = dragDropData, ContentTemplate = dragDropTemplate };
			AddVisualChild(_contentPresenter);
			// The adorner adds itself to the layer, so constructing it is enough to show it;
			// taking it off again is left to the code that holds the layer.
			adornerLayer.Add(this);
		}

		protected override Size MeasureOverride(Size constraint)
		{
			_contentPresenter.Measure(constraint);
			return _contentPresenter.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			_contentPresenter.Arrange(new Rect(finalSize));
			return finalSize;
		}

		protected override int VisualChildrenCount
		{
			// Always one child, the presenter, so GetVisualChild ignores its index.
			get { return 1; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return _contentPresenter;
		}
	}
}
