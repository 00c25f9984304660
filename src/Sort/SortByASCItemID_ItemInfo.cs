using System.Collections.Generic;
using SelveLin;

namespace Sort
{
    /// <summary>
    /// Sorts items by ascending ID. Equal IDs compare as 0.
    /// </summary>
    public class SortByASCItemID_ItemInfo : IComparer<ItemInfo>
    {
        public int Compare(ItemInfo _x, ItemInfo _y)
        {
            int returnValue = 0;

            if (_x.ID > _y.ID)
            {
                returnValue = 1;
            }
            else if (_x.ID < _y.ID)
            {
                returnValue = -1;
            }

            return returnValue;
        }
    }
}
