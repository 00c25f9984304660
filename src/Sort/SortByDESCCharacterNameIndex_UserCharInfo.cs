/*
 * Compares user character entries by the index that CharacterUtility.ConvertCharacterNameToIndex
 * gives for each CharName, placing the lower index first; equal indices return 0.
 */
using System.Collections;
using System.Collections.Generic;
using SelveLin;
using UnityEngine;

namespace Sort
{
    public class SortByDESCCharacterNameIndex_UserCharInfo : IComparer<UserCharInfo>
    {
        public int Compare(UserCharInfo _x, UserCharInfo _y)
        {
            int returnValue = 0;
            int nameIndexX = CharacterUtility.ConvertCharacterNameToIndex(_x.CharName);
            int nameIndexY = CharacterUtility.ConvertCharacterNameToIndex(_y.CharName);

            // The larger index returns 1 and sorts later, so the result runs in ascending index
            // order.
            if (nameIndexX > nameIndexY)
            {//x항이 뒤에 와야하니까
                returnValue = 1;
            }
            else if (nameIndexX < nameIndexY)
            {//x항이 앞에 와야하니까
                returnValue = -1;
            }
            return returnValue;
        }
    }
}
