/*
 * Gives an ObservableCollection of GridView columns its own non-generic type, adding no behaviour.
 */
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Collections.ObjectModel;

namespace DYMO.WPFCommon.Controls
{
    public class GridViewColumnObservableCollection : ObservableCollection<GridViewColumn>
    {
        public GridViewColumnObservableCollection()
        {
        }
    }
}
