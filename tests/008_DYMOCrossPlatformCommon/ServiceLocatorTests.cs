/*
 * Tests ServiceLocator.Instance, the shared locator, which is why the class joins the
 * ServiceLocator collection; xUnit does not run tests of one collection in parallel. The types
 * declared above the test class are exports for the locator to find once the test assembly is
 * added. The first test resolves platform types, a shared helper, a lazy locale service and a TCP
 * protocol picked by its metadata. The others cover two exports of one interface, which is an
 * error for a single lookup, and singletons that have to be the same object on every path.
 */
using System;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Shared.Communications;
using Xunit;

namespace Tests._008
{
	/// <summary>
	/// Two unrelated classes export this one interface, which makes a single lookup ambiguous.
	/// </summary>
	public interface ITwiceExported { }

	[DYMOExport(typeof(ITwiceExported))]
	public class FirstTwiceExported : ITwiceExported { }

	[DYMOExport(typeof(ITwiceExported))]
	public class SecondTwiceExported : ITwiceExported { }

	/// <summary>
	/// A service export, expected to resolve to one object whether asked for by class or through
	/// the service lazy.
	/// </summary>
	public interface ISingletonService : IDYMOService { }

	[DYMOServiceExport(typeof(ISingletonService))]
	public class SingletonService : ISingletonService { }

	public interface ISingletonExport { }

	/// <summary>
	/// The true flag marks this export as shared; the last test checks that a plain lookup and
	/// CreateMany with metadata give the same instance.
	/// </summary>
	[DYMOExport(typeof(ISingletonExport), true)]
	public class SingletonExport : ISingletonExport { }

	// The locator bootstraps from the Mac PlatformSpecific build beside DYMO.CrossPlatform.Common.dll.
	[Collection("ServiceLocator")]
	public class ServiceLocatorTests
	{
		[Fact]
		public void ResolvesExportsServicesAndMetadataFromThePlatformBuild()
		{
			var locator = ServiceLocator.Instance;

			var deviceInfo = locator.CreateTypeFromInterface<IDeviceInfo>();
			Assert.Equal("DYMO.CrossPlatform.Common.PlatformSpecific", deviceInfo.GetType().Assembly.GetName().Name);
			Assert.Equal(EOperatingSystem.MacOS, deviceInfo.OperatingSystem);
			// Assert.Same on two separate calls shows the file helper is one shared instance, not
			// a new one per call.
			Assert.Same(locator.CreateTypeFromInterface<IFileHelper>(), locator.CreateTypeFromInterface<IFileHelper>());
			// The bootstrap export is read twice (constructor and Add) and must stay one registration.
			Assert.NotNull(locator.CreateTypeFromInterface<IClassAttributeReader<DYMOExportAttribute>>());

			var locale = locator.CreateServiceFromInterface<ILocaleService>();
			Assert.Same(locale, locator.CreateServiceFromInterface<ILocaleService>());
			// The locale service starts from the test thread's current culture.
			Assert.Equal(System.Threading.Thread.CurrentThread.CurrentCulture, locale.Value.CurrentCulture);

			// Entries without metadata are skipped, and Single fails if no TCP protocol, or more
			// than one, is registered.
			var tcp = locator.CreateMany<ICommunicationsProtocol, ICommCapabilties>()
				.Single(c => c.Metadata != null && c.Metadata.CommunicationsMethod == ECommunicationMethods.TCP);
			Assert.IsType<TcpCommunications>(tcp.Value);
		}

		[Fact]
		public void TwoUnrelatedExportsOfOneInterfaceThrow()
		{
			var locator = ServiceLocator.Instance;
			// Adding the test assembly registers every export declared in this file, not only the
			// two used here.
			locator.AddAssemblyToLocator(typeof(ITwiceExported).Assembly);
			var error = Assert.Throws<InvalidOperationException>(() => locator.CreateTypeFromInterface<ITwiceExported>());
			Assert.Contains("several implementations", error.Message);
			// CreateMany does not fail on the ambiguity and returns both implementations.
			Assert.Equal(2, locator.CreateMany<ITwiceExported>().Count);
		}

		[Fact]
		public void AServiceLazyReturnsTheSharedSingleton()
		{
			var locator = ServiceLocator.Instance;
			locator.AddAssemblyToLocator(typeof(ISingletonService).Assembly);
			// The concrete-type lookup and the service lazy have to give the very same object.
			Assert.Same(locator.CreateType<SingletonService>(), locator.CreateServiceFromInterface<ISingletonService>().Value);
		}

		[Fact]
		public void CreateManyWithMetadataReturnsTheSharedSingleton()
		{
			var locator = ServiceLocator.Instance;
			locator.AddAssemblyToLocator(typeof(ISingletonExport).Assembly);
			Assert.Same(locator.CreateTypeFromInterface<ISingletonExport>(),
				locator.CreateMany<ISingletonExport, DYMOExportAttribute>().Single().Value);
		}
	}
}
