/*
 * Records which menus a player has cleared and a UTC time for each store; lookups return false or
 * -1 for ids never set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

[Serializable]
public class UserCookData
{
    [JsonProperty("C1")]
    public Dictionary<int, bool> clearMenu = new Dictionary<int, bool>();
    /// <summary>
    /// Has no JsonProperty, so Newtonsoft serializes it under its field name.
    /// </summary>
    public Dictionary<int, long> clearStoreTime = new Dictionary<int, long>();

    public void ClearData()
    {
        clearMenu.Clear();
        clearStoreTime.Clear();
    }

    public void AddMenuClear(int menu_id)
    {
        // Setting a menu again just overwrites it with true.
        if (clearMenu != null)
            clearMenu[menu_id] = true;
    }

    public bool IsMenuClear(int menu_id)
    {
        if (clearMenu != null && clearMenu.ContainsKey(menu_id))
            return clearMenu[menu_id];

        return false;
    }

    public void SetClearStoreTime(int store_id, long utc_time)
    {
        if (clearStoreTime != null) 
            clearStoreTime[store_id] = utc_time;
    }

    public long GetClearStoreTime(int store_id)
    {
        if (clearStoreTime != null && clearStoreTime.ContainsKey(store_id))
            return clearStoreTime[store_id];

        // -1 means no time is recorded for this store.
        return -1L;
    }
}
