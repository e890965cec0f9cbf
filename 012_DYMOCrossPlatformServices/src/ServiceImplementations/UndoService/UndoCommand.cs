/*
 * Describes one undoable value through delegates that read and write it, keyed by Identifier;
 * UndoService snapshots it by cloning and restores it through SetCurrentValue.
 */
using System;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.UndoService
{
	public class UndoCommand
	{
		public Type TType { get; set; }
		public Func<IDYMOCloneable> GetCurrentValue { get; set; }
		public Action<IDYMOCloneable> SetCurrentValue { get; set; }
		public string Identifier { get; set; }

		internal IDYMOCloneable CloneOfCurrentValue
		{
			get
			{
				// Cloning keeps a stored snapshot unaffected by later edits to the live object; a
				// null value yields null.
				var tempValue = GetCurrentValue();
				if (tempValue != null)
					return (IDYMOCloneable) tempValue.Clone();

				return null;
			}
		}
	}
}
