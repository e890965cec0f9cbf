using System;
using System.Linq;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// This is the interface contract for all factory classes responsible
    /// for creating and setting up label objects.
    /// </summary>
    /// <typeparam name="T">Type of LabelObject the object creates.</typeparam>
    public abstract class BaseObjectFactory<T> : ILabelObjectFactory<T> where T : ILabelObject
    {

        /// <summary>
        /// Creates a new object with coordinates and height/weight data and colors defaulted to Black and White
        /// respectively
        /// </summary>
        /// <param name="layout">The layout and position the object should be at the time of creation.</param>
        /// <returns>A type T that inherits from ILabelObject that can be placed on a label object surface.</returns>
        public T CreateLabelObject(string name, ObjectLayout layout)
        {
            // With no colours given, the background defaults to white and the foreground to black.
            return CreateLabelObject(name, layout, DYMOColor.White, DYMOColor.Black);
        }

        /// <summary>
        /// Creates a new object with coordinates, height/weight data and starting colors for display.
        /// </summary>
        /// <param name="layout">The layout and position the object should be at the time of creation.</param>
        /// <param name="backgroundColor">The background color of the label object.</param>
        /// <param name="foregroundColor">The foreground color of the label object.</param>
        /// <returns>A type T that inherits from ILabelObject that can be placed on a label object surface.</returns>
        public T CreateLabelObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            // Colours are applied after construction, so the base colours set here overwrite any
            // brushes the concrete object set up in its own constructor.
            T obj = GetNewObject(name, layout, backgroundColor, foregroundColor);
            SetBaseColors(obj, backgroundColor, foregroundColor);
            return obj;
        }

        /// <summary>
        /// Creates a new object of type T with defaults set.
        /// </summary>
        /// <param name="layout">The layout and position the object should be at the time of creation.</param>
        /// <param name="backgroundColor">The background color of the new label object.</param>
        /// <param name="foregroundColor">The foreground color of the new label object.</param>
        /// <returns>A type T that inherits from ILabelObject that can be placed on a label object surface.</returns>
        protected abstract T GetNewObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor);

        /// <summary>
        /// Sets the base colors for the label object.  By default, this is a slightly transparent foreground color for
        /// the Background/Fill colors, and the foreground color for the border.
        /// </summary>
        /// <param name="labelObject">The object to set the new colors upon.</param>
        /// <param name="backgroundColor">The background color for the object.</param>
        /// <param name="foregroundColor">The foreground color for the object.</param>
        protected virtual void SetBaseColors(ILabelObject labelObject, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            // backgroundColor is not used by the base implementation. All four brushes are derived
            // from the foreground colour.
            labelObject.BackgroundBrush = new DYMOSolidColorBrush(foregroundColor.GetTransparent());
            labelObject.BorderColor = new DYMOSolidColorBrush(foregroundColor);
            labelObject.FillBrush = new DYMOSolidColorBrush(foregroundColor.GetTransparent());
            labelObject.StrokeBrush = new DYMOSolidColorBrush(foregroundColor);
        }
    }
}
