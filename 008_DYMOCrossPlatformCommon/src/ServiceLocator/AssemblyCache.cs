/*
 * Discovers exported implementations in loaded assemblies and creates instances of them on
 * request. Each added assembly is scanned for assembly-level system exports and, once the class
 * attribute reader exists, for class-level export attributes. Both kinds become ExportedClass
 * entries in two maps: one keyed by interface, one keyed by implementation type. The Create
 * methods resolve a requested type through those maps. They instantiate it with its parameterless
 * constructor, and singleton exports are kept in a shared instance cache. The constructor must
 * load the platform-specific assembly first, because the reader that interprets class attributes
 * is itself one of that assembly's system exports.
 */
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DYMO.CrossPlatform.Common.ServiceLocator
{
    /// <summary>
    ///     Sits inside of the ServiceLocator and is the container of the Export/Import data.
    ///     The Create methods use this data to create types in our apps.
    /// </summary>
    public class AssemblyCache : List<Assembly>
    {
        /// <summary>
        /// Stays null if the platform-specific assembly fails to load; GetClassAttributes then
        /// skips every assembly, so only assembly-level exports are ever registered.
        /// </summary>
        private readonly IClassAttributeReader<DYMOExportAttribute> _classAttributeReader;

        // Passed an Interface, return the Type that implements that interface
        private readonly Dictionary<Type, List<ExportedClass>> _assemblyExportInterfaceMap =
            new Dictionary<Type, List<ExportedClass>>();

        // Passed a Type, return the corresponding Export Attribute
        private readonly Dictionary<Type, ExportedClass> _assemblyExportedClassMap =
            new Dictionary<Type, ExportedClass>();

        /// <summary>
        /// Keyed by implementation type, not interface, so one singleton is shared by CreateType,
        /// CreateTypeFromInterface, CreateServiceFromInterface and the lazies from both CreateMany overloads.
        /// </summary>
        private readonly Dictionary<Type, object> _singletonInstances = new Dictionary<Type, object>();

        /// <summary>
        /// Holds one Lazy&lt;T&gt; per service interface, so repeated CreateServiceFromInterface
        /// calls for the same interface return the same Lazy object.
        /// </summary>
        private readonly Dictionary<Type, object> _serviceLazys = new Dictionary<Type, object>();
        /// <summary>
        /// The steps run in a fixed order: register the system exports, resolve the reader from
        /// those exports, then Add the assembly. Add scans the assembly again now that the reader
        /// exists, which picks up its class-level exports and resource dictionaries.
        /// </summary>
        public AssemblyCache()
        {
            // Define the assembly name to be loaded
            const string assName = "DYMO.CrossPlatform.Common.PlatformSpecific";
            var assemblyName = new AssemblyName(assName);
            try
            {
                var platformSpecificAssy = Assembly.Load(assemblyName);

				GetAssemblyAttributes<DYMOSystemExportAttribute>(platformSpecificAssy);
				// Resolves through the interface map filled one line earlier, before the assembly
				// is in the list; it throws if the assembly exported no single implementation of
				// the reader interface.
				_classAttributeReader = this.CreateTypeFromInterface<IClassAttributeReader<DYMOExportAttribute>>();
                Add(platformSpecificAssy);                
            }
            catch (FileNotFoundException e)
            {
                // Fallback when the assembly cannot be found by name: it loads the .dll directly
                // from the application base directory.
                try
                {
                    var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assName + ".dll");
                    var platformSpecificAssy = Assembly.LoadFile(file);

                    GetAssemblyAttributes<DYMOSystemExportAttribute>(platformSpecificAssy);
                    _classAttributeReader = this.CreateTypeFromInterface<IClassAttributeReader<DYMOExportAttribute>>();
                    Add(platformSpecificAssy);
                }
                catch
                {
                    // Any failure of the fallback is swallowed and the original
                    // FileNotFoundException is logged, leaving the cache without the
                    // platform-specific assembly or a reader.
                    DYMOLog.Error(e);
                }
            }
        }

        /// <summary>
        /// Hides List.Add, so only calls made through an AssemblyCache reference scan the assembly.
        /// An assembly already in the list is ignored, so scanning and resource initialization
        /// happen once per assembly.
        /// </summary>
        public new void Add(Assembly assembly)
        {
            if (Contains(assembly))
                return;
            GetAssemblyAttributes<DYMOSystemExportAttribute>(assembly);
            GetClassAttributes(assembly);
            GetDataTemplates(assembly);
            base.Add(assembly);
        }

        /// <summary>
        /// Instantiates each type that implements IDYMOResourceDictionary through its parameterless
        /// constructor and calls Initialize on it at once; this runs every time a new assembly is
        /// added.
        /// </summary>
        private void GetDataTemplates(Assembly assembly)
        {
            foreach (var type in assembly.DefinedTypes)
            {
                if (type.ImplementedInterfaces.Contains(typeof(IDYMOResourceDictionary)))
                {
                    (Activator.CreateInstance(type.AsType()) as IDYMOResourceDictionary)?.Initialize();
                }
            }
        }

        private void GetClassAttributes(Assembly assembly)
        {
            if (_classAttributeReader == null)
                return;

            foreach (var type in assembly.DefinedTypes)
            {
                // Types with no custom attributes at all are skipped before asking the reader,
                // which returns null when no export attribute applies.
                if (type.CustomAttributes.Count() > 0)
				{
					DYMOExportAttribute export = _classAttributeReader.GetAttribute(type.AsType());
                    if (export != null)
                    {
                        var expClass = new ExportedClass(export.ExportedInterface, type.AsType(), export.IsSingleton,
                                                    export.Override);
                        AddExportedClass(expClass, assembly);
                    }
                }
            }
        }

        private void GetAssemblyAttributes<T>(Assembly assembly) where T : DYMOSystemExportAttribute
        {
            var attrs = assembly.GetCustomAttributes(typeof(T));
            foreach (T attr in attrs.Cast<T>())
            {
                AddExportedClass(attr, assembly);
            }
        }

        private void AddExportedClass(DYMOSystemExportAttribute attr, Assembly assembly)
        {
            var exp = new ExportedClass(attr.ExportedInterface, attr.Implementation, attr.IsSingleton, attr.Override);
            AddExportedClass(exp, assembly);
        }

        /// <summary>
        /// The implementation map is simply overwritten, so the last registration of a type wins
        /// there. The interface map goes through the override rules whenever the interface already
        /// has entries.
        /// </summary>
        private void AddExportedClass(ExportedClass exp, Assembly assembly)
        {
            // Throws when the implementation cannot be found in the assembly that declared it, or
            // when it is abstract or an interface; the assembly is then never added to the list.
            if (VerifyAssemblyExport(exp, assembly))
            {
                _assemblyExportedClassMap[exp.Implementation] = exp;
                if (_assemblyExportInterfaceMap.ContainsKey(exp.ExportedInterface))
                {
                    //This can be less restrictive and the UI layer could direct otherwise
                    //For now, for our sanity, lets be more restrtive
                    AddAndVerifyMoreDerived(exp);
                }
                else
                    _assemblyExportInterfaceMap.Add(exp.ExportedInterface, new List<ExportedClass> { exp });
            }
            else
                throw new InvalidOperationException($"The class {exp.Implementation.Name} does not exist in assembly {assembly.FullName}");
        }

        /// <summary>
        /// Decides whether the new export joins, replaces or is rejected by the existing exports of
        /// the same interface. Example: Base (Override false) is registered, then Derived : Base
        /// with Override true; the second branch marks Base for removal and Derived is added. If
        /// Derived had Override false, no branch matches, both stay, and a later single-instance
        /// request for that interface throws "several implementations".
        /// </summary>
        private void AddAndVerifyMoreDerived(ExportedClass newClass)
        {
            var destroyMapping = new List<ExportedClass>();
            var addMapping = new List<ExportedClass>();

            bool addNew = true;
            foreach (var exportedPair in _assemblyExportInterfaceMap[newClass.ExportedInterface])
            {
                var existingTypeInfo = exportedPair.Implementation.GetTypeInfo();
                var newTypeInfo = newClass.Implementation.GetTypeInfo();

                // The same class registered again (the platform-specific assembly's system exports
                // are read in the constructor and again in Add) stays one entry.
                // The subclass checks come first, so a derived override beats its base. The plain
                // Override-flag checks only apply to unrelated types.
                if (existingTypeInfo == newTypeInfo)
                {
                    addNew = false;
                }
                else if (newTypeInfo.IsSubclassOf(existingTypeInfo.AsType()) && newClass.Override == true)
                {
                    destroyMapping.Add(exportedPair);
                }
                else if (existingTypeInfo.IsSubclassOf(newTypeInfo.AsType()) && exportedPair.Override == true)
                {
                    addNew = false;
                }
                else if (newClass.Override && !exportedPair.Override)
                {
                    destroyMapping.Add(exportedPair);
                }
                else if (!newClass.Override && exportedPair.Override)
                {
                    addNew = false;
                }
            }
            if (addNew) addMapping.Add(newClass);

            // Removals and additions are collected first and applied after the loop because the
            // list being enumerated cannot be modified inside it.
            foreach (var destroy in destroyMapping)
            {
                _assemblyExportInterfaceMap[newClass.ExportedInterface].Remove(destroy);
            }

            foreach(var add in addMapping)
            {
                _assemblyExportInterfaceMap[newClass.ExportedInterface].Add(add);
            }
        }

        /// <summary>
        /// Looks the implementation up by full name inside the given assembly. An ArgumentException
        /// from that lookup is treated as not found, so the result is false rather than an
        /// exception.
        /// </summary>
        private bool VerifyAssemblyExport(ExportedClass pair, Assembly assembly)
        {
            var isValid = false;
            try
            {
                var type = assembly.GetType(pair.Implementation.FullName);
                if (type != null)
                {
                    var typeInfo = type.GetTypeInfo();
                    if (!typeInfo.IsAbstract && !typeInfo.IsInterface)
                    {
                        isValid = true;
                    }
                }
            }
            catch (ArgumentException)
            {
            }
            return isValid;
        }

        public T CreateType<T>()
        {
            return CreateType<T>(false);
        }

        public T CreateTypeFromInterface<T>()
        {
            return CreateType<T>(true);
        }

        /// <summary>
        /// A service must be requested by interface and exported as a singleton. The returned Lazy
        /// creates the instance through CreateType, so it shares the singleton cache with the other
        /// Create methods.
        /// </summary>
        public Lazy<T> CreateServiceFromInterface<T>() where T : IDYMOService
        {
            if (!typeof(T).GetTypeInfo().IsInterface)
                throw new NotImplementedException();

            ExportedClass exportedClass = GetExportedClassFromInterfacesMap<T>();
            if (!exportedClass.IsSingleton)
                throw new InvalidOperationException($"All Services must be Singletons!: {typeof(T).FullName}");

            if (_serviceLazys.ContainsKey(exportedClass.ExportedInterface))
                return _serviceLazys[exportedClass.ExportedInterface] as Lazy<T>;

            // The instance is built on first access of Value, not here, so a missing constructor
            // or a failing cast shows up at that later point.
            var myLazy = new Lazy<T>(() => CreateType<T>(true));
            _serviceLazys[exportedClass.ExportedInterface] = myLazy;
            return myLazy;
        }

        private T CreateType<T>(bool isInterface)
        {
            var typeInfo = typeof(T).GetTypeInfo();
            bool type = typeInfo.IsInterface;

            // The flag must agree with T: CreateType needs a concrete type and
            // CreateTypeFromInterface needs an interface, otherwise NotImplementedException is
            // thrown.
            if ((isInterface && !type) || (!isInterface && type))
                throw new NotImplementedException();

            ExportedClass exportedClass;
            if (isInterface)
            {
                exportedClass = GetExportedClassFromInterfacesMap<T>();
            }
            else
            {
                // A concrete type resolves only if it was itself registered as an implementation;
                // requesting a base class of an exported type finds nothing and throws.
                _assemblyExportedClassMap.TryGetValue(typeof(T), out exportedClass);
                if (exportedClass == null)
                    throw new InvalidOperationException($"AssemblyCache.CreateType<T> found no instances for {typeof(T).FullName}");
            }

            //SINGLETON
            if (exportedClass.IsSingleton)
            {
                // Singletons are looked up by implementation type, so requesting the same
                // singleton by interface and by concrete type yields one shared object.
                if (_singletonInstances.ContainsKey(exportedClass.Implementation))
                {
                    return (T)_singletonInstances[exportedClass.Implementation];
                }

                T singleton = exportedClass.CreateType<T>();
                _singletonInstances[exportedClass.Implementation] = singleton;
                return singleton;
            }

            return exportedClass.CreateType<T>();
        }

        private ExportedClass GetExportedClassFromInterfacesMap<I>()
        {
            if (!_assemblyExportInterfaceMap.ContainsKey(typeof(I)))
                throw new InvalidOperationException($"The service Locator could not find the exported interface {typeof(I).FullName}.  The assembly containing the class was probably not Added to the locator");

            // Exactly one surviving export is required; an interface left with several
            // implementations by the override rules throws here instead of choosing one.
            return _assemblyExportInterfaceMap[typeof(I)].Count > 1 ? throw new InvalidOperationException(String.Format("Was found several implementations for {0}", typeof(I).FullName)) :
                                                                      _assemblyExportInterfaceMap[typeof(I)][0];
        }

        /// <summary>
        /// Returns one Lazy per export without creating anything. The dictionary indexer throws
        /// KeyNotFoundException when the interface was never exported.
        /// </summary>
        public EnumerableCollection<Lazy<T>> CreateMany<T>()
        {
            if (!typeof(T).GetTypeInfo().IsInterface)
            {
                throw new NotImplementedException(string.Format("ServiceLocator.CreateMany was expecting an interface type not {0}", typeof(T).FullName));
            }

            var eColl = new EnumerableCollection<Lazy<T>>();
            foreach (ExportedClass exp in _assemblyExportInterfaceMap[typeof(T)])
            {
                // Copied into a local so each lambda keeps its own implementation type.
                Type tImplementation = exp.Implementation;
                eColl.Add(new Lazy<T>(() =>
                {
                    if (exp.IsSingleton)
                    {
                        if (!_singletonInstances.ContainsKey(tImplementation))
                        {
                            _singletonInstances[tImplementation] = exp.CreateType<T>();
                        }
                        return (T)_singletonInstances[tImplementation];
                    }
                    else
                    {
                        return exp.CreateType<T>();
                    }
                }));
            }
            return eColl;
        }

        /// <summary>
        /// Works like CreateMany&lt;T&gt; but pairs each Lazy with metadata.
        /// </summary>
        public EnumerableCollection<Lazy<T, TMetadata>> CreateMany<T, TMetadata>()
        {
            if (!typeof(T).GetTypeInfo().IsInterface)
            {
                throw new NotImplementedException(string.Format("ServiceLocator.CreateMany was expecting an interface type not {0}", typeof(T).FullName));
            }


            var eColl = new EnumerableCollection<Lazy<T, TMetadata>>();

            foreach (ExportedClass exp in _assemblyExportInterfaceMap[typeof(T)])
            {
                // Singleton exports share the instance cache, as in CreateMany<T>.
                Func<T> create = () =>
                {
                    if (exp.IsSingleton && !_singletonInstances.ContainsKey(exp.Implementation))
                        _singletonInstances[exp.Implementation] = exp.CreateType<T>();
                    return exp.IsSingleton ? (T)_singletonInstances[exp.Implementation] : exp.CreateType<T>();
                };
                // The metadata is read from the implementation's DYMOExportAttribute by
                // reflection, not through the attribute reader. Exports registered only at
                // assembly level carry no such attribute and get default(TMetadata), which is null
                // for reference types.
                var attrib = exp.Implementation.GetTypeInfo().GetCustomAttribute<DYMOExportAttribute>();
                if (attrib is TMetadata)
                {
                    // Routed through object because C# does not allow a direct cast from
                    // DYMOExportAttribute to an unconstrained generic type parameter.
                    object attribObject = attrib;
                    eColl.Add(new Lazy<T, TMetadata>(create, (TMetadata)attribObject));
                }
                else
                {
                    eColl.Add(new Lazy<T, TMetadata>(create, default(TMetadata)));
                }
            }

            return eColl;
        }

        /// <summary>
        /// Holds one export: an interface, its implementing type, and the singleton and override
        /// flags used by the registration rules.
        /// </summary>
        private class ExportedClass
        {
            public ExportedClass(Type exportedInterface, Type implementation) : this(exportedInterface, implementation,
                                                                                     false)
            {
            }

            public ExportedClass(Type exportedInterface, Type implementation, bool isSingleton)
                : this(exportedInterface, implementation, isSingleton, false)
            {
            }

            public ExportedClass(Type exportedInterface, Type implementation, bool isSingleton, bool isOverride)
            {
                ExportedInterface = exportedInterface;
                Implementation = implementation;
                IsSingleton = isSingleton;
                Override = isOverride;
            }

            public bool Override { get; set; }

            public Type Implementation { get; set; }

            public Type ExportedInterface { get; set; }

            public bool IsSingleton { get; set; }

            public T CreateType<T>()
            {
                // Requires a public parameterless constructor; the cast throws
                // InvalidCastException if the implementation does not actually implement T.
                return (T)Activator.CreateInstance(Implementation);
            }
        }
    }
}
