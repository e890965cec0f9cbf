/*
 * Event data that carries the name of a changed property; the parameterless constructor sets the
 * name to an empty string rather than null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls
{
	public class OnCableTypeModelChanged : EventArgs
	{
		public String propertyName { get; set; }
		public OnCableTypeModelChanged() : this( String.Empty ) { }
		public OnCableTypeModelChanged( String _PropertyName )
		{
			propertyName = _PropertyName;
		}
	}
}
