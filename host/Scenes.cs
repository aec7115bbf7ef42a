// The scene table: what each scene file of the game held, written as code (scene files are not
// in the first commit). Objects made here are blank art: a missing child or concrete component
// that the code looks up appears on demand, so only what that rule can't give is listed: the
// objects found by name or type, abstract lookups, inactive children, tags, serialized fields,
// positions the code reads, and the buttons the editor bound to a handler.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	public const int UILayer = 5;

	public static void Register()
	{
		Headless.RegisterScene(0, "Intro", Fresh(Intro));
		Headless.RegisterScene(1, "Lobby", Fresh(Lobby));
		Headless.RegisterScene(2, "GameGui", Fresh(GameGui));
	}

	static Action Fresh(Action build) => () => { made.Clear(); build(); };

	// Title screen: IntroScene's OnAwake takes the existing UI root through NGUITools.CreateUI.
	static void Intro()
	{
		UIRootWithCamera();
		Make("UI Root/ui_title/title", typeof(Animation));
		Make("IntroScene", typeof(IntroScene));
	}

	// The lobby and the game screen. Awake runs once the build is done, root by root and depth
	// first in the order made here, so StageManager and BotUI come before the Awakes that find them.
	static void Lobby()
	{
		Make("StageManager", typeof(StageManager));
		UIRootWithCamera();
		Make("UI Root/TopPanel", typeof(UIPanel), typeof(TopUI));
		var botUI = Make("UI Root/BotUI", typeof(BotUI)).GetComponent<BotUI>();
		foreach (var choice in new[] { "Exit", "Retry", "NewGame" }) // the New-game choices open on a tap
			Inactive(Button("UI Root/BotUI/ItemIcons/NewGame/" + choice, botUI, "OnClick" + choice));
		Button("UI Root/BotUI/ItemIcons/GameMode", botUI, "SetGameModeInfo");
		Button("UI Root/BotUI/LobbyIcons/StickyGame", botUI, "OnClickStickyGame");

		var anim = Make("UI Root/CardParent", typeof(Animation)).GetComponent<Animation>();
		foreach (var clip in new[] { "UICardBgDown", "UICardBgUp" })
			anim.AddClip(new AnimationClip { name = clip }, clip);
		Make("UI Root/CardParent/BG/DropObj", typeof(Animation));
		Make("UI Root/CardParent/BG/DropObj/DropBtn", typeof(UISprite), typeof(BoxCollider2D));
		Make("UI Root/CardParent/BG/AdsBalloon/Balloon", typeof(Animator));
		Make("UI Root/CardParent/BG/AdsBalloon/Balloon/Bear", typeof(UI2DSprite));
		Button("UI Root/CardParent/BG/AdsBalloon/Balloon", Make("UI Root/CardParent/BG/AdsBalloon", typeof(AudioSource), typeof(AdsBalloon)).GetComponent<AdsBalloon>(), "OnClickBalloon");
		Make("UI Root/CardParent/UITopPos");
		var noMoreHint = Make("UI Root/CardParent/NewUITopPos/nomorehint", typeof(UILabel), typeof(UILocaleText));
		noMoreHint.GetComponent<UILocaleText>().findKey = "nomorehint";
		Inactive(noMoreHint);
		Inactive(Make("UI Root/CardParent/TutorialManager/Popup"));
		Button("UI Root/CardParent/TutorialManager/Popup/Bubble", Make("UI Root/CardParent/TutorialManager", typeof(TutorialManager)).GetComponent<TutorialManager>(), "ClickBubble");

		const string cards = "UI Root/CardParent/CardManager";
		Make(cards + "/BackCard/Back", typeof(UISprite), typeof(BoxCollider2D), typeof(AppearCard));
		for (int i = 1; i <= 3; i++)
			Make(cards + "/AppearCard/Pos" + i);
		for (int i = 1; i <= 4; i++)
			CardBase(cards + "/u" + i, "UpBase", INDEX_KIND.RESULT_1 + i - 1, CARD_LINE.ONE + i - 1); // a result pile's line indexes the result lists
		for (int i = 1; i <= 7; i++) // the seven lines side by side, a card's width apart
			CardBase(cards + "/" + i, "BotBase", INDEX_KIND.BOT_1 + i - 1, CARD_LINE.ONE + i - 1).transform.localPosition = new Vector3(-300f + 100f * (i - 1), 0f, 0f);
		var cardManager = Make(cards, typeof(UIWidget), typeof(AudioSource), typeof(CardManager)).GetComponent<CardManager>();
		cardManager._tutorialComboAni = new AnimationClip { name = "comboAni" };
		Button("UI Root/CardParent/BG/DropObj/DropBtn", cardManager, "OnCLickDropDown");

		Make("UI Root/IngameUI/TouchToStart", typeof(UILabel), typeof(BoxCollider2D), typeof(StartCheck))
			.GetComponent<UILabel>().text = "Touch to Start";
		// The New-game choices' overlay: a dimmed screen above the table; a tap on it closes them.
		var newGamePanel = Make("UI Root/IngameUI/NewGamePanel", typeof(UIPanel), typeof(UISprite));
		newGamePanel.GetComponent<UIPanel>().depth = 50;
		newGamePanel.GetComponent<UISprite>().SetDimensions(Screen.width, Screen.height);
		Inactive(Button("UI Root/IngameUI/NewGamePanel", botUI, "OnClickNewGameBG"));
		Make("UI Root/IngameUI", typeof(IngameUIController));

		Inactive(Make("UI Root/WinningStreak/Container/Bg", typeof(Animation)));
		Make("UI Root/WinningStreak", typeof(UIWinningStreak));

		var result = Make("UI Root/Result", typeof(UIResult)).GetComponent<UIResult>();
		Inactive(Make("UI Root/Result/UIObject", typeof(Animation)));
		Button("UI Root/Result/UIObject/OkBtn", result, "ClickOkButton");
		Button("UI Root/Result/UIObject/DoubleAd", result, "OnClickDoubleAd");
		Make("UI Root/Result/UIObject/BG", typeof(BoxCollider2D), typeof(ClickResultBG));

		Make("UI Root/MenuPurchase", typeof(MenuPurchase));

		// GameWin draws five different guests from its serialized list on each win.
		var guests = new List<CookGuest>();
		for (int i = 1; i <= 5; i++)
		{
			Make("UI Root/GameWin/Guests/Guest" + i + "/center", typeof(Animator));
			guests.Add(Make("UI Root/GameWin/Guests/Guest" + i, typeof(CookGuest)).GetComponent<CookGuest>());
		}
		Inactive(Make("UI Root/GameWin/GameWin", typeof(Animator)));
		Make("UI Root/GameWin", typeof(GameWin)).GetComponent<GameWin>()._guests = guests.ToArray();

		Make("MainScene", typeof(MainScene));
	}

	// Developer test scene (TestNohScript, TestCameraEffect); nothing in the game loads it first.
	static void GameGui()
	{
		var camera = Make("Main Camera", typeof(Camera), typeof(TestCameraEffect));
		UIRootWithCamera();
		Make("UI Root/btn", typeof(UISprite), typeof(BoxCollider2D));
		var test = Make("TestNohScript", typeof(TestNohScript)).GetComponent<TestNohScript>();
		test._camera = camera.GetComponent<Camera>();
		test.order_notify = new ApiProtocol.ApiPayOrderNotify(); // a serialized field holds an empty object until an order replaces it
	}

	// NGUI's root on the UI layer with its panel and event camera, as NGUI's own menu makes it.
	static void UIRootWithCamera()
	{
		Make("UI Root", typeof(UIRoot), typeof(UIPanel)).layer = UILayer;
		Make("UI Root/Camera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>().cullingMask = 1 << UILayer;
	}

	// A card slot: a dragged card reads the tag of the slot it drops on; Awake reads the index.
	static GameObject CardBase(string path, string tag, INDEX_KIND index, CARD_LINE line)
	{
		var go = Make(path, typeof(UISprite), typeof(BoxCollider2D), typeof(CardBasePos));
		go.tag = tag;
		var slot = go.GetComponent<CardBasePos>();
		slot._indexKind = index;
		slot._cardLine = line;
		return go;
	}

	static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

	// Makes the object at a path (its parents too, bare, if not made yet) and adds components.
	// Children take the parent's layer, as NGUITools.AddChild gives them.
	static GameObject Make(string path, params Type[] components)
	{
		if (!made.TryGetValue(path, out var go) || go == null)
		{
			int slash = path.LastIndexOf('/');
			go = new GameObject(path.Substring(slash + 1));
			if (slash >= 0)
			{
				var parent = Make(path.Substring(0, slash));
				go.transform.parent = parent.transform;
				go.layer = parent.layer;
			}
			made[path] = go;
		}
		foreach (var type in components)
			go.AddComponent(type);
		return go;
	}

	static void Inactive(GameObject go) => go.SetActive(false);

	// A button the editor bound to a handler of a scene script, as a prefab's "->" line binds one.
	static GameObject Button(string path, MonoBehaviour target, string method) =>
		UIButton.Bind(Make(path), target, method).gameObject;
}
