/*
 * Compares numeric strings by their integer value, smaller first, so "10" sorts after "9" rather
 * than before it as plain string order would.
 */
using System.Collections;
using System.Collections.Generic;
using SelveLin;
using UnityEngine;

namespace Sort
{
    public class SortByASCStageFile_string : IComparer<string>
    {
        public int Compare(string _x, string _y)
        {
            int returnValue = 0;
            // Text that is not an integer makes int.Parse throw.
            int stageFileX = int.Parse(_x);
            int stageFileY = int.Parse(_y);

            if (stageFileX > stageFileY)
            {//x항이 뒤에 와야하니까
                returnValue = 1;
            }
            else if (stageFileX < stageFileY)
            {//x항이 앞에 와야하니까
                returnValue = -1;
            }
            return returnValue;
        }
    }
}
