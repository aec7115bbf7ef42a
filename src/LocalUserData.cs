/*
 * Keeps a player's main-mission progress by category, along with the app's total running time.
 * UserMainMissionData holds one CMainMissionData per category and keeps that set matched to
 * DataManager's mission table through SyncMainMission. It passes count updates, reward claims and
 * queries on to the matching entry, and returns false or 0 for an unknown category. Each
 * CMainMissionData keeps one running count and an ordered mission list. A mission is marked
 * complete once the count reaches its descCount, and marked rewarded when GetReward is called. The
 * short JsonProperty names are the serialized keys.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserMainMissionData
{
    [JsonProperty("M2")]
    public long _appRunningDayTime = 0;
    [JsonProperty("M3")]
    public float _appRunningTime = 0;

    [JsonProperty("M1")]
    public Dictionary<int, CMainMissionData> missionData = new Dictionary<int, CMainMissionData>();

    public UserMainMissionData()
    {
    }

    public void SetAppRunningDayTime(long tick)
    {
        _appRunningDayTime = tick;
    }

    public void SetAppRunningTime()
    {
        float temp_time = Time.time - AppManager.Instance.AppRunningTime;
        AppManager.Instance.AppRunningTime = Time.time;
        _appRunningTime += temp_time;
        // Sends whole minutes to category 7 as a total, not a step; for example, 150 accumulated
        // seconds gives (int)(150/60) = 2.
        UpdateTotalCount(7, (int)(_appRunningTime / 60));
    }

    /// <summary>
    /// Makes missionData's keys match DataManager.MissionData. It builds an entry for each category
    /// that is new, and drops each category that is gone; entries already present keep their
    /// counts.
    /// </summary>
    public void SyncMainMission()
    {
        //dic MissionData 기반으로 missionData와 동일하게 싱크
        //신규 추가
        //없는 category는 missionData 기반으로 missionData 추가
        if (DataManager.Instance.MissionData.Count > 0)
        {
            var category = DataManager.Instance.MissionData.Keys.GetEnumerator();
            while (category.MoveNext())
            {
                var key_id = category.Current;
                if (!missionData.ContainsKey(key_id))
                {
                    var c_data = new CMainMissionData();
                    c_data.SetMissionData(key_id, 
                        DataManager.Instance.GetCategoryData(key_id));
                    missionData.Add(key_id, c_data);
                }
            }
        }
        //삭제
        //count가 크면 내부에서 missionData없애기
        var log_category = missionData.Keys.GetEnumerator();
        // Keys are collected first and removed afterwards, since removing from a dictionary while
        // enumerating its keys throws.
        List<int> del_mission = new List<int>();
        while (log_category.MoveNext())
        {
            var key_id = log_category.Current;
            if(!DataManager.Instance.MissionData.ContainsKey(key_id))
            {
                del_mission.Add(key_id);
            }
        }

        //현재 있는 내역 지우기
        for (int idx = 0 ; idx < del_mission.Count; ++idx)
        {
            if (missionData.ContainsKey(del_mission[idx]))
                missionData.Remove(del_mission[idx]);

        }
    }
    [JsonIgnore]
    public Dictionary<int, CMainMissionData> MissionData
    {
        get => missionData;
    }

    /// <summary>
    /// Adds to the category's count; an unknown category changes nothing and returns false.
    /// </summary>
    public bool UpdateCount(int category, int count = 1)
    {
        if (missionData.ContainsKey(category))
        {
            missionData[category].UpdateCount(count);
            return true;
        }

        return false;
    }
    /// <summary>
    /// Replaces the category's count with the given total instead of adding to it.
    /// </summary>
    public bool UpdateTotalCount(int category, int count)
    {
        if (missionData.ContainsKey(category))
        {
            missionData[category].UpdateTotalCount(count);
            return true;
        }

        return false;
    }

    public bool InitCount(int category)
    {
        if (missionData.ContainsKey(category))
        {
            missionData[category].InitCount();
            return true;
        }

        return false;
    }

    public int GetCurrentCount(int category)
    {
        if (missionData.ContainsKey(category))
        {
            return missionData[category].count;
        }

        return 0;
    }

    public int GetReward(int category, int id)
    {
        if (missionData.ContainsKey(category))
        {
            return missionData[category].GetReward(id);
        }

        return 0;
    }

    /// <summary>
    /// Counts, across all categories, missions whose descCount has been reached but that have not
    /// yet been rewarded.
    /// </summary>
    public int CheckCanReward()
    {
        int record = 0;
        var it = MissionData.Values.GetEnumerator();
        while(it.MoveNext())
        {
            CMainMissionData temp_data = it.Current as CMainMissionData;
            record += temp_data.CheckCanRewardCount();
        }

        return record;
    }

    /// <summary>
    /// Returns the first mission in list order that is not yet rewarded; when every mission is
    /// rewarded, the loop returns the last one. An unknown category throws, because the dictionary
    /// is indexed directly.
    /// </summary>
    public MainMissionData GetCurrentAppearData(int category)
    {
        CMainMissionData c_data = MissionData[category];

        for (int idx = 0; idx < c_data.missionData.Count; ++idx)
        {
            if (c_data.missionData[idx].isReward == false)
            {
                return c_data.missionData[idx];
            }
            else
            {
                if(idx == c_data.missionData.Count-1)
                {
                    return c_data.missionData[idx];
                }
            }
        }
        return c_data.missionData[GetMissionCount(category)-1];
    }


    public int GetMissionCount(int category)
    {
        return MissionData[category].GetMissionCount();
    }
}

[Serializable]
public class CMainMissionData
{
    public CMainMissionData() { }

    public int category { get; set; }
    /// <summary>
    /// One progress value shared by every mission in the category.
    /// </summary>
    public int count { get; set; }
    public List<MainMissionData> missionData { get; set; }

    public void InitCount()
    {
        count = 0;
    }

    /// <summary>
    /// Adds cnt, then marks each mission whose descCount is now at or below count; for example, 3
    /// plus 2 gives 5 and marks descCounts up to 5. Completion is never cleared here, and InitCount
    /// does not clear it either.
    /// </summary>
    public void UpdateCount(int cnt = 1)
    {
        this.count += cnt;
        for (int idx = 0; idx < missionData.Count; ++idx)
        {
            // Each element is read into a local, changed and written back, so the list holds the
            // updated value.
            MainMissionData temp_data = missionData[idx];
            if (temp_data.descCount <= this.count)
            {
                temp_data.isComplete = true;
            }

            missionData[idx] = temp_data;
        }
    }

    public void UpdateTotalCount(int cnt)
    {
        this.count = cnt;
        for (int idx = 0; idx < missionData.Count; ++idx)
        {
            MainMissionData temp_data = missionData[idx];
            if (temp_data.descCount <= this.count)
            {
                temp_data.isComplete = true;
            }

            missionData[idx] = temp_data;
        }
    }

    /// <summary>
    /// Appends to any list already present rather than replacing it, and judges completion against
    /// the current count.
    /// </summary>
    public void SetMissionData(int category, List<ExportMainMission> data)
    {
        if (this.missionData == null)
        {
            this.missionData = new List<MainMissionData>();
        }

        this.category = category;
        for (int idx = 0; idx < data.Count; ++idx)
        {
            var new_mission = new MainMissionData(data[idx].category, data[idx].id, data[idx].count);
            if (this.count >= new_mission.descCount)
            {
                new_mission.isComplete = true;
            }
            missionData.Add(new_mission);
        }
    }

    /// <summary>
    /// id is a list position. The mission there is marked rewarded and its reward is looked up by
    /// category and id; an id at or past the end returns 0 and changes nothing.
    /// </summary>
    public int GetReward(int id)
    {
        if (missionData.Count > id)
        {
            MainMissionData temp_data = missionData[id];
            temp_data.isReward = true;
            missionData[id] = temp_data;
            return DataManager.Instance.GetDataToIdInCategory(category, id).reward;
        }

        return 0;
    }

    public int CheckCanRewardCount()
    {
        // This local shadows the count property; this.count is the category's progress.
        int count = 0;
        for (int idx = 0; idx < missionData.Count; ++idx)
        {
            if (this.count >= missionData[idx].descCount)
            {
                if (missionData[idx].isReward)
                {
                    continue;
                }
                else
                {
                    count++;
                }
            }
        }
        return count;
    }

    public int GetMissionCount()
    {
        return missionData.Count;
    }
}
