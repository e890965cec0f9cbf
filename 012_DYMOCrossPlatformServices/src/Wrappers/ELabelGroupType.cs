/*
 * Lists three label group kinds, each tagged with a DisplayAttribute that names the ServiceLoc
 * type and a display key.
 */
namespace DYMO.CrossPlatform.Services.Wrappers
{
    using global::System;
    using global::System.Linq;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using global::System.IO;
    using global::DYMO.CrossPlatform.Common;
    using global::DYMO.CrossPlatform.Common.Attributes;
    using global::DYMO.CrossPlatform.Common.Interfaces;
    using global::DYMO.CrossPlatform.Services.Resources;
    using global::DYMO.CrossPlatform.Services.Interfaces;
    using global::DYMO.CrossPlatform.Services.ServiceImplementations;
    using global::DYMO.LabelAPI.Interfaces;
    using global::System.Collections;
    using global::System.Globalization;
    using global::DYMO.LabelAPI;
    using global::System.Xml.Serialization;
    using global::System.Runtime.Serialization;
    public enum ELabelGroupType
    {
        /// <summary>
        /// None is zero and so the default value, yet it carries the AllLabels key, not a key
        /// describing an empty group.
        /// </summary>
        [DYMO.CrossPlatform.Common.Attributes.DisplayAttribute(typeof(global::DYMO.CrossPlatform.Services.Resources.ServiceLoc), Name = "AllLabels")]
        None = 0,
        [DYMO.CrossPlatform.Common.Attributes.DisplayAttribute(typeof(global::DYMO.CrossPlatform.Services.Resources.ServiceLoc), Name = "DetectedLabels")]
        Detected = 1,
        /// <summary>
        /// PreferencesKeys.RecentLabels holds the same string RecentLabels, but it is a separate
        /// constant, so editing one leaves the other unchanged.
        /// </summary>
        [DYMO.CrossPlatform.Common.Attributes.DisplayAttribute(typeof(global::DYMO.CrossPlatform.Services.Resources.ServiceLoc), Name = "RecentLabels")]
        Recent = 2,
    }
}
