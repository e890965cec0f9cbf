/*
 * Holds an image source and a repetition count as dependency properties of a Freezable. A change
 * to the count also raises a plain .NET event, so an owner can react without binding; changing
 * ImageSource raises no event.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// An image shown Repetitions times side by side by a _110BlockImageControl.
	/// </summary>
	public class StackedImage : Freezable
	{
		public static readonly DependencyProperty ImageSourceProperty =
			DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(StackedImage));

		public static readonly DependencyProperty RepetitionsProperty =
			DependencyProperty.Register("Repetitions", typeof(int), typeof(StackedImage),
				new PropertyMetadata(1, (d, e) => ((StackedImage)d).OnRepetitionsChanged()));

		/// <summary>
		/// Raised from the Repetitions change callback. WPF calls that callback only when the value
		/// really changes, so setting 1 on a fresh instance raises nothing.
		/// </summary>
		public event EventHandler StackedImageRepetitionsChanged;

		public ImageSource ImageSource
		{
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}

		public int Repetitions
		{
			get { return (int)GetValue(RepetitionsProperty); }
			set { SetValue(RepetitionsProperty, value); }
		}

		private void OnRepetitionsChanged()
		{
			if (StackedImageRepetitionsChanged != null)
				StackedImageRepetitionsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Freezable needs this factory to make copies when it is cloned or frozen.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new StackedImage();
		}
	}
}
