using Newtonsoft.Json;

/// <summary>
/// Games played on one day, for the record popup's graph. Saved inside UserPlayData.
/// </summary>
[System.Serializable]
public class PlayCountGraph
{
    [JsonProperty("G1")] public int count; //게임 수
    [JsonProperty("G2")] public long _dateTime; //날짜 (Ticks)
}
