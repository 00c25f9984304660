/*
 * Compares runes by ID so that higher IDs come first; equal IDs return 0.
 */
using System.Collections;
using System.Collections.Generic;
using SelveLin;
using UnityEngine;

namespace Sort
{
    public class SortByDESCRuneID_RuneInfo : IComparer<RuneInfo>
    {
        public int Compare(RuneInfo _x, RuneInfo _y)
        {
            int returnValue = 0;
            
            // Example: IDs 7 and 3 return -1, so rune 7 sorts ahead of rune 3.
            if (_x.ID > _y.ID)
            {//x항이 앞에 와야하니까
                returnValue = -1;
            }
            else if(_x.ID < _y.ID)
            {//x항이 뒤에 와야하니까
                returnValue = 1;
            }

            return returnValue;
        }
    }
}
