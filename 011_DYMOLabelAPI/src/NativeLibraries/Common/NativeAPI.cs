/*
 * Enumerations for tape colours, text alignment, cut behaviour and image format. ETapeColor,
 * ECutOption and EImageFormat give explicit values, so their numbers stay fixed even if members
 * are reordered; ETapeAlignment counts implicitly from Center = 0.
 */
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Windows;

namespace DYMO.LabelAPI.NativeLibraries.Common
{
    public enum ETapeColor
    {
        BlackOnWhite = 0,
        BlackOnBlue = 1,
        BlackOnRed = 2,
        BlackOnSilver = 3,
        BlackOnYellow = 4,
        BlackOnGold = 5,
        BlackOnGreen = 6,
        BlackOnFluorescentGreen = 7,
        BlackOnFluorescentRed = 8,
        WhiteOnClear = 9,
        WhiteOnBlack = 10,
        BlueOnWhite = 11,
        RedOnWhite = 12,
    };

    public enum ETapeAlignment
    {
        Center,
        Left,
        Right
    };

    public enum ECutOption
    {
        coCut = 0,
        coChainMarks = 1,
        coDoNothing = 2
    }

    public enum EImageFormat
    {
        itBW = 0,
        itXRGB = 1,
        itRGB = 2
    };

}
