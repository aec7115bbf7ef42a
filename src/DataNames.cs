/// <summary>
/// Shared enums, value structs, delegates and constants for the card game, its shop, missions,
/// sounds, ads and UI. Most enums take implicit values counted from 0 in declaration order, so
/// inserting or reordering a member renumbers every member after it; a few fix their numbers
/// explicitly (CARD_DECK_KIND from 1, ADJUST_EVENT 1 to 53, INDEX_KIND 100 to 112, CARD_LINE.NONE
/// at 100). RETRY_INFO and SAVE_CARD_INFO are Serializable per-card snapshots that hold several of
/// these enums by value, which ties their meaning to that numbering.
/// </summary>
public enum MISSION_KIND
{
	DAILY,
	MAIN
}

public enum DAILY_MISSION
{
	GET_COIN,
	CONTINUE_WIN,
	TIMEATTACK,
	WINS_IN_A_ROW,
	GET_STAR,
	COMBO_RUN,
	SHOW_ADS,
	GAMEPLAY,
	MENUOPEN,
	MENUSHARE,
	TOWERSHARE,
	STATSHARE,
	SHUFFLE_USE,
	HINT_USE,
	UNDO_USE
}

public enum DAILY_KIND
{
	JACKPOT,
	HINT1,
	HINT2,
	UNDO1,
	UNDO2,
	SHUFFLE1,
	SHUFFLE2,
	COIN
}

/// <summary>
/// COIN is pinned to 1, so the zero default of this enum matches no member.
/// </summary>
public enum ABILITY_KIND
{
	COIN = 1,
}

public enum ITEM_KIND
{
	HINT,
	UNDO,
	SHUFFLE,
}

/// <summary>
/// NONE sits at 0, so an unset field of this type reads as no reward; CARD_COST_KIND,
/// CARD_BUFF_KIND and CARD_EFFECT_KIND follow the same pattern.
/// </summary>
public enum CARD_REWARD_KIND
{
	NONE,
	COIN,
	STAR,
	HINT,
	UNDO,
	SHUFFLE,
	ITEMSETx3
}

public enum CARD_COST_KIND
{
	NONE,
	STAR,
	FREE,
	IAB,
}

public enum CARD_BUFF_KIND
{
	NONE,
	SALE_MENU
}

/// <summary>
/// Decks are numbered from 1 (BASIC) to 9 (SIMPLE); a default 0 names no deck.
/// </summary>
public enum CARD_DECK_KIND
{
	BASIC = 1,
	AGEOFSOLITAIRE = 2,
	COOKIE = 3,
	DOG = 4,
	CUPCAKE = 5,
	CAT = 6,
	FLOWER = 7,
	CLASSIC =8,
	SIMPLE =9,
}

public enum CARD_EFFECT_KIND
{
	NONE,
	COIN,
	STAR,
	HINT,
	UNDO,
	SHUFFLE,
	BALLOON_X2,
}

/// <summary>
/// Implicit values in order: FEEDBACK is 0, CARD 1, SPADE 2, and so on through TOUCHBOOM.
/// </summary>
public enum POOL_NAME
{
	//normal
	FEEDBACK,

	//card
	CARD,
	SPADE,
	DIAMOND,
	CLOVER,
	HEART,

	//index hint
	SPADEHINT,
	DIAMONDHINT,
	CLOVERHINT,
	HEARTHINT,

	//shadow
	SHADOW,

	//shuffle
	SHUFFLECARD,

	//combo
	COMBOCARD,
	COMBOSTAR,
	COMBOSTARGROUP,

	//menu reward
	FLYINGCOIN,
	FLYINGCOINGROUP,

	//completecombo count;
	COMBOCOUNT,
	SHOPITEM,
	SHOPSTAR,
	FLYINGSTAR,
	STAREFFECT,
	CARDEFFECT,

	CARDDIREFF_R,
	CARDDIREFF_B,
	CARDDIREFF_Y,

	BIG_CARDDIREFF_R,
	BIG_CARDDIREFF_B,
	BIG_CARDDIREFF_G,

	//Touch Boom
	TOUCHBOOM,
}

public enum PLATFORM_KIND
{
	NONE,
	FACEBOOK,
	GoogleGames,
	GameCenter,
}

public enum CARD_DIRECT
{
	JUMP_DISAPPEAR,
	RAIN_SHOWER,
	ROT_CORNER,
	SHOT,
	SPEED,
}

public enum CookingEvent
{
	None,
	StoreTimeReward,
}


/// <summary>
/// UIWinningStreak casts StageManager.CurrentState to this enum, so that number follows this order:
/// 3 reads as GAMEPLAY, 7 as RESULT and 8 as LOBBY.
/// </summary>
public enum GAME_STATUS
{
	NONE,

	PREPLAY,

	GAMESTART,

	GAMEPLAY,

	PAUSE,

	CARD_DIRECT,

	EALRYRESULT,

	RESULT,

	LOBBY,

	MENU_PURCHASE,
}

public enum SHARE_CALL
{
	MENU,
	TOWER,
	STAT
}

public enum SHARE_KIND
{
	NONE,
	TWITTER,
	FACEBOOK,
	INSTA
}

/// <summary>
/// NONE is -1, which puts HINT5 at 0, so the zero default of this enum is HINT5 rather than NONE;
/// STAR50 works out to 7 and Limited01 to 12.
/// </summary>
public enum PURCHASE_KIND
{
	NONE = -1,
	HINT5,
	HINT25,
	UNDO5,
	UNDO25,
	SHUFFLE5,
	SHUFFLE25,
	SPECIAL,
	STAR50,
	STAR100,
	STAR500,
	STAR1000,
	ADSKIP,
	Limited01,
}

public enum SHOP_KIND
{
	ITEM,
	CARD
}

public enum DEBUG_COLOR
{
	RED,
	BLUE,
	GREEN,
}

/// <summary>
/// Explicit values: MENU_LEVEL_n equals n, and the card, purchase, game and ad events continue from
/// 26 to 53 without gaps.
/// </summary>
public enum ADJUST_EVENT
{
	MENU_LEVEL_1 = 1,
	MENU_LEVEL_2 = 2,
	MENU_LEVEL_3 = 3,
	MENU_LEVEL_4 = 4,
	MENU_LEVEL_5 = 5,
	MENU_LEVEL_6 = 6,
	MENU_LEVEL_7 = 7,
	MENU_LEVEL_8 = 8,
	MENU_LEVEL_9 = 9,
	MENU_LEVEL_10 = 10,
	MENU_LEVEL_11 = 11,
	MENU_LEVEL_12 = 12,
	MENU_LEVEL_13 = 13,
	MENU_LEVEL_14 = 14,
	MENU_LEVEL_15 = 15,
	MENU_LEVEL_16 = 16,
	MENU_LEVEL_17 = 17,
	MENU_LEVEL_18 = 18,
	MENU_LEVEL_19 = 19,
	MENU_LEVEL_20 = 20,
	MENU_LEVEL_21 = 21,
	MENU_LEVEL_22 = 22,
	MENU_LEVEL_23 = 23,
	MENU_LEVEL_24 = 24,
	MENU_LEVEL_25 = 25,
	AGEOFSOLIATIRE_CARD = 26,
	COOKIE_CARD = 27,
	DOG_CARD = 28,
	CUPCAKE_CARD = 29,
	CAT_CARD = 30,
	FLOWER_CARD = 31,
	CLASSIC_CARD = 32,
	SIMPLE_CARD =33,
	BIG_CARD = 34,
	RETRO_CARD = 35,
	HINT_5 = 36,
	HINT_25 =37,
	UNDO_5 = 38,
	UNDO_25 = 39,
	SHUFFLE_5 = 40,
	SHUFFLE_25 = 41,
	SPECIALPACKAGE = 42,
	STAR_50 = 43,
	STAR_100 = 44,
	STAR_500 = 45,
	STAR_1000 =46,
	AD_SKIP = 47,
	LIMITED01 = 48,
	GAME_START = 49,
	GAME_RETRY = 50,
	NEW_GAME = 51,
	ADS_BEAR = 52,
	ADS_DOUBLECOIN = 53,
}

public enum TUTORIAL_POS_KIND
{
	NONE,
	CARD,
	BASE,
	A
}

public enum ROT_DIR
{
	X,Y,Z,
}


/// <summary>
/// client index
/// api index의 계산에 의해 나는 숫자
/// </summary>
public enum INDEX_KIND
{
	APPEAR = 100,
	BOT_1 = 101,
	BOT_2 = 102,
	BOT_3 = 103,
	BOT_4 = 104,
	BOT_5 = 105,
	BOT_6 = 106,
	BOT_7 = 107,
	RESULT_1 = 108,
	RESULT_2 = 109,
	RESULT_3 = 110,
	RESULT_4 = 111,
	APPEARBASE = 112,
}

public enum REWARD_KIND
{
	DAILY_MISSION, 
	WINS_IN_A_ROWS
}

public enum UIPopupPrefab
{
	Ok, OkCancel 
}
public enum UIPopupTween
{
	None, Tween
}
public enum UIPopupMsg
{
	Ok, Cancel, Custom, Close, None
}

public enum AppLanguage
{
	KOR,
	ENG,
	JPN,
	CHI,
	TAI,
	RUS,
	SPA,
	GER,
	FRA,
	POR,
	ITA,
	IND,
}

public delegate void PopupMessage(UIPopupBase popupBase);

public struct CompleteCardInfo
{
	public POOL_NAME _poolName;
	public int _cardNum;
}

[System.Serializable]
public struct RETRY_INFO
{
	public POOL_NAME _poolName;
	public int _index;
	public int _cardNum;
	public CARD_STATUS _status;
	public CARD_POSITION _position;
	public CARD_LINE _cardLine;
	public int _depth;
	public int _parent;
	public int _parentBase;
}

/// <summary>
/// Fuller per-card save record than RETRY_INFO: adds active flags, previous depth, base and result
/// lines and an x/y position.
/// </summary>
[System.Serializable]
public struct SAVE_CARD_INFO
{
	public int _index;
	public bool _isActive;
	public bool _isActiveCard;
	public int _cardNum;
	public int _depth;
	public int _preDepth;
	public int _parentCardIndex;
	public CARD_STATUS _status;
	public CARD_POSITION _position;
	public CARD_LINE _line;
	public CARD_LINE _basePosLine;
	public CARD_LINE _resultPosLine;
	public POOL_NAME _poolName;
	public float _x;
	public float _y;
}

[System.Serializable]
public enum GameMode
{
	One, Three
}

/// <summary>
/// The effect clips start at 6 only while exactly six music entries (MAIN_1 to MAIN_5 and RESULT)
/// precede them; BUTTON_CLICK is therefore 7.
/// </summary>
public enum SoundClip
{
	//background music = 0
	MAIN_1,
	MAIN_2,
	MAIN_3,
	MAIN_4,
	MAIN_5,
	RESULT,
	//effect = 6
	CARD_DIRECT,
	BUTTON_CLICK,
	CARD_LOCK,
	CARD_MOVE,
	FIRE_1,
	FIRE_2,
	FIRE_3,
	FIRE_4,
	FIRE_5,
	FIRE_6,
	ITEM_USE,
	NO_HINT,
	NOTE_1,
	NOTE_2,
	NOTE_3,
	NOTE_4,
	NOTE_5,
	NOTE_6,
	NOTE_7,
	NOTE_8,
	RESET_CARD, //include shuffle and roundreset
	CARD_OVER,
	COMBO_START,
	COMBO_SUCCESS,
	TICKTOCK,
	COIN_UP,
	MENU_OPEN,
	MENU_DECO_OPEN,
	RESTAURANT_OPEN,
	MENU_GUAGE,
	MENUOPEN_YEAH,
	TUTORIAL_POPUP,
	DAILY_REWARD,
	LOBBY_UPDOWN,
	DATA_BAR,

	MALE_1,
	MALE_2,
	MALE_3,
	MALE_4,
	MALE_5,
	MALE_6,
	MALE_7,
	MALE_8,
	MALE_9,
	MALE_10,
	MALE_11,

	FEMALE_1,
	FEMALE_2,
	FEMALE_3,

	RESULT_BONUS,

	STAR_INSERT,
	COIN_INSERT,

	RESULT_COIN,

	CARD_BUY,

	CARD_EQUIP,

	NEW_RESTAURANT,
	MENUOPEN_3RD,
	CAMERA_TAKE,
}

public enum CARD_POSITION
{
	TOP, BOTTOM, RESULT,
}

/// <summary>
/// ONE to SEVEN are 0 to 6 and NONE is set apart at 100, so a default CARD_LINE is ONE, not NONE.
/// </summary>
public enum CARD_LINE
{
	ONE,
	TWO,
	THREE,
	FOUR,
	FIVE,
	SIX,
	SEVEN,

	NONE = 100
}

public enum ButtonTypes
{
	NotDefined,
	Previous,
	Next
}

public enum CARD_STATUS
{
	BACK, FRONT
}

public enum CardPos
{
	Left, Right
}

public enum IronSourceBannerPosition
{
	TOP = 1,
	BOTTOM = 2,
}

public enum IronSourceBannerSize
{
	BANNER = 1,
	LARGE_BANNER = 2,
	RECTANGLE_BANNER = 3,
	[System.Obsolete]
	TABLET_BANNER = 4,
	SMART_BANNER = 5,
}

public enum CARD_NUMBER_COLOR
{
	RED, BLACK
}

public enum CARD_KIND
{
	HEART, SPADE, DIAMOND, CLOVER
}

public enum UNDO_KIND
{
	APPEARTOBASE, BASETOAPPEAR, TOP, RESULT, BOTTOM, CARD
}

public enum SOUND_EFFECT_CHANNEL
{
	MASTER,
	MUSIC,
	EFFECT,
}

/// <summary>
/// Returned by AppManager.GetWinningStreakPercent and read by UIWinningStreak: _currentStreak for
/// the big count, _nextStreak and _nextPercent for the gauge labels, _amount as the slider value.
/// </summary>
public struct WINNINGSTREAK_DATA
{
	public int _currentStreak;
	public float _currentPercent;
	public int _nextStreak;
	public float _nextPercent;
	public float _amount; //guage
}

public static class GPGSIds
{
	public const string leaderboard_best_coin = "YOUR_LEADERBOARD_BEST_COIN_ID";
	public const string leaderboard_best_wins_in_a_row = "YOUR_LEADERBOARD_BEST_WINS_IN_A_ROW_ID";
}

/// <summary>
/// UIWinningStreak ignores every type except FontChange in its app-event callback.
/// </summary>
public enum AppEventType
{
	CoinChange,
	StarChange,
	FontChange,
	MENU_ZERO,
}

public enum AppScene
{
	IntroScene,
	MainScene,
}

/// <summary>
/// When CardManager reports DOWN, UIWinningStreak.OnWinningStreakObj shows nothing.
/// </summary>
public enum CARD_PARENT_POS
{
	UP,
	MID,
	DOWN,
}

public delegate void OnCookingEventDelegate(CookingEvent event_msg);

public static class CONFIG
{
	/// <summary>
	/// Main-mission categories counted on a win (ExportMainMission.category). The other categories
	/// are counted with plain numbers: 1 wins, 2 days played, 3 rewarded ads, 7 minutes played,
	/// 8 shuffles, 9 hints, 10 undos.
	/// </summary>
	public enum MISSION
	{
		Breakfast = 4,
		Night = 5,
		COOKIE = 11,
		DOG = 12,
		CUPCAKE = 13,
		CAT = 14,
		FLOWER = 15,
		CLASSIC = 16,
		SIMPLE = 17,
	}
}
