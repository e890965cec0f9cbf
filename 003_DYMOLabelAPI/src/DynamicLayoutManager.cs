using System;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// A Layout Manager that allows label objects to be dynamically layed out
    /// </summary>
    [DYMOLayoutManagerExport(typeof(ILayoutManager), "DynamicLayoutManager", typeof(IDynamicLayoutManager))]
    internal class DynamicLayoutManager : BaseDynamicLayoutManager, IDYMOCloneable, IDynamicLayoutManager
    {
        /// <summary>
        /// Create a new dynamic layout manager
        /// </summary>
        public DynamicLayoutManager() : base()
        {
            // A fixed-length label: objects are placed freely within a constant area.
            LengthBehavior = ELabelLengthBehavior.FixedLength;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // CloneHelper copies the state onto the new manager.
            DynamicLayoutManager result = new DynamicLayoutManager();
            CloneHelper(result);
            return result;
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool retVal = false;

            // Equality also requires the exact type, so managers of other layout types are never
            // equal to this one.
            DynamicLayoutManager lm = obj as DynamicLayoutManager;
            if (lm != null)
            {
                retVal = base.Equals(obj);
            }

            return retVal;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
