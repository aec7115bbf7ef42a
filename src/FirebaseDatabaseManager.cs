using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Newtonsoft.Json;

public class FirebaseDatabaseManager : UnitySingleton<FirebaseDatabaseManager>
{
    private bool _isInit = false;

    public bool _getConfigData { get; private set; } = false;

    public bool _successGetFirebaseData { get; private set; } = false;

    private DatabaseReference _reference;

    private IEnumerator _waitLimitTime = null;

    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    private const string _configData = "ConfigData";
    private const string _common = "COMMON";
    private const string _ios = "IOS";
    private const string _aos = "AOS";
    private const string _version = "Version";
    private const string _strMarketUrl = "MarketUrl";

    private const string _dailyMissionReward = "DailyMissionReward";
    private const string _dailyMissionStar = "DailyMissionStar";    
    private const string _winsInARowReward = "WInsInARowReward";

    private const string _strThreeCardBonus = "ThreeCardBonus";
    private const string _strCoin1 = "RotateOrEmpty";
    private const string _strCoin2 = "UpToResult";
    private const string _strCoin3 = "DownFromWaste";
    private const string _strCoin4 = "AppearOneCircle";
    private const string _strCoin5 = "ComboComplete";
    private const string _strGameCountFullBanner = "GameCountFullBanner";

    private const string _strDailyRewardCoin = "DailyRewardCoin";

    private const string _strBalloonAppearTime = "BalloonAppearTime";
    private const string _strCalteTecPage = "CalteTecPage";
    private const string _strMenuPrice = "MenuPrice";

    private const string _strCardDeck = "CardDeckPrice";
    private const string _strCardDeckCoinBonus = "CardDeckCoinBonus";

    private const string _strTimeBonusMin = "TimeBonusMin";
    private const string _strTimeBonusPercent = "TimeBonusPercent";

    private const string _strBalloonStayTime = "BalloonStayTime";
    private const string _strFullbannerDelay = "FullBannerDelay";

    private const string _strRestaurantConfig = "RestaurantConfig";

    private const string _strCardShopOpen = "CardShopOpen";

    private const string _strFirstItemCount = "FirstItemCount";

    public int _dailyMissionRewardCount { get; private set; }
    public int _dailyMissionStarCount { get; private set; }
    public int _winsInARowRewardCount { get; private set; }

    public int _coin1 { get; private set; }
    public int _coin2 { get; private set; }
    public int _coin3 { get; private set; }
    public int _coin4 { get; private set; }
    public int _coin5 { get; private set; }

    public float _threeCardBonus { get; private set; }

    public int[] _gameCountFullBanner { get; private set; }

    public int[] _dailyRewardCoin { get; private set; }

    public float[] _balloonAppearTime { get; private set; }

    private string _os;


    public string _calteTecPage { get; private set; }
    public string _stickyHandsPage { get; private set; } = "https://apps.example/details?id=com.example.stickyhands";
    public List<int> _menuPrice { get; private set; }

    public List<int> _cardDeckPrice { get; private set; }

    public List<int> _cardDeckCoinBonus { get; private set; }

    public List<int> _timeBonusMin { get; private set; }

    public List<float> _timeBonusPercent { get; private set; }

    public float _balloonStayTime { get; private set; }

    public float _fullBannerDelay { get; private set; }

    public string _marketUrl { get; private set; }

    public List<RESTAURANT_CONFIG> _restaurantConfig { get; private set; }

    public int _cardShopOpen { get; private set; }

    public int _firstItemCount { get; private set; }

    protected override void Init()
    {
#if UNITY_ANDROID 
        _os = _aos;
#elif UNITY_IOS
        _os = _ios;
#endif

        _calteTecPage = "https://apps.example/dev?id=0000000000000000000";
        _marketUrl = "https://apps.example/details?id=com.example.game";

        UnitySingleton<AppManager>.Instance.SetMarketUrl(_marketUrl);

        _dailyMissionStarCount = 5;
        _dailyMissionRewardCount = 5;
        _winsInARowRewardCount = 10;

        _coin1 = 2;
        _coin2 = 5;
        _coin3 = 1;
        _coin4 = -3;
        _coin5 = 7;

        _threeCardBonus = 0.30f;

        _gameCountFullBanner = new int[3] { 5, 4, 3 };

        _dailyRewardCoin = new int[5] { 300, 500, 700, 900, 1500 };
        _balloonAppearTime = new float[3] { 60f, 60f, 60f };
        _balloonStayTime = 15f;

        _timeBonusMin = new List<int>();
        _timeBonusPercent = new List<float>();

        _timeBonusMin.Add(2000);
        _timeBonusMin.Add(800);
        _timeBonusMin.Add(350);
        _timeBonusMin.Add(150);
        _timeBonusMin.Add(60);
        _timeBonusMin.Add(25);
        for (int i = 0; i < _timeBonusMin.Count; i++)
        {
            _timeBonusPercent.Add(0.85f);
        }

        _fullBannerDelay = 60;

        _cardShopOpen = 5;

        _firstItemCount = 5;
    }

    public void FirebaseDataInit()
    {
        if (_isInit == true)
        {
            return;
        }

        NetworkReachability netCheck = Application.internetReachability;
        if (netCheck == NetworkReachability.NotReachable)
        {
            return;
        }


        // Set this before calling into the realtime database.
        FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://YOUR-PROJECT-ID.firebaseio.com/");

        dependencyStatus = FirebaseApp.CheckDependencies();
        if (dependencyStatus != DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
            });
        }
        else
        {
            InitializeFirebase();
        }
    }

    void InitializeFirebase()
    {
        if (_reference == null)
        {
            _reference = FirebaseDatabase.DefaultInstance.RootReference;
        }

        _isInit = true;
    }

    public void GetConfigData()
    {
        _getConfigData = false;
        NetworkReachability netCheck = Application.internetReachability;
        if (netCheck == NetworkReachability.NotReachable)
        {
            _getConfigData = true;
            return;
        }

        if (_reference == null)
        {
            FirebaseDataInit();
        }

        if (_reference == null)
        {
            _getConfigData = true;
            return;
        }

        _waitLimitTime = WaitLimitTimeProc();
        StartCoroutine(_waitLimitTime);

        _reference.Child(_configData).GetValueAsync().ContinueWith(OnConfigData, TaskScheduler.FromCurrentSynchronizationContext());
    }


    private IEnumerator WaitLimitTimeProc()
    {
        float fs = 0f;

        while (fs < 15f)
        {
            fs += Time.deltaTime;
            yield return null;
        }

        _getConfigData = true;

        _waitLimitTime = null;
    }

    private void OnConfigData(Task<DataSnapshot> task)
    {
        if (_getConfigData == true)
        {
            return;
        }

        _successGetFirebaseData = !task.IsFaulted;
        if (_successGetFirebaseData == false)
        {
            _getConfigData = true;
            return;
        }


        try
        {
            if (_waitLimitTime != null)
            {
                StopCoroutine(_waitLimitTime);
                _waitLimitTime = null;
            }

            string[] appVersion = Application.version.Split('.');

            string[] recentVersion = task.Result.Child(string.Format("{0}/{1}", _os, _version)).Value.ToString().Split('.');

            string _app = string.Empty;
            string _fb = string.Empty;
            if (appVersion[appVersion.Length - 1].Length == 1)
            {
                _app = string.Format("{0}{1}0{2}", appVersion[0], appVersion[1], appVersion[2]);
            }
            else
            {
                for (int i = 0; i < appVersion.Length; i++)
                {
                    _app = string.Format("{0}{1}", _app, appVersion[i]);
                }
            }

            if (recentVersion[recentVersion.Length - 1].Length == 1)
            {
                _fb = string.Format("{0}{1}0{2}", recentVersion[0], recentVersion[1], recentVersion[2]);
            }
            else
            {
                for (int i = 0; i < recentVersion.Length; i++)
                {
                    _fb = string.Format("{0}{1}", _fb, recentVersion[i]);
                }
            }
            int appVer = int.Parse(_app);
            int fbVer = int.Parse(_fb);

            _marketUrl = task.Result.Child(string.Format("{0}/{1}", _os, _strMarketUrl)).Value.ToString();
            UnitySingleton<AppManager>.Instance.SetMarketUrl(_marketUrl);

            _dailyMissionRewardCount = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}", _common, _dailyMissionReward)).Value.ToString());
            _dailyMissionStarCount = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}", _common, _dailyMissionStar)).Value.ToString());
            _winsInARowRewardCount = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}", _common, _winsInARowReward)).Value.ToString());

            _coin1 = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}", _common, _strCoin1)).Value.ToString());
            _coin2 = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}", _common, _strCoin2)).Value.ToString());
            _coin3 = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}", _common, _strCoin3)).Value.ToString());
            _coin4 = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}", _common, _strCoin4)).Value.ToString());
            _coin5 = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}", _common, _strCoin5)).Value.ToString());

            _threeCardBonus = Convert.ToSingle(task.Result.Child(string.Format("{0}/{1}", _common, _strThreeCardBonus)).Value.ToString());

            _firstItemCount = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}", _common, _strFirstItemCount)).Value.ToString());

            if (_gameCountFullBanner == null)
            {
                _gameCountFullBanner = new int[3];
            }
            for (int i = 0; i < _gameCountFullBanner.Length; i++)
            {
                _gameCountFullBanner[i] = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}/{2}", _os, _strGameCountFullBanner, i)).Value.ToString());
            }

            if (_dailyRewardCoin == null)
            {
                _dailyRewardCoin = new int[5];
            }
            for (int i = 0; i < _dailyRewardCoin.Length; i++)
            {
                _dailyRewardCoin[i] = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}/{2}", _common, _strDailyRewardCoin, i)).Value.ToString());
            }

            if (_balloonAppearTime == null)
            {
                _balloonAppearTime = new float[3];
            }
            for (int i = 0; i < _balloonAppearTime.Length; i++)
            {
                _balloonAppearTime[i] = Convert.ToSingle(task.Result.Child(string.Format("{0}/{1}/{2}", _common, _strBalloonAppearTime, i)).Value.ToString());
            }

            _balloonStayTime = Convert.ToSingle(task.Result.Child(string.Format("{0}/{1}", _common, _strBalloonStayTime)).Value.ToString());

            _calteTecPage = task.Result.Child(string.Format("{0}/{1}", _os, _strCalteTecPage)).Value.ToString();

            _cardShopOpen = Convert.ToInt32(task.Result.Child(string.Format("{0}/{1}", _common, _strCardShopOpen)).Value.ToString());

            string _strJson;
            _strJson = task.Result.Child(string.Format("{0}/{1}", _common, _strMenuPrice)).GetRawJsonValue();
            _menuPrice = JsonConvert.DeserializeObject<List<int>>(_strJson);

            _strJson = task.Result.Child(string.Format("{0}/{1}", _common, _strCardDeck)).GetRawJsonValue();
            _cardDeckPrice = JsonConvert.DeserializeObject<List<int>>(_strJson);

            _strJson = task.Result.Child(string.Format("{0}/{1}", _common, _strCardDeckCoinBonus)).GetRawJsonValue();
            _cardDeckCoinBonus = JsonConvert.DeserializeObject<List<int>>(_strJson);

            _strJson = task.Result.Child(string.Format("{0}/{1}", _common, _strRestaurantConfig)).GetRawJsonValue();
            _restaurantConfig = JsonConvert.DeserializeObject<List<RESTAURANT_CONFIG>>(_strJson);

            _strJson = task.Result.Child(string.Format("{0}/{1}", _common, _strTimeBonusMin)).GetRawJsonValue();
            _timeBonusMin = JsonConvert.DeserializeObject<List<int>>(_strJson);

            _strJson = task.Result.Child(string.Format("{0}/{1}", _common, _strTimeBonusPercent)).GetRawJsonValue();
            _timeBonusPercent = JsonConvert.DeserializeObject<List<float>>(_strJson);

            _fullBannerDelay = Convert.ToSingle(task.Result.Child(string.Format("{0}/{1}", _common, _strFullbannerDelay)).Value.ToString());
        }
        catch (Exception ex)
        {
        }

        _getConfigData = true;
    }

    public void RefreshData()
    {
        if (_menuPrice != null)
        {
            UnitySingleton<DataManager>.Instance.SetMenuPriceData(_menuPrice);
        }

        if (_restaurantConfig != null)
        {
            UnitySingleton<DataManager>.Instance.SetRestaurantConfig(_restaurantConfig);

            UICookingTower cookTower = UICookingTower.Instance;
            if (cookTower != null)
            {
                cookTower.RefreshCookStoreTime();
            }
        }

        if (_cardDeckPrice != null)
        {
            UnitySingleton<DataManager>.Instance.RefreshCardDeckPrice(_cardDeckPrice);
        }

        if (_cardDeckCoinBonus != null)
        {
            UnitySingleton<DataManager>.Instance.RefreshCardDeckCoinBonus(_cardDeckCoinBonus);
        }
    }
}
