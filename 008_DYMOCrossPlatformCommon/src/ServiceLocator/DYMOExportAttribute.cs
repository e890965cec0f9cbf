using System;
using System.Linq;
using System.Reflection;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Enums;

namespace DYMO.CrossPlatform.Common.ServiceLocator
{
	/// <summary>
	/// AllowMultiple lets one class export several interfaces; Inherited = false keeps subclasses
	/// from picking up the export.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class DYMOExportAttribute : Attribute
	{
		public DYMOExportAttribute(Type exportedInterface, bool isSingleton = false)
		{
			this.ExportedInterface = exportedInterface;
			this.IsSingleton = isSingleton;
		}

		/// <summary>
		/// The interface that the class implements
		/// </summary>
		public Type ExportedInterface { get; private set; }

		/// <summary>
		/// True if the class should be created as a singleton
		/// </summary>
		public bool IsSingleton { get; private set; }

		/// <summary>
		/// Override the existing DYMOExport with a new one
		/// </summary>
		public bool Override { get; set; }
	}

	/// <summary>
	/// Inherited is left at its default of true here, unlike the base, so derived classes also
	/// carry this export.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DYMOServiceExportAttribute : DYMOExportAttribute
	{

		/// <summary>
		/// Service exports are always registered as singletons.
		/// </summary>
		public DYMOServiceExportAttribute(Type exportedInterface)
			: base(exportedInterface, true)
		{

		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DYMOLabelObjectFactoryExportAttribute : DYMOExportAttribute
	{
		/// <summary>
		/// Factory exports are always singletons.
		/// </summary>
		public DYMOLabelObjectFactoryExportAttribute(Type exportedInterface)
			: base(exportedInterface, true)
		{

		}
	}

	/// <summary>
	/// Applied to an assembly, not a class, so the implementing type must be given explicitly.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class DYMOSystemExportAttribute : DYMOExportAttribute
	{
		public DYMOSystemExportAttribute(Type exportedInterface, Type implementation, bool isSingleton = false)
			: base(exportedInterface, isSingleton)
		{
			this.Implementation = implementation;
		}

		/// <summary>
		/// The implementing class
		/// </summary>
		public Type Implementation { get; private set; }
	}

	/// <summary>
	/// With no AttributeUsage of its own, this and its subclasses keep the base rules: classes
	/// only, multiple, not inherited; never singleton.
	/// </summary>
	public class DYMOXMLRootExportAttribute : DYMOExportAttribute, IXMLCapabilities
	{
		/// <summary>
		/// the value of the xml root element should 
		/// match this value when deserializing
		/// 
		/// IXMLCapabilities implementation
		/// </summary>
		public string RootName { get; private set; }

		public DYMOXMLRootExportAttribute(Type exportedType, string rootName)
			: base(exportedType)
		{
			this.RootName = rootName;
		}
	}

	public class DYMOLayoutManagerExportAttribute : DYMOXMLRootExportAttribute, ILayoutManagerCapabilities
	{
		/// <summary>
		/// The layoutmanager implementation type
		/// 
		/// ILayoutManagerCapabilities implementation
		/// </summary>
		public Type ManagerType { get; private set; }

		public DYMOLayoutManagerExportAttribute(Type exportedType, string rootName,
			Type managerType)
			: base(exportedType, rootName)
		{
			this.ManagerType = managerType;
		}
	}

	public class DYMOLabelObjectExportAttribute : DYMOXMLRootExportAttribute, ILabelObjectCapabilities
	{
		/// <summary>
		/// the human readable version of the labelobject
		/// 
		/// ILabelObjectCapabilities implementation
		/// </summary>
		public string DisplayName { get; private set; }

		/// <summary>
		/// the type of the labelobject
		/// 
		/// ILabelObjectCapabilities implementation
		/// </summary>
		public Type LabelObjectType { get; private set; }

		/// <summary>
		/// icon name is posix filename for tail of image file path to uniquely identify object icon.
		/// 
		/// ILabelObjectCapabilities implementation
		/// </summary>
		public string IconName { get; private set; }

		/// <summary>
		/// Inidcates the order in which this object type will be added 
		/// to the list of available label objects.
		/// 
		/// ILabelObjectCapabilities implementation
		/// </summary>
		public int OrderIndex { get; private set; }


		/// <summary>
		/// OrderIndex stays 0 with this constructor.
		/// </summary>
		public DYMOLabelObjectExportAttribute(Type exportedType,
			string rootName, Type labelObjectType,
			string displayName, string iconName)
			: base(exportedType, rootName)
		{
			this.LabelObjectType = labelObjectType;
			this.DisplayName = displayName;
			this.IconName = iconName;
		}

		public DYMOLabelObjectExportAttribute(Type exportedType,
			string rootName, Type labelObjectType, Type resFile, string resourceName,
			string iconName, int orderIndex=0)
			: base(exportedType, rootName)
		{
			this.LabelObjectType = labelObjectType;
			// Looked up once, when the attribute instance is created by reflection.
			this.DisplayName = ResourceHelper.GetResourceLookup(resFile, resourceName);
			this.IconName = iconName;
			this.OrderIndex = orderIndex;
		}


		public override string ToString()
		{
			return LabelObjectType.ToString();
		}
	}

	public class DYMOBrushExportAttribute : DYMOXMLRootExportAttribute, IBrushCapabilities
	{
		/// <summary>
		/// the Brushes Type to create to recieve XML data from
		/// the XMLRoot
		/// 
		/// IBrushCapabilities implementation
		/// </summary>
		public Type BrushType { get; private set; }

		public DYMOBrushExportAttribute(Type exportedType, string rootName,
			Type brushType)
			: base(exportedType, rootName)
		{
			this.BrushType = brushType;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DYMOExportWithMetadataAttribute : DYMOExportAttribute, IMetadataType
	{

		/// <summary>
		/// Metadata exports are never singletons.
		/// </summary>
		public DYMOExportWithMetadataAttribute(Type exportedInterface, Type metaDataType)
			: base(exportedInterface, false)
		{
			this.MetadataType = metaDataType;
		}

		/// <summary>
		/// The classtype of the associated metadata
		/// 
		/// IMetadataType
		/// </summary>
		public Type MetadataType { get; private set; }

	}

	/// <summary>
	/// A class may carry only one communications export.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class DYMOCommunicationsExportAttribute : DYMOExportAttribute, ICommCapabilties
	{

		public DYMOCommunicationsExportAttribute(Type exportedInterface, ECommunicationMethods communicationsMethod)
			: base(exportedInterface, false)
		{
			this.CommunicationsMethod = communicationsMethod;
		}

		/// <summary>
		/// The type of communications implemented
		/// </summary>
		public ECommunicationMethods CommunicationsMethod
		{
			get;
			private set;
		}
	}
}
