/*
 * A named, non-generic list of Type objects, adding no members to List<Type>.
 */
using System;
using System.Collections.Generic;

namespace DYMO.WPFCommon.Controls
{
	public class TypeList : List<Type>
	{
	}
}
