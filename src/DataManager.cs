/*
 * Loads the game's static tables from JSON text assets into dictionaries and lists, and serves
 * lookups for cards, cooking, daily and attendance rewards, in-app items, missions, tutorials and
 * localized text. Init starts LoadData, which runs every loader once behind IsLoadedData and then
 * calls AppManager's card buff setup. ClearData resets that flag so a later LoadData can refill
 * the category-grouped tables. After loading, the cook tables are linked to each other and marked
 * with the user's clear state. Server-sent price, bonus and restaurant lists then overwrite loaded
 * values by position, and static helpers keep byte data in AES-encrypted files named by an MD5
 * hash of a key.
 */
using ApiProtocol.Client.Unity;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Singleton access comes from UnitySingleton, which is also how this class reaches AppManager;
/// Init overrides the base class hook to start loading.
/// </summary>
public class DataManager : UnitySingleton<DataManager>
{
    /// <summary>
    /// Card base rows keyed by sid; LoadCardData replaces the whole dictionary, and the price and
    /// coin-bonus refreshers write back into it by sid.
    /// </summary>
    private Dictionary<int, ExportCardDeck> exportCardDeckDic = new Dictionary<int, ExportCardDeck>();
    /// <summary>
    /// Per-card layout and number-color properties keyed by sid, read by the color, position,
    /// dimension and flag getters below.
    /// </summary>
    private Dictionary<int, ExportCardDeckProperty> exportCardDeckPropertyDic = new Dictionary<int, ExportCardDeckProperty>();
    private Dictionary<int, ExportCardDeckText> exportCardDeckTextyDic = new Dictionary<int, ExportCardDeckText>();
    /// <summary>
    /// Card rewards are kept as a flat list because lookups go by either id or sid, each done as a
    /// linear search.
    /// </summary>
    private List<ExportCardReward> exportCardRewardList = new List<ExportCardReward>();

    // Cook
    private Dictionary<string, ExportCookText> exportCookTextDic;
    /// <summary>
    /// SerializeField lets Unity serialize these private lists and show them in the Inspector, but
    /// LoadCookData overwrites each one at runtime when its asset has text.
    /// </summary>
    [SerializeField]
    private List<ExportCookStore> exportCookStoreList;
    [SerializeField]
    private List<ExportCookMenu> exportCookMenuList;
    [SerializeField]
    private List<ExportCookGuest> exportCookGuestList;
    [SerializeField]
    private List<ExportCookGuestTalk> exportCookGuestTalkList;
    [SerializeField]
    private List<ExportCookReward> exportCookRewardList;

    // DailyReward
    private Dictionary<int, ExportDailyReward> exportDailyReward = new Dictionary<int, ExportDailyReward>();
    private List<ExportAttendReward> exportAttendRewardList = new List<ExportAttendReward>();

    // Iap
    private Dictionary<int, ExportIAB> exportIABItemDic = new Dictionary<int, ExportIAB>();
    private Dictionary<int, ExportIABInfo> exportIABTextDic = new Dictionary<int, ExportIABInfo>();

    // Mission
    private Dictionary<int, List<ExportMainMission>> exportMainMission = new Dictionary<int, List<ExportMainMission>>();
    private Dictionary<int, List<ExportMainMissionText>> exportMainMissionName = new Dictionary<int, List<ExportMainMissionText>>();
    private List<ExportDailyMission> exportDailyMission = new List<ExportDailyMission>();

    // Text
    private Dictionary<string, ExportGameText> exportGameTextDic = new Dictionary<string, ExportGameText>();

    /// <summary>
    /// Set by LoadData after all loaders run and reset by ClearData; while true, LoadData skips
    /// loading.
    /// </summary>
    public bool IsLoadedData;

    /// <summary>
    /// Thirty-nine ascending thresholds from 0 to 10000; the step between neighbours widens from 5
    /// up to 500.
    /// </summary>
    public readonly int[] _winningStreakRange = {
        0, 5, 10, 15, 20, 30, 40, 50, 70, 90,
        120, 150, 200, 250, 350, 450, 550, 650, 750, 850,
        1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500,
        6000, 6500, 7000, 7500, 8000,  8500, 9000,  9500, 10000
    };

    #region Load Data

    // card
    private void LoadCardData()
    {
        // base
        string jsonData = ResourceHelper.LoadAssetText("JsonData/ExportCardDeck");
        // A missing or empty asset leaves the previous dictionary in place, which is empty on
        // first load; ToDictionary throws ArgumentException if two rows share a sid.
        if (!string.IsNullOrEmpty(jsonData))
        {
            List<ExportCardDeck> data = JsonHelper.DeserializeObject<List<ExportCardDeck>>(jsonData);
            exportCardDeckDic = data.ToDictionary(i => i.sid);
        }

        // property
        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportCardProperty");
        if (!string.IsNullOrEmpty(jsonData))
        {
            List<ExportCardDeckProperty> data = JsonHelper.DeserializeObject<List<ExportCardDeckProperty>>(jsonData);
            exportCardDeckPropertyDic = data.ToDictionary(i => i.sid);
        }

        // Name, Desc
        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportCardText");
        if (!string.IsNullOrEmpty(jsonData))
        {
            List<ExportCardDeckText> data = JsonHelper.DeserializeObject<List<ExportCardDeckText>>(jsonData);
            exportCardDeckTextyDic = data.ToDictionary(i => i.sid);
        }

        // Reward rows are stored as the deserialized list without keying, so duplicate ids or sids
        // are allowed here.
        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportCardReward");
        if (!string.IsNullOrEmpty(jsonData))
        {
            exportCardRewardList = JsonHelper.DeserializeObject<List<ExportCardReward>>(jsonData);
        }
    }

    /// <summary>
    /// 카드 데이터 가져오기
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public ExportCardDeck GetCardDeckData(int _id)
    {
        // The indexer throws KeyNotFoundException for an unknown id, unlike the property getters
        // further down that check ContainsKey and return a fallback.
        return exportCardDeckDic[_id];
    }

    /// <summary>
    /// 리스트에 담긴 카드 데이터 가져오기
    /// </summary>
    /// <returns></returns>
    public List<ExportCardDeck> GetAllCardDeckDataToList()
    {
        // Returns a new list copied from the dictionary values, in dictionary enumeration order.
        return exportCardDeckDic.Values.ToList<ExportCardDeck>();
    }

    /// <summary>
    /// 카드 덱의 카드 개수를 반환해준다.
    /// </summary>
    public int CardCount
    {
        get
        {
            return exportCardDeckDic.Count;
        }
    }
    
    /// <summary>
    /// 카드의 숫자 색깔을 반환해준다. 
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    public Color GetCardColor(int id , CARD_NUMBER_COLOR color)
    {
        ExportCardDeckProperty property = exportCardDeckPropertyDic[id];
        switch (color)
        {
            case CARD_NUMBER_COLOR.BLACK:
                // The float cast forces float division so a 0 to 255 byte maps to 0..1, e.g. br
                // 128 gives about 0.502; with integer division any value under 255 would become 0.
                return new Color((float)property.br / 255, (float)property.bg / 255, (float)property.bb / 255, 1);
            // RED has no body and shares the default branch, so RED and any other value use the
            // rr, rg and rb components.
            case CARD_NUMBER_COLOR.RED:

            default:
                return new Color((float)property.rr / 255, (float)property.rg / 255, (float)property.rb / 255, 1);
        }
    }
    /// <summary>
    /// 이름을 반환해준다.
    /// </summary>
    public string GetCardName(int id)
    {
        return exportCardDeckTextyDic[id].Name;
    }
    public string GetCardDesc(int id)
    {
        return exportCardDeckTextyDic[id].Desc;
    }
    public Vector3 GetCardNumberPos(int id)
    {
        ExportCardDeckProperty property = exportCardDeckPropertyDic[id];
        return new Vector3(property.px, property.py, 0);
    }

    public Dimension GetCardNumDimension(int id)
    {
        ExportCardDeckProperty property = exportCardDeckPropertyDic[id];
        return new Dimension(property.x, property.y);
    }

    

    /// <summary>
    /// List position i maps to card sid i + 1, e.g. [100, 250] sets the cost of sid 1 to 100 and
    /// sid 2 to 250; sids not in the dictionary are skipped and cards beyond the list keep their
    /// cost.
    /// </summary>
    public void RefreshCardDeckPrice(List<int> priceList)
    {
        int id = 0;
        for (int i = 0; i < priceList.Count; i++)
        {
            id = i + 1;
            if (exportCardDeckDic.ContainsKey(id))
            {
                ExportCardDeck export = exportCardDeckDic[id];
                export.cost = priceList[i];
                // Writing the entry back keeps the change even when ExportCardDeck is a value type
                // and the local is a copy.
                exportCardDeckDic[id] = export;

            }
        }
    }

    /// <summary>
    /// Same position-to-sid mapping as RefreshCardDeckPrice, but it writes each value into effect.
    /// </summary>
    public void RefreshCardDeckCoinBonus(List<int> coinBonusList)
    {
        int id = 0;
        for (int i = 0; i < coinBonusList.Count; i++)
        {
            id = i + 1;
            if (exportCardDeckDic.ContainsKey(id))
            {
                ExportCardDeck export = exportCardDeckDic[id];
                export.effect = coinBonusList[i];
                exportCardDeckDic[id] = export;

            }
        }
    }

    /// <summary>
    /// True only when a property row exists and its number equals 2; an unknown id returns false
    /// instead of throwing.
    /// </summary>
    public bool IsTwoNumber(int id)
    {
        if (exportCardDeckPropertyDic.ContainsKey(id))
        {
            ExportCardDeckProperty property = exportCardDeckPropertyDic[id];

            if (property.number.Equals(2))
            {
                return true;
            }
        }
       
        return false;
    }

    /// <summary>
    /// True only when the property row exists and acard equals 1; any other acard value or an
    /// unknown id gives false.
    /// </summary>
    public bool IsAcard(int id)
    {
        if (exportCardDeckPropertyDic.ContainsKey(id))
        {
            ExportCardDeckProperty property = exportCardDeckPropertyDic[id];
            if (property.acard.Equals(1))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Falls back to 2 when the id has no property row.
    /// </summary>
    public int CardNumberIndex(int id)
    {
        if (exportCardDeckPropertyDic.ContainsKey(id))
        {
            ExportCardDeckProperty property = exportCardDeckPropertyDic[id];
            return property.nindex;
        }


        return 2;
    }

    // 10의 카드 x 좌표 
    public float GetTenXPos(int id)
    {
        // Falls back to 0 when the id has no property row.
        if (exportCardDeckPropertyDic.ContainsKey(id))
        {
            ExportCardDeckProperty property = exportCardDeckPropertyDic[id];
            return property.tenposx;
        }


        return 0;
    }

    public ExportCardReward GetCardRewardById(int id)
    {
        // List.Find returns the first row with a matching id, or the type's default when none
        // matches.
        return exportCardRewardList.Find(a => a.id == id);
    }

    public List<ExportCardReward> GetCardRewardBySid(int sid)
    {
        return exportCardRewardList.FindAll(a => a.sid == sid);
    }

    //------------------------------------------------------------

    // Cook
    public static int CookMenuSalePercent { get; private set; } = 0;

    public ExportCookStore CurrentCookStore
    {
        get
        {
            if (exportCookStoreList != null)
            {
                // Scanning from the end returns the last store in table order that is unlocked and
                // has menus; e.g. with [A unlocked with 3 menus, B unlocked with 0 menus, C
                // locked], B and C are skipped and A is returned.
                for (int i = exportCookStoreList.Count - 1; i >= 0; i--)
                {
                    var data = exportCookStoreList[i];
                    if (data.IsUnlock && data.MenuCount > 0)
                    {
                        return data;
                    }
                }
            }
            // Null when the store list is not loaded or no store qualifies.
            return null;
        }
    }

    private void LoadCookData()
    {
        // Text Table
        string jsonData = ResourceHelper.LoadAssetText("JsonData/ExportCookText");
        if (!string.IsNullOrEmpty(jsonData))
        {
            var data = JsonHelper.DeserializeObject<List<ExportCookText>>(jsonData);
            exportCookTextDic = data.ToDictionary(i => i.id);
        }

        // Restaurant(가게) Table
        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportCookStore");
        if (!string.IsNullOrEmpty(jsonData))
        {
            exportCookStoreList = JsonHelper.DeserializeObject<List<ExportCookStore>>(jsonData);
        }

        // 제조(스케줄) 테이블
        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportCookMenu");
        if (!string.IsNullOrEmpty(jsonData))
        {
            exportCookMenuList = JsonHelper.DeserializeObject<List<ExportCookMenu>>(jsonData);
        }

        // 손님 테이블
        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportCookGuest");
        if (!string.IsNullOrEmpty(jsonData))
        {
            exportCookGuestList = JsonHelper.DeserializeObject<List<ExportCookGuest>>(jsonData);
        }

        // 손님 Talk 테이블
        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportCookGuestTalk");
        if (!string.IsNullOrEmpty(jsonData))
        {
            exportCookGuestTalkList = JsonHelper.DeserializeObject<List<ExportCookGuestTalk>>(jsonData);
        }

        // 제조(스케줄) 리워드 테이블
        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportCookReward");
        if (!string.IsNullOrEmpty(jsonData))
        {
            exportCookRewardList = JsonHelper.DeserializeObject<List<ExportCookReward>>(jsonData);
        }

        // 제조 메뉴 언락 타겟을 검색
        for (int i = 0; i < exportCookMenuList.Count; i++)
        {
            var data = exportCookMenuList[i];
            data.unlockTarget = GetCookMenuById(data.unlock_id);
        }

        // 가게 언락 타겟 및 메뉴 리스트를 검색
        for (int i = 0; i < exportCookStoreList.Count; i++)
        {
            var data = exportCookStoreList[i];
            // Stores link to other stores through unlock_id, the same way menus do.
            data.unlockTarget = GetCookStoreById(data.unlock_id);
            // Each store gets its own menus by filtering the menu list on sid, so this line
            // depends on the menu table loaded above.
            data.menuDataList = GetCookStoreMenuList(data.sid);
        }

        // 해금 및 보상데이터들을 최신화
        CookUserDataApply(UnitySingleton<AppManager>.Instance.UserCook);
    }

    /// <summary>
    /// 해금 데이터 및 클리어데이터 등을 최신화
    /// </summary>
    public void CookUserDataApply(UserCookData cookData)
    {
        // A null cookData returns early and leaves every menu's IsClear as it was.
        if (cookData == null)
        {
            return;
        }

        // 모든 메뉴 리스트
        for (int i = 0; i < exportCookMenuList.Count; i++)
        {
            var data = exportCookMenuList[i];
            // 클리어 데이터 적용
            data.IsClear = cookData.IsMenuClear(data.mid);
        }
    }

    /// <summary>
    /// 음식 세일 적용
    /// </summary>
    public void SetCookMenuSale(int percent)
    {
        // Out-of-range input is clamped, e.g. 150 becomes 100 and -5 becomes 0.
        CookMenuSalePercent = Mathf.Clamp(percent, 0, 100);
    }

    /// <summary>
    /// 음식 세일이 있는지 검사
    /// </summary>
    public bool IsCookMenuSale()
    {
        return CookMenuSalePercent > 0;
    }

    /// <summary>
    /// 현재 사용중인 언어 텍스트를 반환한다.
    /// </summary>
    public ExportCookText GetCookTextData(string _id)
    {
        return exportCookTextDic[_id];
    }

    public string GetCookText(string _id)
    {
        // The current language code is used directly as the index into each entry's text array.
        return GetCookText(_id, AppManager.LanguageCode);
    }

    public string GetCookText(string _id, int _index)
    {
        if (exportCookTextDic.ContainsKey(_id))
        {
            // An unknown id returns null, but a language index outside the text array throws
            // IndexOutOfRangeException.
            return exportCookTextDic[_id].text[_index];
        }
        return null;
    }

    /// <summary>
    /// 상점(식당) 전체 리스트 반환
    /// </summary>
    public List<ExportCookStore> GetCookStoreList()
    {
        // Returns the stored list itself, so changes a caller makes to it change the table.
        return exportCookStoreList;
    }

    /// <summary>
    /// 특정 상점(식당) 데이터 반환
    /// </summary>
    public ExportCookStore GetCookStoreById(int sid)
    {
        return exportCookStoreList.Find(a => a.sid == sid);
    }

    /// <summary>
    /// 특정 상점 데이터 검색 by 해금ID
    /// </summary>
    public ExportCookStore GetCookStoreByUnlockId(int unlock_id)
    {
        return exportCookStoreList.Find(a => a.unlock_id == unlock_id);
    }

    /// <summary>
    /// Returns -1 when no store has this sid.
    /// </summary>
    public int GetCookStoreIndexById(int sid)
    {
        return exportCookStoreList.FindIndex(a => a.sid == sid);
    }

    public int GetCookStoreUnlockMaxID()
    {
        int result = 0;
        for (int i = 0; i < exportCookStoreList.Count; i++)
        {
            var storeData = exportCookStoreList[i];
            // Keeps the highest sid among stores that are unlocked and have menus, e.g. qualifying
            // sids 1, 3 and 2 give 3; the result is 0 when none qualify.
            if (storeData.IsUnlock && storeData.MenuCount > 0 && result < storeData.sid)
            {
                result = storeData.sid;
            }
        }
        return result;
    }

    /// <summary>
    /// 전체 메뉴 리스트 반환
    /// </summary>
    public List<ExportCookMenu> GetCookMenuListAll()
    {
        return exportCookMenuList;
    }

    public ExportCookMenu GetCookMenuById(int mid)
    {
        return exportCookMenuList.Find(a => a.mid == mid);
    }

    /// <summary>
    /// sid(식당ID)에 따른 요리 메뉴 리스트 반환
    /// </summary>
    public List<ExportCookMenu> GetCookStoreMenuList(int sid)
    {
        return exportCookMenuList.FindAll(a => a.sid == sid);
    }

    /// <summary>
    /// Prices are matched by list position, not by mid: entry i sets the cost of menu i, and
    /// entries past the menu count are ignored.
    /// </summary>
    public void SetMenuPriceData(List<int> menuPriceList)
    {
        if (menuPriceList == null)
        {
            return;
        }
        for (int i = 0; i < menuPriceList.Count; i++)
        {
            if (i < exportCookMenuList.Count)
            {
                exportCookMenuList[i].cost = menuPriceList[i];
            }
        }
    }

    /// <summary>
    /// Config entry i sets the reward star and cool time of store i; extra entries are ignored and
    /// stores past the list keep their values.
    /// </summary>
    public void SetRestaurantConfig(List<RESTAURANT_CONFIG> config)
    {
        if (config == null)
        {
            return;
        }
        for (int i = 0; i < config.Count; i++)
        {
            if (i < exportCookStoreList.Count)
            {
                exportCookStoreList[i].restar = config[i]._rewardStar;
                exportCookStoreList[i].retime = config[i]._coolTime;
            }
        }
    }

    /// <summary>
    /// 손님 전체 리스트 반환
    /// </summary>
    public List<ExportCookGuest> GetCookGuestList()
    {
        return exportCookGuestList;
    }

    public ExportCookGuest GetCookGuestByID(int id)
    {
        return exportCookGuestList.Find(a => a.id == id);
    }

    /// <summary>
    /// 손님 토크 전체 리스트 반환
    /// </summary>
    public List<ExportCookGuestTalk> GetCookGuestTalkList()
    {
        return exportCookGuestTalkList;
    }

    public ExportCookGuestTalk GetCookGuestTalkByID(int id)
    {
        return exportCookGuestTalkList.Find(a => a.id == id);
    }

    /// <summary>
    /// 랜덤한 손님 토크 대화 반환
    /// </summary>
    public ExportCookGuestTalk GetCookGuestTalkByRandom()
    {
        // Talks in the Touch state are left out of the random pool.
        List<ExportCookGuestTalk> list = exportCookGuestTalkList.FindAll(a => (a.state != ExportCookGuestTalk.TalkState.Touch));
        // Random.Range with int arguments excludes the max, so rn is a valid index when the list
        // is not empty.
        int rn = Random.Range(0, list.Count);
        // When every talk is in the Touch state the list is empty, rn is 0, and this indexer
        // throws ArgumentOutOfRangeException.
        return list[rn];
    }

    /// <summary>
    /// 해당 말풍선 type에 맞는 손님 말풍선 리스트 얻기
    /// </summary>
    public List<ExportCookGuestTalk> GetCookGuestTalkListByState(ExportCookGuestTalk.TalkState state)
    {
        return exportCookGuestTalkList.FindAll(a => a.state == state);
    }

    /// <summary>
    /// 제조 리워드 Table 반환
    /// </summary>
    public List<ExportCookReward> GetCookRewardList()
    {
        return exportCookRewardList;
    }

    /// <summary>
    /// 해당 Group ID에 맞는 리워드 테이블 반환
    /// </summary>
    public List<ExportCookReward> GetCookRewardByGroup(int gid)
    {
        // Null means the reward table was never loaded; an unknown gid instead gives an empty
        // list.
        if (exportCookRewardList == null)
        {
            return null;
        }
        return exportCookRewardList.FindAll(a => (a.gid == gid)).ToList();
    }

    public ExportCookReward GetCookRewardByID(int id)
    {
        if (exportCookRewardList == null)
        {
            return null;
        }
        // Returns the first reward with this id, or the default when none matches.
        return exportCookRewardList.Find(a => (a.id == id));
    }

    //------------------------------------------------------------

    // dailyReward
    private void LoadDailyReward()
    {
        //Daily Reward
        string jsonData = ResourceHelper.LoadAssetText("JsonData/ExportDailyReward");
        if (!string.IsNullOrEmpty(jsonData))
        {
            List<ExportDailyReward> data = JsonHelper.DeserializeObject<List<ExportDailyReward>>(jsonData);
            // Daily rewards are keyed by id, so GetDailyRewardData expects that id.
            exportDailyReward = data.ToDictionary(i => i.id);
        }

        //Attendance Reward
        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportAttendReward");
        if (!string.IsNullOrEmpty(jsonData))
        {
            exportAttendRewardList = JsonHelper.DeserializeObject<List<ExportAttendReward>>(jsonData);
        }
    }

    /// <summary>
    /// 입력한 일자에 해당하는 일간 보상 데이터 반환
    /// </summary>
    public ExportDailyReward GetDailyRewardData(int _id)
    {
        // Throws KeyNotFoundException for an id not in the table.
        return exportDailyReward[_id];
    }

    /// <summary>
    /// 전체 리스트 반환
    /// </summary>
    public List<ExportDailyReward> GetAllDailyRewardDataToList()
    {
        return exportDailyReward.Values.ToList<ExportDailyReward>();
    }

    /// <summary>
    /// 일일 보상 데이터 개수 반환
    /// </summary>
    public int DailyRewardCount
    {
        get
        {
            return exportDailyReward.Count;
        }
    }

    /// <summary>
    /// 출석 보상 리스트
    /// </summary>
    public List<ExportAttendReward> GetAttendRewardList()
    {
        return exportAttendRewardList;
    }

    /// <summary>
    /// id로 특정 출석 보상 데이터 반환
    /// </summary>
    public ExportAttendReward GetAttendReward(int id)
    {
        return exportAttendRewardList.Find(a => a.id == id);
    }

    /// <summary>
    /// 출석 보상 그룹 리스트 반환
    /// </summary>
    public List<ExportAttendReward> GetAttendRewardGroupList(int gid)
    {
        // Returns every attendance row sharing the group id, in table order, or an empty list.
        return exportAttendRewardList.FindAll(a => a.gid == gid);
    }

    //------------------------------------------------------------
    private void LoadIABData()
    {
        string jsonData = ResourceHelper.LoadAssetText("JsonData/ExportIAB");
        if (!string.IsNullOrEmpty(jsonData))
        {
            List<ExportIAB> data = JsonHelper.DeserializeObject<List<ExportIAB>>(jsonData);
            exportIABItemDic = data.ToDictionary(i => i.id);
        }

        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportIABInfo");
        if (!string.IsNullOrEmpty(jsonData))
        {
            List<ExportIABInfo> data = JsonHelper.DeserializeObject<List<ExportIABInfo>>(jsonData);
            // Info rows get their own dictionary keyed by id, so an item and its info are looked
            // up separately with the same id.
            exportIABTextDic = data.ToDictionary(i => i.id);
        }
    }
    /// <summary>
    /// 입력한 Id에 해당하는 상품 데이터 반환
    /// </summary>
    public ExportIAB GetIabData(int id)
    {
        // Throws KeyNotFoundException for an unknown product id.
        return exportIABItemDic[id];
    }

    /// <summary>
    /// 리스트에 담긴 IAB 데이터 반환
    /// </summary>
    /// <returns></returns>
    public List<ExportIAB> GetAllIabDataToList()
    {
        return exportIABItemDic.Values.ToList<ExportIAB>();
    }

    public int IABCount
    {
        get
        {
            return exportIABItemDic.Count;
        }
    }

    public ExportIABInfo GetIabInfoData(int id)
    {
        return exportIABTextDic[id];
    }
    //------------------------------------------------------------
    private void LoadMainMissionData()
    {
        string jsonData = ResourceHelper.LoadAssetText("JsonData/ExportMainMission");
        if (!string.IsNullOrEmpty(jsonData))
        {
            List<ExportMainMission> data = JsonHelper.DeserializeObject<List<ExportMainMission>>(jsonData);
            // Rows must come sorted by category with consecutive values from 0. A new group starts
            // whenever a row's category differs from the counter, and the counter then rises by
            // one. E.g. categories 0,0,1,1,1 give {0: 2 rows, 1: 3 rows}.
            int category = 0;
            List<ExportMainMission> temp = new List<ExportMainMission>();
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].category.Equals(category))
                {
                    temp.Add(data[i]);
                }
                else
                {
                    // The finished group is added under the counter's value; Add throws
                    // ArgumentException if the key already exists, which is why a reload needs
                    // ClearData first.
                    exportMainMission.Add(category, temp);
                    category++;
                    temp = new List<ExportMainMission>();
                    temp.Add(data[i]);
                }
            }
            // The last group never meets a category change inside the loop, so it is added here.
            exportMainMission.Add(category, temp);
        }

        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportMainMissionText");
        if (!string.IsNullOrEmpty(jsonData))
        {
            List<ExportMainMissionText> data = JsonHelper.DeserializeObject<List<ExportMainMissionText>>(jsonData);
            // Text rows are grouped the same way, so a mission's name sits at the same category
            // and position as its mission row.
            int category = 0;
            List<ExportMainMissionText> temp = new List<ExportMainMissionText>();
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].category.Equals(category))
                {
                    temp.Add(data[i]);
                }
                else
                {
                    exportMainMissionName.Add(category, temp);
                    category++;
                    temp = new List<ExportMainMissionText>();
                    temp.Add(data[i]);
                }
            }
            exportMainMissionName.Add(category, temp);
        }

        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportDailyMission");
        if (!string.IsNullOrEmpty(jsonData))
        {
            exportDailyMission = JsonHelper.DeserializeObject<List<ExportDailyMission>>(jsonData);
        }
    }

    public List<ExportDailyMission> ExportDailyMission
    {
        get
        {
            return exportDailyMission;
        }
    }

    /// <summary>
    /// 입력한 Category ID에 해당하는 미션리스트 반환
    /// </summary>
    public List<ExportMainMission> GetCategoryData(int category)
    {
        if (exportMainMission.ContainsKey(category))
        {
            return exportMainMission[category];
        }

        return null;
    }

    public string GetMissionName(int category, int index)
    {
        if (exportMainMissionName.ContainsKey(category))
        {
            // Only the category is checked; an index outside that category's list throws
            // ArgumentOutOfRangeException.
            return exportMainMissionName[category][index].Name;
        }

        return string.Empty;
    }

    /// <summary>
    /// 특정 카테고리에 해당하는 미션 데이터를 index로 반환
    /// </summary>
    /// <param name="category"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public ExportMainMission GetDataToIdInCategory(int category, int id)
    {
        // The id is checked against the group's size before indexing, so an id at or above the
        // count returns null.
        if (exportMainMission.ContainsKey(category) && exportMainMission[category].Count > id)
        {
            return exportMainMission[category][id];
        }
        return null;
    }

    /// <summary>
    /// 미션 카테고리 개수 반환
    /// </summary>
    public int CategoryCount
    {
        // Counts the category groups, which under the grouping rule is the highest category plus
        // one.
        get { return exportMainMission.Count; }
    }

    /// <summary>
    /// 전체 미션 리스트 반환
    /// </summary>
    public Dictionary<int, List<ExportMainMission>> MissionData
    {
        get
        {
            return exportMainMission;
        }
    }

    //------------------------------------------------------------

    // Text
    private void LoadTextData()
    {
        // Data Table
        string jsonData = ResourceHelper.LoadAssetText("JsonData/ExportGameText");
        if (!string.IsNullOrEmpty(jsonData))
        {
            List<ExportGameText> data = JsonHelper.DeserializeObject<List<ExportGameText>>(jsonData);
            // Game text is keyed by string id; duplicate ids make ToDictionary throw.
            exportGameTextDic = data.ToDictionary(i => i.id);
        }
    }

    /// <summary>
    /// 현재 사용중인 언어 텍스트를 반환한다.
    /// </summary>
    public string GetGameText(string _id)
    {
        return GetGameText(_id, AppManager.LanguageCode);
    }
    /// <summary>
    /// _index에 해당하는 언어 텍스트를 가져옴
    /// </summary>
    public string GetGameText(string _id, int _index)
    {
        if (exportGameTextDic.ContainsKey(_id))
        {
            // An unknown id returns null; a language index outside the text array throws.
            return exportGameTextDic[_id].text[_index];
        }
        return null;
    }

    //-------------------------------------------------

    // Tutorial
    private Dictionary<int, List<ExportTutorial>> exportTutorialDic = new Dictionary<int, List<ExportTutorial>>();
    private Dictionary<int, List<ExportTutorialText>> exportTutorialTextDic = new Dictionary<int, List<ExportTutorialText>>();

    private void LoadTutorialData()
    {
        string jsonData = ResourceHelper.LoadAssetText("JsonData/ExportTutorial");
        if (!string.IsNullOrEmpty(jsonData))
        {
            // Tutorial rows use the same category grouping as missions and need the same sorted,
            // consecutive category values.
            List<ExportTutorial> data = JsonHelper.DeserializeObject<List<ExportTutorial>>(jsonData);
            int category = 0;
            List<ExportTutorial> temp = new List<ExportTutorial>();
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].category.Equals(category))
                {
                    temp.Add(data[i]);
                }
                else
                {
                    exportTutorialDic.Add(category, temp);
                    category++;
                    temp = new List<ExportTutorial>();
                    temp.Add(data[i]);
                }
            }
            exportTutorialDic.Add(category, temp);
        }

        jsonData = ResourceHelper.LoadAssetText("JsonData/ExportTutorialText");
        if (!string.IsNullOrEmpty(jsonData))
        {
            List<ExportTutorialText> data = JsonHelper.DeserializeObject<List<ExportTutorialText>>(jsonData);
            int category = 0;
            List<ExportTutorialText> temp = new List<ExportTutorialText>();
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].category.Equals(category))
                {
                    temp.Add(data[i]);
                }
                else
                {
                    exportTutorialTextDic.Add(category, temp);
                    category++;
                    temp = new List<ExportTutorialText>();
                    temp.Add(data[i]);
                }
            }
            exportTutorialTextDic.Add(category, temp);
        }
    }

    public string GetTutorialDesc(int category, int id)
    {
        if (exportTutorialTextDic.ContainsKey(category))
        {
            // Only the category is checked; an id outside that category's list throws.
            return exportTutorialTextDic[category][id].Desc;
        }

        return string.Empty;
    }

    public ExportTutorial GetTutorialInfo(int category, int id)
    {
        if (exportTutorialTextDic.ContainsKey(category))
        {
            return exportTutorialDic[category][id];
        }

        return null;
    }


    /// <summary>
    /// Returns 0 for a category that was not loaded.
    /// </summary>
    public int GetTutorialCategoryIdCount(int category)
    {
        if (exportTutorialDic.ContainsKey(category))
        {
           return exportTutorialDic[category].Count;
        }

        return 0;
    }

    /// <summary>
    /// Walks the keys and keeps the largest one, or 0 when the table is empty.
    /// </summary>
    public int MaxTutorialCategory()
    {
        var enumerator = exportTutorialDic.Keys.GetEnumerator();
        int maxCategory = 0;
        while (enumerator.MoveNext())
        {
            int current = (int)enumerator.Current;

            if (maxCategory < current)
            {
                maxCategory = current;
            }
        }

        return maxCategory;
    }
    //-------------------------------------------------

    protected override void Init()
    {
        // LoadData has no yield before its end, so every loader runs inside this StartCoroutine
        // call.
        StartCoroutine(LoadData());
    }

    /// <summary>
    /// 데이터 로드.
    /// </summary>
    public IEnumerator LoadData()
    {
        // The guard makes repeated calls skip loading, so each loader runs once until ClearData
        // resets the flag.
        if (!IsLoadedData)
        {
            LoadTextData();
            // The cook loader reads AppManager's UserCook, so AppManager's singleton must be
            // available by now.
            LoadCookData();
            LoadCardData();
            LoadDailyReward();
            LoadMainMissionData();
            LoadIABData();
            LoadTutorialData();
            IsLoadedData = true;
        }
        // This call runs on every LoadData, even when the tables were already loaded.
        UnitySingleton<AppManager>.Instance.SetUserCardBuffData();
        yield break;
    }

    /// <summary>
    /// 로드한 데이터를 제거한다.
    /// </summary>
    public void ClearData()
    {
        // The flag is reset and the grouped tables are emptied so the next LoadData can refill them.
        IsLoadedData = false;
        exportMainMission.Clear();
        exportMainMissionName.Clear();
        exportTutorialDic.Clear();
        exportTutorialTextDic.Clear();
    }
    #endregion

    #region I/O

    /// <summary>
    /// The same key encrypts in SetPrefsDataBytes and decrypts in GetPrefsDataBytes, so a file can
    /// only be read back with the value that wrote it.
    /// </summary>
    public const string CryptDataKey = "<CRYPT_DATA_KEY>";

    /// <summary>
    /// 입력한 keyName으로 저장될 데이터를 반환해준다.
    /// </summary>
    /// <param name="keyName"></param>
    /// <returns></returns>
    public static string GetPrefsDataString(string keyName)
    {
        // A missing file gives null here, which passes straight through as a null string.
        byte[] dataBytes = GetPrefsDataBytes(keyName);
        if (dataBytes == null)
        {
            return null;
        }
        // The stored bytes are decoded as UTF-8, matching the encoding used by SetPrefsDataString.
        return Encoding.UTF8.GetString(dataBytes);
    }

    /// <summary>
    /// 입력한 keyName으로 data 를 저장한다.
    /// </summary>
    /// <param name="keyName"></param>
    /// <param name="data"></param>
    public static void SetPrefsDataString(string keyName, string data)
    {
        // Null or empty data writes nothing, so any file already stored under this key stays as it
        // was.
        if (string.IsNullOrEmpty(data))
        {
            return;
        }
        SetPrefsDataBytes(keyName, Encoding.UTF8.GetBytes(data));
    }

    /// <summary>
    /// 입력한 keyName으로 저장된 데이터를 반환해준다.
    /// </summary>
    /// <param name="keyName"></param>
    /// <returns></returns>
    public static byte[] GetPrefsDataBytes(string keyName)
    {
        // 파일 이름 md5 변환 / 이름에 .이 들어 감으로 불가능함
        string md5KeyName = CryptUtil.GetMD5HashString(keyName);

        // 파일 경로
        string filePath = string.Format("{0}/{1}", Application.persistentDataPath, md5KeyName);

        // 저장된 파일이 없음
        if (!File.Exists(filePath))
        {
            // Null here means no file was ever stored for this key.
            return null;
        }

        byte[] resultBytes = null;
        using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
            if (fileStream.CanRead)
            {
                // The buffer is sized to the whole file so the encrypted payload is decrypted in
                // one piece.
                byte[] data = new byte[fileStream.Length];
                fileStream.Read(data, 0, data.Length);
                // The decrypted bytes are what the caller gets; the third argument, 256, is passed
                // identically in SetPrefsDataBytes.
                resultBytes = CryptUtil.AesDecrypt(data, CryptDataKey, 256);
            }
            fileStream.Close();
        }
        return resultBytes;
    }

    /// <summary>
    /// 입력한 keyName으로 데이터를 저장한다.
    /// </summary>
    /// <param name="keyName"></param>
    /// <param name="bytes"></param>
    public static void SetPrefsDataBytes(string keyName, byte[] bytes)
    {
        // 파일 이름 md5 변환 / 이름에 .이 들어 감으로 불가능함
        string md5KeyName = CryptUtil.GetMD5HashString(keyName);

        // 파일 경로
        string filePath = string.Format("{0}/{1}", Application.persistentDataPath, md5KeyName);

        // The whole payload is encrypted before the file is opened, so encryption happens entirely
        // in memory before anything is written.
        byte[] encBytes = CryptUtil.AesEncrypt(bytes, CryptDataKey, 256);
        // FileMode.Create truncates any existing file, so each save fully replaces the previous
        // data for this key.
        using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
        {
            fileStream.Write(encBytes, 0, encBytes.Length);
            fileStream.Flush();
            fileStream.Close();
        }
    }

    #endregion
}
