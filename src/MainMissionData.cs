/// <summary>
/// One step of a main-mission category as the player sees it. It is a value type: CMainMissionData
/// copies an entry, changes it and writes it back by index.
/// </summary>
public struct MainMissionData
{
    public int category;
    public int id;
    /// <summary>
    /// The count the category must reach for this step to complete.
    /// </summary>
    public int descCount;
    public bool isComplete;
    public bool isReward;

    public MainMissionData(int category, int id, int count)
    {
        this.category = category;
        this.id = id;
        descCount = count;
        isComplete = false;
        isReward = false;
    }
}
