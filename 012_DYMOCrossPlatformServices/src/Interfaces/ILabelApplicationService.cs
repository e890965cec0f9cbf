/*
 * The label application service covers all and allowable applications, the current and default
 * one, and those matching a given paper. Applications are wrapped in Lazy<T,TMetadata>, so callers
 * can filter by ILabelApplicationCapabilities without creating each application.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common;
using System;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    public interface ILabelApplicationService : IDYMOService
    {
        EnumerableCollection<Lazy<ILabelApplication, ILabelApplicationCapabilities>> AllLabelApplications { get; }

        EnumerableCollection<Lazy<ILabelApplication, ILabelApplicationCapabilities>> AllowableApplications { get; }

        Lazy<ILabelApplication, ILabelApplicationCapabilities> CurrentLabelApplication { get; set; }

        Lazy<ILabelApplication, ILabelApplicationCapabilities> DefaultLabelApplication { get; }

        EnumerableCollection<Lazy<ILabelApplication, ILabelApplicationCapabilities>> GetApplicationsForPaper(
            IPaperInfo paperInfo);

        /// <summary>
        /// Typed as object, so callers must cast it themselves.
        /// </summary>
        object CurrentManageContactViewModel { get; set; }
    }
}
