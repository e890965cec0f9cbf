/*
 * Carries a string payload through the drag-and-drop helpers' IDragDropData contract.
 */
using System;
using System.Windows;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;

namespace DYMO.WPFCommon.AttachedProperties
{
    public class StringDragDropData : IDragDropData<String>
    {
        public String Data {get; set;}
    }
}
