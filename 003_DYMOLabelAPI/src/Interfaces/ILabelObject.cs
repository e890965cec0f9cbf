using System;
using System.ComponentModel;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
	/// <summary>
	/// Base contract for every object placed on a label; it is serialized to XML, sorted, cloned
	/// and raises change notifications, so setters are expected to notify.
	/// </summary>
	public interface ILabelObject : ISupportsBorder, IDYMOXMLSerializable, IComparable, INotifyPropertyChanged, IDYMOCloneable
	{
		#region Calls

		/// <summary>
		/// Render this <see cref="Interfaces.ILabelObject" />.
		/// </summary>
		/// <param name="dc">
		/// Abstracts the various forms of rendering on the target platform.
		/// </param>
		/// <param name="size">
		/// The maximum size that can be used by this <see cref="ILabelObject" />.
		/// </param>
		void Render(IDrawingContext dc, DYMOSize size);

		/// <summary>
		/// The computed layout rectangle for this <see cref="Interfaces.ILabelObject" />.
		/// </summary>
		ObjectLayout Layout { get; }

		/// <summary>
		/// The layout of this <see cref="Interfaces.ILabelObject"/>, but with <see cref="Margin"/> applied
		/// </summary>
		ObjectLayout LayoutWithMargins { get; }

		/// <summary>
		/// The layout of this <see cref="Interfaces.ILabelObject"/>, but with <see cref="BorderThickness"/> applied
		/// </summary>
		ObjectLayout LayoutWithBorder { get; }

		/// <summary>
		/// Measure the desired size of the <see cref="ILabelObject" />.
		/// </summary>
		/// <param name="maxSize">
		/// The maximum size that the label should use.
		/// </param>
		DYMOSize GetDesiredSize(DYMOSize maxSize);

        #endregion
		
		#region Properties

		/// <summary>
		/// A friendly name for this <see cref="ILabelObject" />.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// The brush to be used for the background.
		/// </summary>
		IDYMOBrush BackgroundBrush { get; set; }

		/// <summary>
		/// The brush to be used for the fill.
		/// </summary>
		IDYMOBrush FillBrush { get; set; }

		/// <summary>
		/// The brush to be used for the stroke.
		/// </summary>
		IDYMOBrush StrokeBrush { get; set; }

		/// <summary>
		/// The margin to apply to the label object. This is the outer margin.
		/// </summary>
		DYMOThickness Margin { get; set; }

		/// <summary>
		/// Returns whether this label object should be rendered.
		/// </summary>
		bool IsValidRender { get; }

        /// <summary>
        /// When this is false, the Rotation value is not meant to be applied.
        /// </summary>
        bool RotationEnabled { get; }

		/// <summary>
		/// Rotation is settable even when RotationEnabled is false.
		/// </summary>
		ERotation Rotation { get; set; }
		#endregion

		#region Events

		/// <summary>
		/// Event to be raised when the contents of the <see cref="ILabelObject"/> change.
		/// </summary>
		event EventHandler<LabelObjectContentChangedEventArgs> ContentChanged;

		#endregion
	}
}
