/*
 * Compares tiles by the distance of their world X and Y position from the origin, with Z ignored,
 * and puts the farther tile first; equal distances return 0.
 */
using System.Collections;
using System.Collections.Generic;
using SelveLin;
using UnityEngine;

namespace Sort
{
    public class SortByASCNearest_Tile : IComparer<Tile>
    {
        public int Compare(Tile _x, Tile _y)
        {
            int returnValue = 0;
            Vector2 positionX = new Vector2(_x.transform.position.x, _x.transform.position.y);
            float distanceX = Vector2.Distance(Vector2.zero, positionX);
            Vector2 positionY = new Vector2(_y.transform.position.x, _y.transform.position.y);
            float distanceY = Vector2.Distance(Vector2.zero, positionY);

            // Example: tiles at (3,4) and (1,0) have distances 5 and 1, so the first tile sorts
            // ahead of the second.
            if (distanceX > distanceY)
            {//x항이 앞에 와야하니까
                returnValue = -1;
            }
            else if (distanceX < distanceY)
            {//x항이 뒤에 와야하니까
                returnValue = 1;
            }
            return returnValue;
        }
    }
}
