using System.Collections.Generic;
using SelveLin;

namespace Sort
{
    /// <summary>
    /// Sorts ranking entries by descending score, so the list position + 1 is the rank. Equal
    /// scores compare as 0.
    /// </summary>
    public class SortByDESCHighScore_InfinityRankInfo : IComparer<InfinityRankInfo>
    {
        public int Compare(InfinityRankInfo _x, InfinityRankInfo _y)
        {
            int returnValue = 0;

            if (_x.Score > _y.Score)
            {
                returnValue = -1;
            }
            else if (_x.Score < _y.Score)
            {
                returnValue = 1;
            }

            return returnValue;
        }
    }
}
