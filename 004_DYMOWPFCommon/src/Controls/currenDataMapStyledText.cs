/*
 * Holds a StyledText, a second mapped StyledText and a DataMappingList in one object. The
 * parameterless constructor supplies a new StyledText and a new DataMappingList.
 * DataMappingStyledText is set only by the three-argument constructor and otherwise stays null.
 */
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.WPFCommon.Controls {
    public class currenDataMapStyledText {
        public StyledText styledText {
            get;
            set;
        }
        public StyledText DataMappingStyledText {
            get;
            set;
        }

        public DataMappingList datamapitems {
            get;
            set;
        }

        public currenDataMapStyledText() : this(new StyledText(), new DataMappingList()) {
        }

        public currenDataMapStyledText(StyledText _styledText, DataMappingList _datamapitems) {
            styledText = _styledText;
            datamapitems = _datamapitems;
        }

        /// <summary>
        /// Chains to the two-argument constructor, then sets the mapped text.
        /// </summary>
        public currenDataMapStyledText(StyledText _styledText, StyledText _MappedstyledText, DataMappingList _datamapitems) : this(_styledText, _datamapitems) {
            DataMappingStyledText = _MappedstyledText;
        }
    }
}
