/*
 * Wraps runtime label objects for the SDK. CALROREX7LabelType pairs a label type with an
 * orientation and builds a display name that appends the localized orientation text only when it
 * differs from the type's default orientation. CALROREX7Label holds the caller's die-cut label
 * together with a clone made at construction, which IsModified compares against. It also looks up
 * the matching label type by id and creates its CoPrintObjects on first use.
 */
using System;

using DYMO.CALROREX.Runtime;
using DYMO.Common;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
	#region CALROREX7LabelType Definition
	internal class CALROREX7LabelType
	{
		#region members

		private LabelType _labelType;
		#endregion

		#region methods
		/// <summary>
		/// For a type whose default orientation is portrait and a landscape request, the result is
		/// the type's friendly name, a comma and space, then the landscape text; when the
		/// orientation matches the default, the friendly name is returned alone.
		/// </summary>
		public static string GetUserFriendlyName(LabelType labelType, PaperOrientation orientation)
		{
			string iName = labelType.UserFriendlyName;
			if (labelType.LabelInfo.DefaultOrientation != orientation)
			{
				string iStr = GetOrientationString(orientation);
				if (!string.IsNullOrEmpty(iStr))
				{
                    iName += ", " + iStr;
				}
			}
			return iName;
		}

		#endregion

		#region properties
		public string UserFriendlyName
		{
			get
			{
                // The label type can be null when GetLabelType found no matching id, and then an
                // empty name is returned.
                if (_labelType != null)
                {
                    return GetUserFriendlyName(_labelType,_orientation);
                }
				return "";
			}
		}

        private PaperOrientation _orientation;
        public PaperOrientation Orientation
        {
            get 
            {
                return _orientation;
            }
        }

		public LabelType LabelType
		{
			get
			{
				return _labelType; 
			}
		}
		#endregion

		#region constructor

		public CALROREX7LabelType(LabelType labelType,PaperOrientation orientation)
		{
            _labelType = labelType;
            _orientation = orientation;
		}

        #endregion

        #region utility methods
        /// <summary>
        /// Every underscore is removed from the localized text, so "A_b_c" would become "Abc".
        /// </summary>
        public static string GetOrientationString(PaperOrientation orientation)
        {
            string iOrientationString = string.Empty;
            if (orientation == PaperOrientation.Landscape)
            {
                iOrientationString = MainWindowLoc.LandscapeOrientationMI_Header;
            }
            else
            {
                iOrientationString = MainWindowLoc.PortraitOrientationMI_Header;
            }
            int iIndex = iOrientationString.IndexOf('_');
            while (iIndex >= 0)
            {
                iOrientationString = iOrientationString.Remove(iIndex,1);
                iIndex = iOrientationString.IndexOf('_');
            }
            return iOrientationString;
        }
        #endregion
    }
	#endregion

	#region DYDLS7 Label Definition
	internal class CALROREX7Label
	{
		#region members
        private DieCutLabel _original;
		private DieCutLabel _label;
		private LabelType _labelType;
        private CoPrintObjects _printObjects;
		#endregion

		#region construction

		public CALROREX7Label(DieCutLabel label)
		{
            // The clone is the baseline that IsModified compares the live label against.
            _original = ((Label)label).Clone() as DieCutLabel;
			_label = label;
			_labelType = GetLabelType(label);
		}

		#endregion

		#region private methods

		/// <summary>
		/// Builds a fresh printer and label-type list on each call and returns the first type whose
		/// id matches the label's, or null when none does.
		/// </summary>
		private LabelType GetLabelType(DieCutLabel label)
		{
			DYMO.CALROREX.Printers iPrinters = new DYMO.CALROREX.Printers();
			DYMO.CALROREX.LabelTypes iLabelTypes = new DYMO.CALROREX.LabelTypes(iPrinters);
			foreach (LabelType iType in iLabelTypes.Types)
			{
				if (iType.LabelInfo.Info.Id == label.LabelInfo.Id)
				{
					return iType;
				}
			}
			return null;

		}
		#endregion

		public DieCutLabel Label
		{
			get
			{
				return _label;
			}
		}

		public CALROREX7LabelType CALROREX7LabelType
		{
			get
			{
                // A new wrapper is built on each get, so it reflects the label's current
                // orientation.
                return new CALROREX7LabelType(_labelType, _label.PaperOrientation);
			}
		}

        public bool IsModified
        {
            get
            {
                // Relies on DieCutLabel's Equals to compare the current label with the clone taken
                // at construction.
                return !_label.Equals(_original);
            }
        }

        public CoPrintObjects PrintObjects
        {
            get
            {
                // Created on the first access and reused on later ones.
                if (_printObjects == null)
                {
                    _printObjects = new CoPrintObjects(this);
                }
                return _printObjects;
            }
        }
    }

	#endregion


}
