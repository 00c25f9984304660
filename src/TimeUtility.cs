/*
 * Converts between DateTime and whole seconds since the Unix epoch, so times can be held as ints.
 */
using UnityEngine;
using System;

public class TimeUtility
{
    public TimeUtility()
    {
        throw new UnityException("Static Class");
    }

    public static int ConvertDateTimeToInt(DateTime _dateTime)
    {
        int result = 0;
        // A tick is 100 ns, so dividing by 10,000,000 gives seconds and drops any fraction; one
        // minute gives 60.
        result = (int)(_dateTime.Subtract(new DateTime(1970, 1, 1)).Ticks / 10000000);
        return result;
    }

    public static DateTime ConvertIntToDateTime(int _timeTick)
    {
        DateTime result = new DateTime(1970, 1, 1).AddSeconds(_timeTick);
        return result;
    }
}
