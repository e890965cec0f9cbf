/*
 * Attribute that exports a label application class under an interface and carries its capability
 * metadata. LabelApplicationService sorts the exported applications by Order, filters them by the
 * two paper-support flags and picks the one whose LabelApplicationName is "Simple" as the default.
 * AllowMultiple lets one class carry several exports.
 */
using System;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DYMOLabelApplicationExportAttribute : DYMOExportAttribute, ILabelApplicationCapabilities
	{
		/// <summary>
		/// templateKeyword falls back to "None" and supportsTemplates to true when omitted; all
		/// values are fixed after construction because the setters are protected.
		/// </summary>
		public DYMOLabelApplicationExportAttribute(Type exportedInterface, 
																							 string labelApplicationName, 
																							 Type resourceType, 
																							 bool supportsContinuous, 
																							 bool supportsDieCut,																					
																							 string icon,																					
																							 int order, 
																							 string templateKeyword = "None",
																							 bool supportsTemplates = true)
			: base(exportedInterface, false)
		{
			LabelApplicationName = labelApplicationName;
			SupportsContinuousPaper = supportsContinuous;
			SupportsDieCutPaper = supportsDieCut;
			TemplateKeyword = templateKeyword;
			Order = order;
			Icon = icon;
			SupportsTemplates = supportsTemplates;
			// The application name doubles as the resource key, and the display text is looked up
			// once, when the attribute is constructed.
			DisplayName = ResourceHelper.GetResourceLookup(resourceType, labelApplicationName);
		}

		public string LabelApplicationName
		{
			get; 
			protected set;
		}

		public string DisplayName
		{
			get;
			protected set;
		}

		#region ILabelApplicationCapabilities Members

		public bool SupportsContinuousPaper
		{
			get;
			protected set;
		}

		public bool SupportsDieCutPaper
		{
			get;
			protected set;
		}

		public bool SupportsTemplates
		{
			get;
			protected set;
		}

		public string TemplateKeyword
		{
			get; 
			protected set;
		}

		public string Icon
		{
			get; 
			protected set;
		}

		/// <summary>
		/// Lower values sort first in LabelApplicationService.AllLabelApplications.
		/// </summary>
		public int Order
		{
			get;
			protected set;
		}

		#endregion
	}
}
