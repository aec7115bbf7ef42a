/*
 * Tracks attendance as a day count plus the day-of-year of the last attendance, allowing one
 * reward per day.
 */
using Newtonsoft.Json;
using System;

[Serializable]
public class UserEventData
{
    [JsonProperty("E1")] public  int    attendDay;
    [JsonProperty("E2")] public  int    attendLastDay;

    public bool IsAttendReward()
    {
        // Only DayOfYear is compared; the year is not.
        if (attendLastDay == AppManager.Instance.Now.DayOfYear)
        {
            return false;
        }

        return true;
    }

    public void SetAttendDay(int attend_day)
    {
        attendDay = attend_day;
        attendLastDay = AppManager.Instance.Now.DayOfYear;
    }
}
