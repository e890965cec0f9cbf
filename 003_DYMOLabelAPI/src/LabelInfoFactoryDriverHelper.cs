using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.LabelAPI.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Converts a list of labelInfo objects to labelInfo objects keeping the papers match by paper name against the provided driver name.
    /// This means only the matching papers of the specific driver will be included in the returned list.
    /// This is needed in order not to change the papers that were loaded from the api file when loading them with the collection and printing them
    /// And to expose only the matching papers that belong to the current driver name 
    /// </summary>
    internal static class LabelInfoFactoryDriverHelper
    {
        private static readonly object _insertLock = new object();
        
        /// <summary>
        /// Returns the cached list for this driver unless reloadCache is set; a fresh list is built
        /// and stored only when the driver has no entry yet.
        /// </summary>
        public static IList<ILabelInfo<IPaperInfo>> GetOrCreateLabelInfosForPrinter(this IDictionary<string, IList<ILabelInfo<IPaperInfo>>> labelInfoIndexByDriverName,
               IEnumerable<ILabelInfo<IPaperInfo>> allLabelInfos, string driverName, bool reloadCache = false)
        {
            if (!reloadCache && labelInfoIndexByDriverName.TryGetValue(driverName, out var cachedResult))
            {
                return cachedResult;
            }

            // Keys papers by name; ToDictionary throws if the driver reports two papers with the
            // same name.
            var availablePapers = PaperInfoFactory.GetPaperInfosForPrinter(driverName)
                                                  .ToDictionary(x => x.Name);


            // Each label info is cloned and pointed at the driver's own paper, so the shared
            // source objects keep their loaded papers; labels whose paper the driver lacks are
            // dropped.
            var result = allLabelInfos.Select(labelInfo => ForDriverName(labelInfo, availablePapers, driverName))
                                      .Where(x => x != null)
                                      .ToList();

            // The removal happens outside the lock, so a concurrent caller may see the old entry
            // gone before the new one is added.
            if (reloadCache && labelInfoIndexByDriverName.ContainsKey(driverName))
            {
                labelInfoIndexByDriverName.Remove(driverName);
            }

            // Using double-checked locking to ensure that the value is not added to the dictionary twice
            lock (_insertLock)
            {
                // If another thread stored a list first, it stays in the dictionary while this
                // call still returns its own list.
                if (!labelInfoIndexByDriverName.ContainsKey(driverName))
                {
                    labelInfoIndexByDriverName.Add(driverName, result);
                }
            }

            return result;
        }
        
        private static ILabelInfo<IPaperInfo> ForDriverName(this ILabelInfo<IPaperInfo> labelInfo, IReadOnlyDictionary<string, IPaperInfo> papersByName, string driverName)
        {
            // Paper names must match exactly; a label whose paper name is missing from the driver
            // yields null and is filtered out by the caller.
            if (!papersByName.TryGetValue(labelInfo.PaperInfo.Name, out var paperInfo))
            {
                // paper in labelInfo object is not available in the current driver
                return null;
            }

            var result = (ILabelInfo<IPaperInfo>)labelInfo.Clone();

            // Clones that do not implement ILabelInfoUpdate keep the original paper and driver
            // name.
            if (result is ILabelInfoUpdate updateObject)
            {
                updateObject.SetPaperInfo(paperInfo);
                updateObject.SetDriverName(driverName);
            }

            return result;
        }
    }
}
