using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

// The service locator resolves the class-attribute reader from this export before it scans any class.
[assembly: DYMOSystemExport(typeof(IClassAttributeReader<DYMOExportAttribute>), typeof(DYMO.CrossPlatform.Common.Mac.ClassAttributeReader), true)]
