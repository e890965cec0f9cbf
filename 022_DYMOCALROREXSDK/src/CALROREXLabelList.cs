using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.SDK
{
    // Defines programming interface for accessing label list in CALROREX dispenser
    [Guid("7569CEFF-E013-4aa3-A9A9-D1E71E98DD16")]
    [ComVisible(false)]
    internal class CALROREXLabelList : IDLSLabelList
    {
        #region LabelTemplates property
        static private LabelTemplates _labelTemplates = null;
        public static LabelTemplates LabelTemplates
        {
            get
            {
                // The null check runs inside the type-wide lock, so only one thread creates and
                // loads the shared templates; the others wait and then reuse the same instance.
                lock (typeof(CALROREXLabelList))
                {
                    if (_labelTemplates == null)
                    {
                        _labelTemplates = new LabelTemplates();
                        _labelTemplates.Load(App.GetResourceStream("LabelTemplates/LabelTemplates.xml").Stream);
                    }

                    return _labelTemplates;
                }
            }
        }

        #endregion

        // Contains IDLSLabel objects
        private List<CALROREXLabel> _list = new List<CALROREXLabel>();

        /// <summary>
        /// Constructor
        /// </summary>
        public CALROREXLabelList()
        {
            // Each list gets its own label wrappers over the shared templates, in template order,
            // so an index here matches the template's position.
            foreach (TemplateInfo info in LabelTemplates)
            {
                _list.Add(new CALROREXLabel(info.LabelTemplate));
            }
        }

        #region IDLSLabelList members

        /// <summary>
        /// Number of labels in list
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Return the IDLSLabel object from the list if there is such an object, null otherwise
        /// </summary>
        /// <param name="index">Index of IDLSLabel object to return. In list range from 0 to Count - 1</param>
        /// <returns>IDLSLabel object if argument is valid, null otherwise</returns>
        public IDLSLabel Label(int index)
        {
            // An out-of-range index, negative included, yields null instead of throwing.
            if (index >= 0 && index < _list.Count)
            {
                return _list[index];
            }

            return null;
        }

        #endregion
    }
}
