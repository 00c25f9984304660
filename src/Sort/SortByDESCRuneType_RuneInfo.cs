/*
 * Compares runes by Type with the higher enum value first, and breaks ties by ID in ascending
 * order, so each type's group lists its runes from the lowest ID up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelveLin;
using UnityEngine;

namespace Sort
{
    public class SortByDESCRuneType_RuneInfo : IComparer<RuneInfo>
    {
        public int Compare(RuneInfo _x, RuneInfo _y)
        {
            int returnValue = 0;

            if (_x.Type > _y.Type)
            {//x항이 앞에 와야하니까
                returnValue = -1;
            }
            else if (_x.Type < _y.Type)
            {//x항이 뒤에 와야하니까
                returnValue = 1;
            }
            else if(_x.ID > _y.ID)
            {
                returnValue = 1;
            }
            else if(_x.ID < _y.ID)
            {
                returnValue = -1;
            }
            
            return returnValue;
        }
    }
}
