/*
 * Immutable pairing of a TextFitMode with its display name. ToString returns the name, so a list
 * showing these objects displays the text.
 */
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
        public class TextFitModeInfo
        {
            private readonly TextFitMode _textFitMode;
            public TextFitMode TextFitMode { get { return _textFitMode; } }

            private readonly string _name;
            public string Name { get { return _name; } }
            
            public TextFitModeInfo(TextFitMode textFitMode, string name)
            {
                _textFitMode = textFitMode;
                _name = name;
            }

            public override string ToString()
            {
                return Name;
            }
        }
}
