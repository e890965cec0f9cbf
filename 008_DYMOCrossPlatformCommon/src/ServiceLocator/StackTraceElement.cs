/*
 * Holds stack frames and reports whether any frame is a constructor of a class implementing
 * IDYMOService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Common.ServiceLocator
{
	public class StackTraceElement
	{
		public StackTraceElement(Type callingClassType, MethodBase callingMethod)
		{
			throw new InvalidOperationException("A stacktrace element should only be created in debug mode");
		}

		public Type CallingClassType { get; private set; }

		public MethodBase Method { get; private set; }
	}

	public class StackTraceElementCollection : List<StackTraceElement>
	{
		public StackTraceElementCollection()
		{
			throw new InvalidOperationException("A stacktraceelementcollection should only be created in debug mode");
		}

		/// <summary>
		/// Scans every item without stopping early; a match needs both a constructor and the
		/// interface on the calling class, so a non-constructor method on a service class does not
		/// count.
		/// </summary>
		public bool ContainsServiceConstructorReference
		{
			get
			{
				var containsReference = false;
				foreach (var item in this)
				{
					if (item.Method.IsConstructor && item.CallingClassType.GetTypeInfo().ImplementedInterfaces.Contains(typeof(IDYMOService)))
					{
						containsReference = true;
					}
				}
				return containsReference;
			}
		}
	}
}
