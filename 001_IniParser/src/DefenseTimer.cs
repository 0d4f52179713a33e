/*
 * Static deadline: Set stores now plus WaitTime, and IsEndTime turns true once game time has
 * passed it.
 */
using UnityEngine;

public class DefenseTimer
{
    public static void Set( float WaitTime )
    {
        EndTime = Time.time + WaitTime;
    }

    public static bool IsEndTime()
    {
        // The comparison is strict, so at exactly EndTime the result is still false.
        if( EndTime < Time.time) return true;

        return false;
    }
    private static float EndTime;
}
