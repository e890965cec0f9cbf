/*
 * Immutable named entry whose ToString returns the name that LinkedListCollection.GetItem compares
 * against.
 */
namespace DYMO.CALROREX
{
    public class LinkedListItem
    {
        private readonly string _objectName;

        public LinkedListItem(string objectName)
        {
            _objectName = objectName;
        }

        public override string ToString()
        {
            return _objectName;
        }
    }
}
