using DYMO.LabelAPI.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Helper Class for Data Mapping
    /// </summary>
    public static class DataMappingHelper
    {
        /// <summary>
        /// Applies data row field values to label object, based on the field bindings
        /// </summary>
        /// <param name="label">DYMO label</param>
        /// <param name="dataTable">data table containing the data row</param>
        /// <param name="rowIndex">index of the data row</param>
        public static void ApplyMappings(ILabel<ILayoutManager> label, DataTable dataTable, int rowIndex)
        {
            // A null label is skipped; a null table is passed on to each mappable object.
            if (label == null) return;

            // Only objects that implement IDataMappable receive row data.
            foreach (IDataMappable labelObjectae in label.LayoutManager.LabelObjects.OfType<IDataMappable>())
            {
                labelObjectae.MapData(dataTable, rowIndex); 
            }
        }

       /// <summary>
        /// Constructs a clone of the given label for each row in the given data table with that row's data applied.
        /// If the data table is null or empty, the given label itself is returned.
        /// </summary>
        /// <param name="dataTable">Data table to query data from</param>
        /// <returns>A label with data applied</returns>
        public static IEnumerable<ILabel<ILayoutManager>> GetMappedLabels(ILabel<ILayoutManager> label, DataTable dataTable)
        {
            // constructs a list to contain the mapped labels
            List<ILabel<ILayoutManager>> mappedLabels = new List<ILabel<ILayoutManager>>();

            // Each row yields its own clone, so n rows give n labels and the source label stays
            // unchanged.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                // creates a label containing the data from the given data table
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    ILabel<ILayoutManager> clonedLabel = label.Clone() as ILabel<ILayoutManager>;
                    DataMappingHelper.ApplyMappings(clonedLabel, dataTable, i);

                    mappedLabels.Add(clonedLabel);
                }
            }
            else
            {
                // Returns the same instance, not a clone, so changes to the result affect the
                // caller's label.
                mappedLabels.Add(label);
            }

            return mappedLabels;
        }
    }
}
