// Stand-in for Time of Day's TOD_Sky, TOD_CycleParameters and TOD_Time: plain settings that hold what is set (no sky is drawn, no time runs).
using UnityEngine;

/// <summary>The date, hour and place the sky is drawn for.</summary>
public class TOD_CycleParameters
{
    public int Day;
    public int Month;
    public int Year;
    /// <summary>Hour of the day, fractional: 14.5 is half past two in the afternoon.</summary>
    public float Hour;
    public float Latitude;
    public float Longitude;
}

public class TOD_Sky : MonoBehaviour
{
    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
}

public class TOD_Time : MonoBehaviour
{
    public float DayLengthInMinutes;
    public bool ProgressDate;
    public bool ProgressMoonPhase;
}
