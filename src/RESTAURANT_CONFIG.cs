/// <summary>
/// Remote setting for one restaurant (store), in table order: the star reward and its cool time.
/// DataManager.SetRestaurantConfig copies them into ExportCookStore.restar / retime.
/// </summary>
[System.Serializable]
public class RESTAURANT_CONFIG
{
    public int _rewardStar;
    public int _coolTime;
}
