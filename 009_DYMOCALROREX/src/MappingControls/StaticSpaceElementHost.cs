using System.Windows;
using System.Windows.Controls;

namespace DYMO.CALROREX.MappingControls
{
}
