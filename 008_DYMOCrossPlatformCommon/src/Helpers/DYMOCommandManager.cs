/*
 * Gives one lazily created instance that obtains an ICommandManagerHelper from the service locator
 * and passes RequerySuggested subscriptions and invalidation requests on to it.
 */
using System;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Common.Helpers
{
	/// <summary>
	/// Asks the platform's ICommandManagerHelper to re-evaluate whether commands can execute.
	/// </summary>
	public class DYMOCommandManager
	{
		private static DYMOCommandManager _instance;
		private readonly ICommandManagerHelper _helper;

		private DYMOCommandManager()
		{
			_helper = ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<ICommandManagerHelper>();
		}

		public static DYMOCommandManager Instance
		{
			// The first access builds the instance, so the service locator must already be able to
			// supply the helper by then.
			get { return _instance ?? (_instance = new DYMOCommandManager()); }
		}

		/// <summary>
		/// Handlers live on the helper's event, not here.
		/// </summary>
		public event EventHandler RequerySuggested
		{
			add { _helper.RequerySuggested += value; }
			remove { _helper.RequerySuggested -= value; }
		}

		public void InvalidateRequerySuggested()
		{
			_helper.InvalidateRequerySuggested();
		}
	}
}
