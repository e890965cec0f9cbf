/*
 * A single process-wide dictionary that maps each Type to one ILabelObject. The private
 * constructor forces every caller through Instance, which creates the dictionary on first read and
 * returns that same object afterwards.
 */
using DYMO.LabelAPI.Interfaces;
using System;
using System.Collections.Generic;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    public class DefaultObjectCache : Dictionary<Type, ILabelObject>
    {
        private DefaultObjectCache() { }

        static DefaultObjectCache _instance;
        public static DefaultObjectCache Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DefaultObjectCache();
                }

                return _instance;
            }
        }

    }
}
