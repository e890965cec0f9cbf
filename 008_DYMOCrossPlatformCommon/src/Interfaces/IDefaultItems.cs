/*
 * Returns the default items as an enumerable of plain objects.
 */
using System;
using System.Collections.Generic;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IDefaultItems
	{
		IEnumerable< Object > GetDefaultItems();
	}
}
