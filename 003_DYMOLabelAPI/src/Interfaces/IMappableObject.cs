/*
 * Contract for an object bound to one data column, chosen from ColumnNames and refreshed by
 * UpdateMapping.
 */
using System.Collections;
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    public interface IMappableObject
    {
        IEnumerable<string> ColumnNames { get; }

        string MappedColumn { get; set; }

        void UpdateMapping();
    }
}
