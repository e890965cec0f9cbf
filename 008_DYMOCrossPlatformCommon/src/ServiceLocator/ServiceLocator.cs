/*
 * Holds a process-wide AssemblyCache and loads assemblies into it by name, trying the normal
 * loader first and then files next to the executing assembly. The first access of Instance builds
 * the cache, which loads the platform-specific assembly. It then adds three fixed assemblies in
 * order. The Create methods forward to the cache. CreateTypeFromInterface additionally refuses
 * service types, and CreateAssociatedClass picks an export by matching metadata against the
 * interfaces of a target object.
 */
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using System;
using System.IO;
using System.Reflection;

namespace DYMO.CrossPlatform.Common.ServiceLocator
{
    /// <summary>
    ///     Creates the exported types of the assemblies that are loaded during the DYMO.CrossPlatform
    ///     initialization.  Additional Assemblies may be loaded by using AddAssemblyToLocator.
    /// </summary>
    public class ServiceLocator
    {
        private static ServiceLocator _instance;

        private ServiceLocator()
        {
            AssemblyCache = new AssemblyCache();
            InitializeCache();
        }

        public static ServiceLocator Instance
        {
            // The instance is created on first access without locking.
            get { return _instance ?? (_instance = new ServiceLocator()); }
        }

        protected AssemblyCache AssemblyCache { get; set; }

        private void InitializeCache()
        {
            // The three names are added in order. An exception that escapes AddAssemblyToLocator
            // stops the remaining adds and is discarded. Export validation errors
            // (InvalidOperationException) are not caught and escape the constructor.
            try
            {
                AddAssemblyToLocator(CrossPlatformCommonAssembly);
                AddAssemblyToLocator(LabelAPIAssembly);
                AddAssemblyToLocator(LabelAPIPlatformAssembly);
            }
            catch (FileNotFoundException ex)
            {
                var message = ex.Message;
            }
            catch (ArgumentException ex)
            {
                var message = ex.Message;
               
            }
        }

        private void InitializeAssembly(Assembly ass)
        {
            AssemblyCache.Add(ass);
        }

        public void AddAssemblyToLocator(Assembly ass)
        {
            InitializeAssembly(ass);
        }

        /// <summary>
        /// Load failures by name are retried from files next to this assembly.
        /// </summary>
        public void AddAssemblyToLocator(string assemblyName)
        {
            var assemblyAssemblyName = new AssemblyName(assemblyName);
            try
            {
                var ass = Assembly.Load(assemblyAssemblyName);
                InitializeAssembly(ass);
            }
            catch (FileNotFoundException)
            {
                TryAgain(assemblyName);
            }
            catch (ArgumentException)
            {
                TryAgain(assemblyName);
            }
        }

        /// <summary>
        /// First tries name.dll with LoadFile. If that file is missing it recurses once with
        /// name.exe, and the .exe pass never recurses further.
        /// </summary>
        private void TryAgain(string assemblyName, bool useEXE = false)
        {
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string name = assemblyName + ".dll";
            if (useEXE)
            {
                name = assemblyName + ".exe";
            }
            var file = Path.Combine(path, name);

            bool exists = File.Exists(file);
            try
            {
                var platformSpecificAssy = Assembly.LoadFile(file);
                InitializeAssembly(platformSpecificAssy);
            }
            catch (FileNotFoundException)
            {
                if (!useEXE)
                    TryAgain(assemblyName, true);
            }
            //Weird Circumstance where this Assembly cannot be Loaded, but
            //once its loaded we can attempt to load again.
            catch (ReflectionTypeLoadException)
            {
                // On a ReflectionTypeLoadException the same file is loaded again with LoadFrom.
                var platformSpecificAssy = Assembly.LoadFrom(file);
                InitializeAssembly(platformSpecificAssy);
            }

            // Only the .dll pass reaches this last attempt. If neither file existed, this LoadFrom
            // of the .dll path throws FileNotFoundException to the caller.
            if (!IsAssemblyLoaded(assemblyName) && !useEXE)
            {
                var platformSpecificAssy = Assembly.LoadFrom(file);
                InitializeAssembly(platformSpecificAssy);
            }
        }

        /// <summary>
        /// Compares simple assembly names only, ignoring version and culture.
        /// </summary>
        public bool IsAssemblyLoaded(string name)
        {
            var found = false;
            foreach (Assembly ass in AssemblyCache)
            {
                if (ass.GetName().Name == name)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        public void AddAssemblyFrom(string assemblyName)
        {
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string name = assemblyName + ".dll";

            var file = Path.Combine(path, name);
            var platformSpecificAssy = Assembly.LoadFrom(file);
            InitializeAssembly(platformSpecificAssy);
        }

        public T CreateTypeFromInterface<T>()
        {
            T service = AssemblyCache.CreateTypeFromInterface<T>();
			// The instance is created, and cached if it is a singleton, before this check rejects
			// it.
			if (service is IDYMOService)
				throw new InvalidOperationException($"A service must be created using CreateServiceFromInterface: {typeof(T).FullName}");
            return service;
        }

        public Lazy<T> CreateServiceFromInterface<T>() where T : IDYMOService
        {
            CheckForServiceRestrictions();

            return AssemblyCache.CreateServiceFromInterface<T>();
        }

        private void CheckForServiceRestrictions()
        {
        }

        public T CreateType<T>()
        {
            return AssemblyCache.CreateType<T>();
        }

		public EnumerableCollection<Lazy<T>> CreateMany<T>()
		{
			return AssemblyCache.CreateMany<T>();
		}

		public EnumerableCollection<Lazy<T, TMetadata>> CreateMany<T, TMetadata>()
		{
			return AssemblyCache.CreateMany<T, TMetadata>();
		}


        /// <summary>
        /// Returns the first export of T whose metadata names an interface the target implements
        /// directly rather than only through another interface. Example: the target implements
        /// IChild : IParent; the export tagged IParent is skipped and the one tagged IChild is
        /// returned.
        /// </summary>
        public T CreateAssociatedClass<T, TMetadataType>(object target)
            where TMetadataType : IMetadataType
        {
            var baseClass = target.GetType();
            var implementedInterfaces = baseClass.GetTypeInfo().ImplementedInterfaces;

            // Collects the interfaces that the target's interfaces themselves extend; these count
            // as less specific matches.
            var inheritedInterfaces = new EnumerableCollection<Type>();
            foreach (var i in implementedInterfaces)
            {
                foreach (var ii in i.GetTypeInfo().ImplementedInterfaces)
                {
                    inheritedInterfaces.Add(ii);
                }
            }

            // Each matching Value creates the instance. An export with no metadata makes
            // pair.Metadata null and throws here.
            foreach (var pair in Instance.CreateMany<T, TMetadataType>())
            {
                if (inheritedInterfaces.Contains(pair.Metadata.MetadataType))
                {
                    continue;
                }

                if (implementedInterfaces.IndexOf(pair.Metadata.MetadataType) != -1)
                {
                    return pair.Value;
                }
            }
            throw new InvalidOperationException($"No associated class was found for {target.GetType().Name} with an interface of {typeof(T).Name}");
        }

        #region AttributedClass Names
        private string LabelAPIPlatformAssembly
        {
            get { return "DYMO.LabelAPI.PlatformSpecific"; }
        }

        private string LabelAPIAssembly
        {
            get { return "DYMO.LabelAPI"; }
        }

        private string CrossPlatformCommonAssembly
        {
            get { return "DYMO.CrossPlatform.Common"; }
        }
        #endregion

    }
}
